// Stand-in for Photon PUN's PhotonMessageInfo (no Photon server here): who sent an RPC or instantiation, when, and through which view.
public class PhotonMessageInfo {
	public readonly PhotonPlayer sender;
	public readonly double timestamp;
	public readonly PhotonView photonView;

	public PhotonMessageInfo(PhotonPlayer sender, double timestamp, PhotonView photonView) {
		this.sender = sender;
		this.timestamp = timestamp;
		this.photonView = photonView;
	}
}
