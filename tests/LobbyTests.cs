/*
 * Runs the lobby with scripted Photon rooms and a signed-in tester. It checks the room list, the
 * player search and room creation through GUI dumps and MainMenu's statics. A "room" entry gives a
 * name, two numbers and room properties, the first number being the count shown in the list.
 */
using HeadlessPlayer;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class LobbyTests
	{
		static Play signedIn(params string[] script)
		{
			var play = Play.Start(new Options(), script);
			phpLogin.logged = true;
			phpLogin.formLogin = "tester";
			return play;
		}

		[Fact]
		public void LobbyListsFiltersAndJoinsRooms() { Isolated.Run(typeof(LobbyTests), nameof(lobbyListsFiltersAndJoinsRooms)); }

		static void lobbyListsFiltersAndJoinsRooms()
		{
			// Racing should be hidden by its countdown of 5, Newer by its netVersion and Elsewhere
			// by its map, while Packed is listed but marked full.
			var play = signedIn(
				"1 room Open Room 3 10 levelName=SoccerCow countdownToRace=30 roomNicknames=Bob,Alice",
				"1 room Racing 4 10 levelName=SoccerCow countdownToRace=5 roomNicknames=Al",
				"1 room Newer 2 10 levelName=SoccerCow netVersion=2",
				"1 room Elsewhere 2 10 levelName=Wasteland",
				"1 room Packed 8 10 levelName=SoccerCow",
				"131 type 1 x~", "133 type 1 A,c'e\"fuck",
				"135 click Find", "137 type 1 al",
				"139 click JOIN");
			play.Until(132);
			Assert.StartsWith("Noob ", PhotonNetwork.playerName);
			play.Until(134);
			var lobby = GUIRecorder.Dump();
			// Typing "A,c'e\"fuck" is expected to leave "Ace", without the comma, quotes or
			// filtered word.
			Assert.Contains("[f1] \"Ace\"", lobby);
			// The players total is one above the rooms' counts: 3 + 4 + 2 + 2 + 8 = 19 is shown as
			// 20.
			Assert.Contains("\"Open Room\"   [SoccerCow]   3/8\n\"Packed\"   [SoccerCow]   8/8\n[FULL]\n20 Players\\n5 Rooms", lobby);
			// The canvas's room buttons take the joinable rooms (MainMenu.roomTxts).
			Assert.Equal("\"Open Room\"   [SoccerCow]   3/8  Count: 30", GameObject.Find("Photon").GetComponent<MainMenu>().roomTxts[0].text);
			Assert.Contains("Status: JoinedLobby", lobby);
			Assert.DoesNotContain("Racing", lobby);
			Assert.DoesNotContain("Newer", lobby);
			Assert.DoesNotContain("Elsewhere", lobby);
			// Searching "al" finds players whose names contain it regardless of case, including
			// one in the hidden racing room, and shows a JOIN button for each.
			play.Until(138);
			lobby = GUIRecorder.Dump();
			Assert.Contains("Players:\nAlice\n[SoccerCow]   \"Open Room\"\n[b7] JOIN\nAl\n[SoccerCow]   \"Racing\"\n[b8] JOIN\n20 Players", lobby);
			Assert.DoesNotContain("Bob", lobby);
			Assert.Equal("Ace", PlayerPrefs.GetString("nickname"));
			Assert.Equal("Ace", PhotonNetwork.playerName);
			// The JOIN at 139 is the first one drawn, for the open room. The tester therefore
			// joins not as host, is still in Splash at 150 and is in the Garage by 450.
			play.Until(150);
			Assert.Contains("[b1] LOBBY", GUIRecorder.Dump());
			Assert.Equal("Open Room", MainMenu.pRoomName);
			Assert.False(MainMenu.pIsHost);
			Assert.Equal("Splash", Application.loadedLevelName);
			play.Until(450);
			play.Stop();
			Assert.Equal("Garage", Application.loadedLevelName);
			Assert.Empty(Runtime.Exceptions);
		}

		[Fact]
		public void NewRoomThenLobbyAndLogout() { Isolated.Run(typeof(LobbyTests), nameof(newRoomThenLobbyAndLogout)); }

		static void newRoomThenLobbyAndLogout()
		{
			var play = signedIn("1 room Racing 4 10 levelName=SoccerCow countdownToRace=5",
				"131 type 2 \"fuck My,Room'", "133 click NEW", "140 click LOBBY", "142 click LOGOUT");
			int loads = 0;
			Runtime.SceneLoaded += n => loads++;
			play.Until(132);
			// The field already drops the quotes and comma, but the filtered word only goes when
			// NEW creates the room named "MyRoom".
			Assert.Contains("[f2] \"fuck MyRoom\"\n[b7] NEW\n5 Players\\n1 Rooms", GUIRecorder.Dump());
			play.Until(134);
			Assert.Equal("MyRoom", MainMenu.pRoomName);
			Assert.True(MainMenu.pIsHost);
			Assert.Contains("[b1] LOBBY", GUIRecorder.Dump());
			play.Until(141);
			// The handler is added after the start, so it counts just the one load expected
			// between NEW and LOBBY.
			Assert.Equal(1, loads);
			Assert.Contains("[b1] LOGOUT", GUIRecorder.Dump());
			play.Until(143);
			play.Stop();
			Assert.False(phpLogin.logged);
			Assert.DoesNotContain("] Lobby", GUIRecorder.Dump());
			Assert.Contains("Play as Guest", GUIRecorder.Dump());
			Assert.Empty(Runtime.Exceptions);
		}
	}
}
