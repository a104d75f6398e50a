// Stand-in for Photon PUN's PhotonNetwork (no Photon server here): in-process, one client.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// One client and a server held in memory. Connecting, joining, creating and leaving advance one
/// step per Tick (the frame loop calls Tick once a frame), and each step sends its callbacks by
/// name to every script of the active objects. Rooms other players hold are seeded with SeedRoom.
/// No other client runs, so RPCs to Others reach nobody.
/// </summary>
public static class PhotonNetwork {
	/// <summary>
	/// View ids are owner actor number * this + a running number, e.g. 1001 for actor 1.
	/// </summary>
	private const int MAX_VIEW_IDS = 1000;

	private const short ERROR_GAME_ID_ALREADY_EXISTS = 32766;
	private const short ERROR_GAME_FULL = 32765;
	private const short ERROR_GAME_DOES_NOT_EXIST = 32758;

	private static PeerState state = PeerState.PeerCreated;
	// True from ConnectUsingSettings until the master server is reached; connected stays false.
	private static bool initialConnect;
	private static PhotonPlayer localPlayer = new PhotonPlayer(-1, string.Empty);
	private static Room currentRoom;
	private static int lastViewSubId;

	private static readonly Queue<Action> steps = new Queue<Action>();
	private static readonly List<Action> viaServer = new List<Action>();
	private static readonly List<Room> rooms = new List<Room>();
	private static readonly List<GameObject> instantiated = new List<GameObject>();

	/// <summary>
	/// On reaching the master server, join the lobby (OnJoinedLobby) instead of calling
	/// OnConnectedToMaster.
	/// </summary>
	public static bool autoJoinLobby = true;

	#region Run hooks

	/// <summary>
	/// Called once a frame by the frame loop: runs the RPCs sent via the server, then the next
	/// pending step (connect, join, create, leave, disconnect).
	/// </summary>
	public static void Tick() {
		if (viaServer.Count > 0) {
			Action[] due = viaServer.ToArray();
			viaServer.Clear();
			foreach (Action rpc in due) rpc();
		}
		if (steps.Count > 0) {
			steps.Dequeue()();
		}
	}

	/// <summary>
	/// Forgets everything: state, rooms, player, pending steps (between test runs).
	/// </summary>
	public static void Reset() {
		steps.Clear();
		viaServer.Clear();
		rooms.Clear();
		instantiated.Clear();
		state = PeerState.PeerCreated;
		initialConnect = false;
		localPlayer = new PhotonPlayer(-1, string.Empty);
		currentRoom = null;
		lastViewSubId = 0;
		autoJoinLobby = true;
	}

	/// <summary>
	/// Adds (or replaces) a room that other players hold: name, players in it, max players (0: no
	/// limit) and its custom properties.
	/// </summary>
	public static void SeedRoom(string name, int players, int max, Hashtable props) {
		Room room = FindRoom(name);
		if (room == null) {
			room = new Room(name, players, max, props);
			room.seeded = true;
			rooms.Add(room);
		} else {
			int others = room == currentRoom ? 1 : 0;
			room.playerCount = players + others;
			room.maxPlayers = max;
			room.SetAll(props);
		}
		if (state == PeerState.JoinedLobby) {
			SendToAll("OnReceivedRoomListUpdate", null);
		}
	}

	#endregion

	#region State

	public static PeerState connectionStateDetailed { get { return state; } }

	public static ConnectionState connectionState {
		get {
			switch (state) {
			case PeerState.Uninitialized:
			case PeerState.PeerCreated:
			case PeerState.Disconnected:
				return ConnectionState.Disconnected;
			case PeerState.Connecting:
				return ConnectionState.Connecting;
			case PeerState.Disconnecting:
				return ConnectionState.Disconnecting;
			default:
				return ConnectionState.Connected;
			}
		}
	}

	/// <summary>
	/// True once the master server is reached (and while in rooms), until disconnecting.
	/// </summary>
	public static bool connected {
		get {
			if (initialConnect) return false;
			return state != PeerState.Uninitialized && state != PeerState.PeerCreated && state != PeerState.Connecting
				&& state != PeerState.Disconnecting && state != PeerState.Disconnected;
		}
	}

	public static PhotonPlayer player { get { return localPlayer; } }

	public static string playerName {
		get { return localPlayer.name; }
		set { localPlayer.name = value; }
	}

	/// <summary>
	/// The room joined, or null.
	/// </summary>
	public static Room room { get { return currentRoom; } }

	public static bool isMasterClient {
		get { return currentRoom != null && currentRoom.masterClientId == localPlayer.ID; }
	}

	/// <summary>
	/// The rooms on the server while connected (seeded ones and those still held).
	/// </summary>
	public static RoomInfo[] GetRoomList() {
		if (!connected) return new RoomInfo[0];
		return rooms.ToArray();
	}

