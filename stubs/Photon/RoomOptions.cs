// Stand-in for Photon PUN's RoomOptions (no Photon server here): the settings of a room to create.
public class RoomOptions {
	/// <summary>
	/// 0 means no limit.
	/// </summary>
	public int maxPlayers;
}
