/*
 * Connects to Photon and puts the local player into one named room, then spawns their prefab
 * there. Start connects with a version string made of Version and the scene index; if already
 * connected and not in a room, it calls OnConnectedToMaster directly. That callback tries to join
 * the room. If joining fails the room is created, and if creating fails joining is tried again.
 * After a join a networked player is made at the object named spawnPos_.
 */
using UnityEngine;

public class mgNetGame : Photon.PunBehaviour{
	public GameObject playerPrefab;
	private RoomOptions roomConfig;
	public string roomName = "Room 1000";
	public byte Version = 1;

	public int maxPlayers = 20;

	// Use this for initialization
	public virtual void  Start() {
		if (Game.dbNetOff) return;

		// Caps the room at maxPlayers when this client creates it.
		roomConfig = new RoomOptions() { maxPlayers = this.maxPlayers };
		// With auto lobby off, a finished connection goes to OnConnectedToMaster rather than into
		// the lobby.
		PhotonNetwork.autoJoinLobby = false;
		// The room chosen in the lobby; a player coming from the lobby is connected already.
		if (!string.IsNullOrEmpty(MainMenu.pRoomName)) roomName = MainMenu.pRoomName;
		// For example Version 1 in scene 3 gives "1.3", so clients in different scenes do not
		// meet.
		if (!PhotonNetwork.connected) PhotonNetwork.ConnectUsingSettings(Version + "." + Application.loadedLevel);
		else if (PhotonNetwork.room == null) OnConnectedToMaster();
		
	}

	public void OnJoinedRoom() {
		print("TEMP/DEBUG OnJoinedRoom()");
		Transform spawnPos = GameObject.Find("spawnPos_").transform;
		// Uses interest group 0.
		GameObject player = PhotonNetwork.Instantiate(this.playerPrefab.name, spawnPos.position, spawnPos.rotation, 0);
	}

	public virtual void  OnConnectedToMaster() {
		PhotonNetwork.JoinRoom(roomName);
	}

	void OnPhotonJoinRoomFailed() {
		PhotonNetwork.CreateRoom(roomName, roomConfig);
	}

	void OnPhotonCreateRoomFailed() {
		print("OnPhotonCreateRoomFailed");
		PhotonNetwork.JoinRoom(roomName);
	}

	// Unity3d callback
	public virtual void  OnFailedToConnectToPhoton(DisconnectCause cause) {
		Debug.LogError("Cause: "+cause);
	}

	public void OnJoinedLobby() {
		Debug.Log("OnJoinedLobby(). Use a GUI to show existing rooms available in PhotonNetwork.GetRoomList().");
	}

}