	public static int countOfRooms {
		get { return connected ? rooms.Count : 0; }
	}

	/// <summary>
	/// Players in rooms plus the local player when not in one.
	/// </summary>
	public static int countOfPlayers {
		get {
			if (!connected) return 0;
			int count = currentRoom == null ? 1 : 0;
			foreach (Room r in rooms) count += r.playerCount;
			return count;
		}
	}

	#endregion

	#region Connecting

	/// <summary>
	/// From PeerCreated or Disconnected: Connecting now, then one step per Tick: Connected
	/// (OnConnectedToPhoton), ConnectedToMaster (OnConnectedToMaster unless autoJoinLobby), and
	/// with autoJoinLobby JoinedLobby (OnJoinedLobby).
	/// </summary>
	public static bool ConnectUsingSettings(string gameVersion) {
		if (state != PeerState.PeerCreated && state != PeerState.Disconnected) {
			Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: " + state);
			return false;
		}
		state = PeerState.Connecting;
		initialConnect = true;
		steps.Enqueue(() => {
			state = PeerState.Connected;
			SendToAll("OnConnectedToPhoton", null);
		});
		steps.Enqueue(ReachMaster);
		return true;
	}

	/// <summary>
	/// Disconnecting now; on the next Tick leaves the room (OnLeftRoom) and ends Disconnected
	/// (OnDisconnectedFromPhoton).
	/// </summary>
	public static void Disconnect() {
		if (state == PeerState.PeerCreated || state == PeerState.Disconnected || state == PeerState.Uninitialized) {
			return;
		}
		steps.Clear();
		state = PeerState.Disconnecting;
		steps.Enqueue(() => {
			bool wasInRoom = currentRoom != null;
			if (wasInRoom) LeaveCurrentRoom();
			state = PeerState.Disconnected;
			initialConnect = false;
			if (wasInRoom) SendToAll("OnLeftRoom", null);
			SendToAll("OnDisconnectedFromPhoton", null);
		});
	}

	private static void ReachMaster() {
		initialConnect = false;
		state = PeerState.ConnectedToMaster;
		if (autoJoinLobby) {
			steps.Enqueue(() => {
				if (state != PeerState.ConnectedToMaster) return;
				state = PeerState.JoinedLobby;
				SendToAll("OnJoinedLobby", null);
				SendToAll("OnReceivedRoomListUpdate", null);
			});
		} else {
			SendToAll("OnConnectedToMaster", null);
		}
	}

	#endregion

	#region Rooms

	/// <summary>
	/// Joining now; on the next Tick Joined (OnJoinedRoom), or back on the master server with
	/// OnPhotonJoinRoomFailed({ code, message }) when the room is missing or full.
	/// </summary>
	public static bool JoinRoom(string roomName) {
		if (!ReadyForRoom("JoinRoom")) return false;
		PeerState before = state;
		state = PeerState.Joining;
		steps.Enqueue(() => {
			Room r = FindRoom(roomName);
			if (r == null) {
				state = before;
				SendToAll("OnPhotonJoinRoomFailed", new object[] { ERROR_GAME_DOES_NOT_EXIST, "Game does not exist" });
				return;
			}
			if (r.maxPlayers > 0 && r.playerCount >= r.maxPlayers) {
				state = before;
				SendToAll("OnPhotonJoinRoomFailed", new object[] { ERROR_GAME_FULL, "Game full" });
				return;
			}
			EnterRoom(r, false);
		});
		return true;
	}

	/// <summary>
	/// Joining now; on the next Tick the room exists with the local player as master client
	/// (OnCreatedRoom, OnJoinedRoom), or OnPhotonCreateRoomFailed({ code, message }) when the name
	/// is taken. A null or empty name gets a generated one.
	/// </summary>
	public static bool CreateRoom(string roomName, RoomOptions roomOptions = null) {
		if (!ReadyForRoom("CreateRoom")) return false;
		PeerState before = state;
		state = PeerState.Joining;
		int max = roomOptions != null ? roomOptions.maxPlayers : 0;
		steps.Enqueue(() => {
			string newName = string.IsNullOrEmpty(roomName) ? Guid.NewGuid().ToString() : roomName;
			if (FindRoom(newName) != null) {
				state = before;
				SendToAll("OnPhotonCreateRoomFailed", new object[] { ERROR_GAME_ID_ALREADY_EXISTS, "A game with the specified id already exist." });
				return;
			}
			Room r = new Room(newName, 0, max, null);
			rooms.Add(r);
			EnterRoom(r, true);
		});
		return true;
	}

