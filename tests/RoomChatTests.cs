/*
 * Seeds a room, loads the online map directly, then types and sends a chat line and checks the
 * stored messages and the GUI dump.
 */
using HeadlessPlayer;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class RoomChatTests
	{
		[Fact]
		public void ChatInRoomSendsToAll() { Isolated.Run(typeof(RoomChatTests), nameof(chatInRoomSendsToAll)); }

		// The online map joins the seeded room (mgNetGame's own connect path); mgChat sits on the Game object's PhotonView.
		static void chatInRoomSendsToAll()
		{
			// The room is seeded at frame 1, "hello" is typed at 20 and sent with Return at 21.
			var play = Play.Start(new Options { Scene = "Garage" }, "1 room Room 1000 2 10", "20 type 1 hello", "21 tap Return");
			phpLogin.logged = true;
			Application.LoadLevel("SoccerCow");
			play.Until(2);
			var chat = GameObject.Find("Game").GetComponent<mgChat>();
			Assert.False(chat.enabled);
			// Chat is off at frame 2 and on by frame 19, once the seeded room has been joined.
			play.Until(19);
			Assert.True(chat.enabled);
			Assert.Equal("Room 1000", PhotonNetwork.room.name);
			play.Until(22);
			play.Stop();
			string line = "[" + PhotonNetwork.playerName + "] hello";
			Assert.Equal(new[] { line }, mgChat.messages.ToArray());
			// The dump shows the sent line followed by an empty chat field.
			Assert.Contains(line + "\n[f1 ChatField] \"\"", GUIRecorder.Dump());
			Assert.Empty(Runtime.Exceptions);
		}
	}
}
