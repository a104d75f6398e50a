// Stand-in for Photon PUN's PeerState (no Photon server here): the detailed steps of the in-process client.
public enum PeerState {
	Uninitialized,
	PeerCreated,
	Connecting,
	Connected,
	ConnectedToMaster,
	JoinedLobby,
	Joining,
	Joined,
	Leaving,
	Disconnecting,
	Disconnected
}