	/// <summary>
	/// Leaving now; on the next Tick out of the room (its networked objects destroyed, OnLeftRoom),
	/// then back on the master server as after connecting.
	/// </summary>
	public static bool LeaveRoom() {
		if (currentRoom == null || state != PeerState.Joined) {
			Debug.LogWarning("PhotonNetwork.LeaveRoom() called while not in a room. State: " + state);
			return false;
		}
		state = PeerState.Leaving;
		steps.Enqueue(() => {
			// Still Leaving during OnLeftRoom: rooms can be joined again once back on the master.
			LeaveCurrentRoom();
			SendToAll("OnLeftRoom", null);
			steps.Enqueue(ReachMaster);
		});
		return true;
	}

	private static bool ReadyForRoom(string operation) {
		if (state != PeerState.ConnectedToMaster && state != PeerState.JoinedLobby) {
			Debug.LogError(operation + " failed. Client is not on Master Server or not yet ready to call operations. Current state: " + state);
			return false;
		}
		return true;
	}

	private static Room FindRoom(string roomName) {
		foreach (Room r in rooms) {
			if (r.name == roomName) return r;
		}
		return null;
	}

	private static void EnterRoom(Room r, bool created) {
		r.lastActorId++;
		localPlayer.ID = r.lastActorId;
		r.playerCount++;
		if (r.masterClientId == 0) r.masterClientId = localPlayer.ID;
		lastViewSubId = 0;
		currentRoom = r;
		state = PeerState.Joined;
		if (created) SendToAll("OnCreatedRoom", null);
		SendToAll("OnJoinedRoom", null);
	}

	private static void LeaveCurrentRoom() {
		Room r = currentRoom;
		currentRoom = null;
		viaServer.Clear();
		foreach (GameObject go in instantiated) {
			if (go != null) UnityEngine.Object.Destroy(go);
		}
		instantiated.Clear();
		if (r == null) return;
		r.playerCount = Math.Max(0, r.playerCount - 1);
		if (r.masterClientId == localPlayer.ID) r.masterClientId = r.playerCount > 0 ? 1 : 0;
		if (r.playerCount == 0 && !r.seeded) rooms.Remove(r);
		localPlayer.ID = -1;
	}

	#endregion

	#region Networked objects

