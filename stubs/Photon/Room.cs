// Stand-in for Photon PUN's Room (no Photon server here): a room held in process, joined by the one local client.
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class Room : RoomInfo {
	/// <summary>
	/// Actor number of the master client (1 for the creator; 0 while nobody is in the room).
	/// </summary>
	internal int masterClientId;

	/// <summary>
	/// Last actor number handed out; seeded players hold 1..players.
	/// </summary>
	internal int lastActorId;

	/// <summary>
	/// Seeded by the run as a room other players hold; false for rooms the local client created.
	/// </summary>
	internal bool seeded;

	internal Room(string roomName, int players, int max, Hashtable props) : base(roomName, players, max, props) {
		lastActorId = players;
		masterClientId = players > 0 ? 1 : 0;
	}

	/// <summary>
	/// Merges the properties into customProperties (null removes a key) and calls
	/// OnPhotonCustomRoomPropertiesChanged with the properties given.
	/// </summary>
	public void SetCustomProperties(Hashtable propertiesToSet) {
		if (propertiesToSet == null) return;
		Hashtable changed = Merge(propertiesToSet);
		PhotonNetwork.SendToAll("OnPhotonCustomRoomPropertiesChanged", changed);
	}
}
