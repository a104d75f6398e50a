// Stand-in for ExitGames' OperationResponse (Photon client library, not here): only named by the Photon callbacks, never sent.
namespace ExitGames.Client.Photon {

	public class OperationResponse {
	}
}