	/// <summary>
	/// In a room: clones the prefab registered under prefabName (Resources.Load) with its
	/// PhotonViews given new view ids and the local player as owner (a PhotonView is added when
	/// the prefab has none), then sends OnPhotonInstantiate(info) to the clone's scripts.
	/// </summary>
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group) {
		if (state != PeerState.Joined || currentRoom == null) {
			Debug.LogError("PhotonNetwork.Instantiate() can only instantiate objects in a room. State: " + state);
			return null;
		}
		GameObject prefab = Resources.Load(prefabName) as GameObject;
		if (prefab == null) {
			Debug.LogError("PhotonNetwork.Instantiate(): no prefab named \"" + prefabName + "\" is registered.");
			return null;
		}

		PhotonView[] prefabViews = prefab.GetComponentsInChildren<PhotonView>(true);
		int[] ids = new int[Math.Max(1, prefabViews.Length)];
		for (int i = 0; i < ids.Length; i++) ids[i] = AllocateViewID();

		// Set on the prefab while cloning, so the clone's views hold their ids already in Awake.
		int[] savedIds = new int[prefabViews.Length];
		int[] savedOwners = new int[prefabViews.Length];
		for (int i = 0; i < prefabViews.Length; i++) {
			savedIds[i] = prefabViews[i].viewID;
			savedOwners[i] = prefabViews[i].ownerId;
			prefabViews[i].viewID = ids[i];
			prefabViews[i].ownerId = localPlayer.ID;
		}
		GameObject go;
		try {
			go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
		} finally {
			for (int i = 0; i < prefabViews.Length; i++) {
				prefabViews[i].viewID = savedIds[i];
				prefabViews[i].ownerId = savedOwners[i];
			}
		}

		PhotonView[] views = go.GetComponentsInChildren<PhotonView>(true);
		if (views.Length == 0) {
			views = new PhotonView[] { go.AddComponent<PhotonView>() };
		}
		for (int i = 0; i < views.Length; i++) {
			views[i].viewID = i < ids.Length ? ids[i] : AllocateViewID();
			views[i].ownerId = localPlayer.ID;
		}
		instantiated.Add(go);

		PhotonView rootView = go.GetComponent<PhotonView>() ?? views[0];
		go.SendMessage("OnPhotonInstantiate", new PhotonMessageInfo(localPlayer, Time.time, rootView), SendMessageOptions.DontRequireReceiver);
		return go;
	}

	private static int AllocateViewID() {
		lastViewSubId++;
		return localPlayer.ID * MAX_VIEW_IDS + lastViewSubId;
	}

	/// <summary>
	/// The local player for its actor number (in a room); null for anyone else.
	/// </summary>
	internal static PhotonPlayer FindPlayer(int actorId) {
		if (actorId > 0 && actorId == localPlayer.ID) return localPlayer;
		return null;
	}

	#endregion

	#region RPC

	internal static void RPC(PhotonView view, string methodName, PhotonTargets target, object[] parameters) {
		if (!CanSendRpc(methodName)) return;
		object[] args = parameters ?? new object[0];
		switch (target) {
		case PhotonTargets.All:
		case PhotonTargets.AllBuffered:
			ExecuteRpc(view, methodName, args);
			break;
		case PhotonTargets.AllViaServer:
		case PhotonTargets.AllBufferedViaServer:
			viaServer.Add(() => ExecuteRpc(view, methodName, args));
			break;
		case PhotonTargets.MasterClient:
			if (isMasterClient) ExecuteRpc(view, methodName, args);
			break;
		default:
			// Others / OthersBuffered: no other client runs.
			break;
		}
	}

	internal static void RPC(PhotonView view, string methodName, PhotonPlayer targetPlayer, object[] parameters) {
		if (!CanSendRpc(methodName)) return;
		if (targetPlayer != localPlayer) return;
		ExecuteRpc(view, methodName, parameters ?? new object[0]);
	}

	private static bool CanSendRpc(string methodName) {
		if (state != PeerState.Joined || currentRoom == null) {
			Debug.LogWarning("Cannot send RPCs in Lobby! RPC dropped: " + methodName);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Calls the method on every script of the view's object that has it with matching
	/// parameters, any access level, with a trailing PhotonMessageInfo when it takes one.
	/// </summary>
	private static void ExecuteRpc(PhotonView view, string methodName, object[] args) {
		if (view == null) return;
		PhotonMessageInfo info = new PhotonMessageInfo(localPlayer, Time.time, view);
		bool found = false;
		foreach (UnityEngine.MonoBehaviour script in view.GetComponents<UnityEngine.MonoBehaviour>()) {
			if (script == null) continue;
			MethodInfo method = FindRpcMethod(script.GetType(), methodName, args);
			if (method == null) continue;
			found = true;
			object[] callArgs = args;
			if (method.GetParameters().Length == args.Length + 1) {
				callArgs = new object[args.Length + 1];
				Array.Copy(args, callArgs, args.Length);
				callArgs[args.Length] = info;
			}
			try {
				object result = method.Invoke(script, callArgs);
				IEnumerator routine = result as IEnumerator;
				if (routine != null) script.StartCoroutine(routine);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException ?? e);
			}
		}
		if (!found) {
			Debug.LogError("PhotonView with ID " + view.viewID + " has no method \"" + methodName + "\" that takes " + args.Length + " argument(s).");
		}
	}

	private static MethodInfo FindRpcMethod(Type type, string methodName, object[] args) {
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (Type t = type; t != null && t.Assembly != typeof(UnityEngine.MonoBehaviour).Assembly; t = t.BaseType) {
			foreach (MethodInfo method in t.GetMethods(flags)) {
				if (method.Name != methodName) continue;
				ParameterInfo[] ps = method.GetParameters();
				if (ps.Length == args.Length && ArgsMatch(ps, args)) return method;
				if (ps.Length == args.Length + 1 && ps[args.Length].ParameterType == typeof(PhotonMessageInfo) && ArgsMatch(ps, args)) return method;
			}
		}
		return null;
	}

	private static bool ArgsMatch(ParameterInfo[] ps, object[] args) {
		for (int i = 0; i < args.Length; i++) {
			Type p = ps[i].ParameterType;
			if (args[i] == null) {
				if (p.IsValueType && Nullable.GetUnderlyingType(p) == null) return false;
			} else if (!p.IsInstanceOfType(args[i])) {
				return false;
			}
		}
		return true;
	}

	#endregion

	#region Callbacks

	/// <summary>
	/// Sends a Photon callback by name to the scripts of every active object, as SendMessage
	/// does: a method without parameters or with one that takes the argument.
	/// </summary>
	internal static void SendToAll(string methodName, object arg) {
		foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>()) {
			if (go == null) continue;
			if (arg == null) go.SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
			else go.SendMessage(methodName, arg, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Copies the given properties into target (a null value removes the key) and returns the
	/// copy; props may be target itself.
	/// </summary>
	internal static Hashtable MergeProperties(Hashtable target, Hashtable props) {
		Hashtable changed = new Hashtable();
		foreach (var entry in props) changed[entry.Key] = entry.Value;
		foreach (var entry in changed) {
			if (entry.Value == null) target.Remove(entry.Key);
			else target[entry.Key] = entry.Value;
		}
		return changed;
	}

	#endregion
}
