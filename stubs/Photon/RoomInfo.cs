// Stand-in for Photon PUN's RoomInfo (no Photon server here): a room as the lobby lists it.
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class RoomInfo {
	private readonly string nameField;
	private Hashtable customPropertiesField = new Hashtable();

	internal RoomInfo(string roomName, int players, int max, Hashtable props) {
		nameField = roomName;
		playerCount = players;
		maxPlayers = max;
		SetAll(props);
	}

	public string name { get { return nameField; } }

	/// <summary>
	/// Players in the room, the local player included once joined.
	/// </summary>
	public int playerCount { get; internal set; }

	/// <summary>
	/// 0 means no limit.
	/// </summary>
	public int maxPlayers { get; internal set; }

	public Hashtable customProperties { get { return customPropertiesField; } }

	internal void SetAll(Hashtable props) {
		customPropertiesField = new Hashtable();
		if (props == null) return;
		foreach (var entry in props) {
			if (entry.Value != null) customPropertiesField[entry.Key] = entry.Value;
		}
	}

	/// <summary>
	/// Merges the given properties (a null value removes the key) and returns a copy of what was
	/// given. The argument may be customProperties itself.
	/// </summary>
	internal Hashtable Merge(Hashtable props) {
		return PhotonNetwork.MergeProperties(customPropertiesField, props);
	}

	public override string ToString() {
		return "Room: '" + nameField + "' " + playerCount + "/" + maxPlayers;
	}
}
