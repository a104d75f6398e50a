// Stand-in for Photon PUN's DisconnectCause (no Photon server here): the in-process client never fails to connect, so none is raised.
public enum DisconnectCause {
	ExceptionOnConnect,
	TimeoutDisconnect,
	DisconnectByServer,
	DisconnectByClientTimeout,
	Exception
}
