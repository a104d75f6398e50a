/*
 * Declares the callback and serialization contracts for Photon Unity Networking scripts.
 * IPunCallbacks covers connection, lobby, room, player, property, authentication and ownership
 * events, and a class implementing it must define every method, even the ones it ignores.
 * IPunObservable is the single method a networked component supplies to send and receive its
 * state.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Photon callbacks a script can implement; the room failure callbacks pass an object array
/// named codeAndMsg.
/// </summary>
public interface IPunCallbacks
{
    void OnConnectedToPhoton();
    void OnLeftRoom();
    void OnMasterClientSwitched(PhotonPlayer newMasterClient);
    void OnPhotonCreateRoomFailed(object[] codeAndMsg);
    void OnPhotonJoinRoomFailed(object[] codeAndMsg);
    void OnCreatedRoom();
    void OnJoinedLobby();
    void OnLeftLobby();
    void OnFailedToConnectToPhoton(DisconnectCause cause);
    void OnConnectionFail(DisconnectCause cause);
    void OnDisconnectedFromPhoton();
    void OnPhotonInstantiate(PhotonMessageInfo info);
    void OnReceivedRoomListUpdate();
    void OnJoinedRoom();
    void OnPhotonPlayerConnected(PhotonPlayer newPlayer);
    void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer);
    void OnPhotonRandomJoinFailed(object[] codeAndMsg);
    void OnConnectedToMaster();
    void OnPhotonMaxCccuReached();
    void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged);
    void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps);
    void OnUpdatedFriendList();
    void OnCustomAuthenticationFailed(string debugMessage);
    void OnWebRpcResponse(ExitGames.Client.Photon.OperationResponse response);
    void OnOwnershipRequest(object[] viewAndPlayer);
}

public interface IPunObservable
{
    /// <summary>
    /// Works in both directions: the stream is written on the sending side and read on the
    /// receiving side, and info tells who sent it and when.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}
