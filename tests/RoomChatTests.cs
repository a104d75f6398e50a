using HeadlessPlayer;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class RoomChatTests
	{
		[Fact]
		public void ChatInRoomSendsToAll() { Isolated.Run(typeof(RoomChatTests), nameof(chatInRoomSendsToAll)); }

		// A stand-in map until the networked map lands: mgNetGame joins the seeded room, mgChat sits on a PhotonView.
		static void chatInRoomSendsToAll()
		{
			var play = Play.Start(new Options(), "1 room Room 1000 2 10", "20 type 1 hello", "21 tap Return");
			phpLogin.logged = true;
			Resources.Register("netPlayer", Build.Prefab(new GameObject("netPlayer")));
			Runtime.RegisterScene("Map", 3, () =>
			{
				Build.Obj("spawnPos_");
				var net = Build.Obj("Photon", null, typeof(Game), typeof(PhotonView));
				net.Add<mgChat>(c => { c.customSkin = Build.Skin(); c.bgImg = Build.Tex(); c.muteImg = Build.Tex(); });
				net.Add<mgNetGame>(n => n.playerPrefab = Resources.Load("netPlayer") as GameObject);
			});
			Application.LoadLevel("Map");
			play.Until(2);
			var chat = GameObject.Find("Photon").GetComponent<mgChat>();
			Assert.False(chat.enabled);
			play.Until(19);
			Assert.True(chat.enabled);
			Assert.Equal("Room 1000", PhotonNetwork.room.name);
			play.Until(22);
			play.Stop();
			string line = "[" + PhotonNetwork.playerName + "] hello";
			Assert.Equal(new[] { line }, mgChat.messages.ToArray());
			Assert.Contains(line + "\n[f1 ChatField] \"\"", GUIRecorder.Dump());
			Assert.Empty(Runtime.Exceptions);
		}
	}
}
