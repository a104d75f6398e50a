// Stand-in for Photon PUN's PhotonPlayer (no Photon server here): the local player (the only one running) and its properties.
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class PhotonPlayer {
	private int actorId;
	private string nameField;
	private readonly Hashtable customPropertiesField = new Hashtable();

	internal PhotonPlayer(int id, string playerName) {
		actorId = id;
		nameField = playerName;
	}

	/// <summary>
	/// The actor number in the current room; -1 outside a room.
	/// </summary>
	public int ID {
		get { return actorId; }
		internal set { actorId = value; }
	}

	public string name {
		get { return nameField; }
		set { nameField = value ?? string.Empty; }
	}

	public Hashtable customProperties { get { return customPropertiesField; } }

	/// <summary>
	/// Merges the properties into customProperties (null removes a key) and calls
	/// OnPhotonPlayerPropertiesChanged with { player, properties given }.
	/// </summary>
	public void SetCustomProperties(Hashtable propertiesToSet) {
		if (propertiesToSet == null) return;
		Hashtable changed = PhotonNetwork.MergeProperties(customPropertiesField, propertiesToSet);
		PhotonNetwork.SendToAll("OnPhotonPlayerPropertiesChanged", new object[] { this, changed });
	}

	/// <summary>
	/// The name, as chat lines show the sender.
	/// </summary>
	public override string ToString() {
		return nameField;
	}
}
