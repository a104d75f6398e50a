// Stand-in for Photon PUN's PhotonStream (no Photon server here): no other client runs, so nothing is ever serialized.
public class PhotonStream {
	private readonly bool write;

	public PhotonStream(bool write) {
		this.write = write;
	}

	public bool isWriting { get { return write; } }
	public bool isReading { get { return !write; } }
}
