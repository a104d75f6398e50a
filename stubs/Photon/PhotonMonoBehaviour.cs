// Stand-in for Photon PUN's Photon.MonoBehaviour and Photon.PunBehaviour (no Photon server here): script bases with photonView and empty callbacks.
using ExitGames.Client.Photon;

namespace Photon {

	public class MonoBehaviour : UnityEngine.MonoBehaviour {

		/// <summary>
		/// This stub looks up the PhotonView with GetComponent on every read, unlike PUN, which
		/// caches the view it finds on first access.
		/// </summary>
		public PhotonView photonView {
			get { return GetComponent<PhotonView>(); }
		}
	}

	/// <summary>
	/// Every Photon callback as an empty virtual method, to override as needed.
	/// </summary>
	public class PunBehaviour : Photon.MonoBehaviour, IPunCallbacks {
		public virtual void OnConnectedToPhoton() { }
		public virtual void OnLeftRoom() { }
		public virtual void OnMasterClientSwitched(PhotonPlayer newMasterClient) { }
		public virtual void OnPhotonCreateRoomFailed(object[] codeAndMsg) { }
		public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg) { }
		public virtual void OnCreatedRoom() { }
		public virtual void OnJoinedLobby() { }
		public virtual void OnLeftLobby() { }
		public virtual void OnFailedToConnectToPhoton(DisconnectCause cause) { }
		public virtual void OnConnectionFail(DisconnectCause cause) { }
		public virtual void OnDisconnectedFromPhoton() { }
		public virtual void OnPhotonInstantiate(PhotonMessageInfo info) { }
		public virtual void OnReceivedRoomListUpdate() { }
		public virtual void OnJoinedRoom() { }
		public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
		public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
		public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg) { }
		public virtual void OnConnectedToMaster() { }
		public virtual void OnPhotonMaxCccuReached() { }
		public virtual void OnPhotonCustomRoomPropertiesChanged(Hashtable propertiesThatChanged) { }
		public virtual void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps) { }
		public virtual void OnUpdatedFriendList() { }
		public virtual void OnCustomAuthenticationFailed(string debugMessage) { }
		public virtual void OnWebRpcResponse(OperationResponse response) { }
		public virtual void OnOwnershipRequest(object[] viewAndPlayer) { }
	}
}
