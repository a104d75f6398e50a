// Stand-in for Photon PUN's PhotonView (no Photon server here): a networked object's id and owner, and RPCs run in process.
using UnityEngine;

public class PhotonView : UnityEngine.MonoBehaviour {
	/// <summary>
	/// Actor number of the owner; 0 for a view placed in the scene (owned by the master client).
	/// </summary>
	public int ownerId;

	[SerializeField]
	private int viewIdField;

	public int viewID {
		get { return viewIdField; }
		set { viewIdField = value; }
	}

	/// <summary>
	/// The owning player when that is the local one; null for scene views and other actors.
	/// </summary>
	public PhotonPlayer owner {
		get { return PhotonNetwork.FindPlayer(ownerId); }
	}

	public bool isMine {
		get {
			if (ownerId == 0) return PhotonNetwork.isMasterClient;
			return ownerId == PhotonNetwork.player.ID;
		}
	}

	/// <summary>
	/// Calls the method by name on this object's scripts for All/AllBuffered (now),
	/// AllViaServer/AllBufferedViaServer (next Tick) and MasterClient when local is master;
	/// Others/OthersBuffered reach nobody, as no other client runs.
	/// </summary>
	public void RPC(string methodName, PhotonTargets target, params object[] parameters) {
		PhotonNetwork.RPC(this, methodName, target, parameters);
	}

	/// <summary>
	/// Runs here only when the target is the local player.
	/// </summary>
	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters) {
		PhotonNetwork.RPC(this, methodName, targetPlayer, parameters);
	}
}
