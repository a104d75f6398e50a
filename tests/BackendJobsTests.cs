/*
 * Drives the sign-in form, leaderboard, news and lobby chat through scripted frames against a
 * local backend seeded from a temporary data file, then checks the text dumps taken at given
 * frames and the backend's own answers. Each test body is a private static method handed to
 * Isolated.Run, which loads it in a fresh load context so that static fields such as
 * phpLogin.logged start unset. Script entries begin with a frame number, so a dump can only be
 * asserted once the run has passed that frame.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using HeadlessPlayer;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class BackendJobsTests
	{
		/// <summary>
		/// Each account row holds a login, a password, a number, a country code and a final flag.
		/// The row whose flag is 2 is the one the refused sign-in test expects to be banned. The
		/// seeded chat line is the first message the chat dumps show.
		/// </summary>
		static Play play(int frames, params string[] script)
		{
			string data = Path.GetTempFileName();
			File.WriteAllLines(data, new[] {
				"account|alice|secret1|1200|GB|0", "account|bob|hunter22|4100|DE|0", "account|carol|pass123|300|JP|1",
				"account|mallory|evil123|50|FR|2", "news|Season two starts on Friday.", "chat|[4] [bob] hello all" });
			return Play.Start(new Options { Frames = frames, Data = data }, script);
		}

		/// <summary>
		/// Types the login into field 2 and the password into field 3 at frame 61, then clicks Sign
		/// In one frame later.
		/// </summary>
		static readonly string[] signIn = { "61 type 2 alice", "61 type 3 secret1", "62 click Sign In" };

		/// <summary>
		/// Cuts the output from the header of the given frame up to the next header, or to the end
		/// for the last dump. For example, frame 150 matches "== frame 150 " and stops before the
		/// following "== frame ". The trailing space keeps frame 15 from matching frame 150's
		/// header. A frame that was never dumped gives -1, and Substring then throws.
		/// </summary>
		static string dumpAt(Play p, int frame)
		{
			string o = p.Output;
			int i = o.IndexOf("== frame " + frame + " "), j = o.IndexOf("== frame ", i + 1);
			return o.Substring(i, (j < 0 ? o.Length : j) - i);
		}

		/// <summary>
		/// Reads the leaderboard straight from the backend's getLeaders2.php rather than from the
		/// game's screens.
		/// </summary>
		static string leaders(Play p) { return new WWW(p.Session.ServerUrl + "getLeaders2.php").text; }

		[Fact]
		public void SignInNewAccountAndGuest() { Isolated.Run(typeof(BackendJobsTests), nameof(signInNewAccountAndGuest)); }

		static void signInNewAccountAndGuest()
		{
			// Signs in, logs out, creates a new account, logs out again and plays as a guest, with
			// a dump after each step.
			var p = play(900, signIn[0], signIn[1], signIn[2], "150 dump", "151 click LOGOUT",
				"160 click New Account", "161 type 2 dave", "161 type 3 secret55", "162 click Create Account", "250 dump", "251 click LOGOUT",
				"260 click Cancel", "261 click Play as Guest", "900 dump");
			p.Until(150);
			// The first account's seeded 1200 shows as XP 120, one tenth of it, as on the
			// leaderboard checked in another test.
			Assert.Contains("Level: 3   Rank: 2  XP: 120   Need: 40", dumpAt(p, 150));
			Assert.Contains("alice,1200,US", leaders(p));
			p.Until(250);
			Assert.True(phpLogin.logged);
			Assert.Contains("\ndave\n", dumpAt(p, 250));
			Assert.Contains("dave,0,US", leaders(p));
			p.Until(900);
			p.Stop();
			Assert.True(phpLogin.logged);
			Assert.Equal("127.0.0.1", phpLogin.loggedWithIP);
			Assert.Contains("\nNoob\n", dumpAt(p, 900));
			Assert.Empty(Runtime.Exceptions);
		}

		[Fact]
		public void SignInErrors()
		{
			// The two cases run in separate load contexts, so the sign-in state left by the first
			// cannot reach the second.
			Isolated.Run(typeof(BackendJobsTests), nameof(refusedSignIns));
			Isolated.Run(typeof(BackendJobsTests), nameof(serverUnreachable));
		}

		static void refusedSignIns()
		{
			// Each attempt is followed by a dump a few frames later. The attempts are a wrong
			// password, a password too short, a new account with a four-character password, an
			// existing login and, last, the banned account.
			var p = play(500, "61 type 2 alice", "61 type 3 wrongpw", "62 click Sign In", "70 dump", "100 type 3 abc", "101 click Sign In", "102 dump",
				"110 click New Account", "111 type 2 dave", "111 type 3 abcd", "112 click Create Account", "113 dump",
				"120 type 2 alice", "120 type 3 secret99", "121 click Create Account", "125 dump", "130 click Cancel",
				"400 type 2 mallory", "400 type 3 evil123", "401 click Sign In", "500 dump");
			p.Until(500);
			p.Stop();
			Assert.Contains("Your Login or Password is wrong!", dumpAt(p, 70));
			Assert.Contains("Please enter your Password!", dumpAt(p, 102));
			Assert.Contains("Password must be at least 5 characters!", dumpAt(p, 113));
			Assert.Contains("That Login ID already exists!", dumpAt(p, 125));
			Assert.Contains("You have been banned!", dumpAt(p, 500));
			Assert.False(phpLogin.logged);
			Assert.DoesNotContain("dave", leaders(p));
		}

		static void serverUnreachable()
		{
			// Binding port 0 lets the system pick a free port. Stopping the listener at once
			// leaves a URL on which nothing is expected to listen, so the sign-in should fail to
			// connect.
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			string closed = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
			probe.Stop();
			var p = Play.Run(new Options { Frames = 100, Server = closed }, signIn[0], signIn[1], signIn[2], "100 dump");
			p.Stop();
			Assert.Contains("Cannot Connect! (Sorry)", dumpAt(p, 100));
			Assert.False(phpLogin.logged);
		}

		[Fact]
		public void LeadersNewsAndRank() { Isolated.Run(typeof(BackendJobsTests), nameof(leadersNewsAndRank)); }

		static void leadersNewsAndRank()
		{
			var p = play(160, signIn[0], signIn[1], signIn[2], "150 click Leaders", "151 dump", "152 click News", "153 dump");
			p.Until(160);
			p.Stop();
			// Accounts are expected highest first by their seeded number, each shown as a tenth of
			// it (4100 to 410, 1200 to 120, 300 to 30, 50 to 5) and followed by a level.
			Assert.Contains("texture\n1.\nbob\n410\n6\ntexture\n2.\nalice\n120\n3\ntexture\n3.\ncarol\n30\n1\ntexture\n4.\nmallory\n5\n0\n", dumpAt(p, 151));
			Assert.Contains("Season two starts on Friday.", dumpAt(p, 153));
			Assert.Equal(2, Game.curRank);
			Assert.Empty(Runtime.Exceptions);
		}

		[Fact]
		public void LobbyChat() { Isolated.Run(typeof(BackendJobsTests), nameof(lobbyChat)); }

		static void lobbyChat()
		{
			// The first message contains a filtered word. The two sent two frames apart after it
			// expect the second to be blocked.
			var p = play(1300, signIn[0], signIn[1], signIn[2], "210 type 3 hello fuck you", "210 tap Return", "211 dump",
				"212 type 3 two", "212 tap Return", "214 type 3 three", "214 tap Return", "215 dump", "620 dump", "640 type 3 four", "640 tap Return", "660 dump",
				"700 click mute", "701 dump", "710 click Chat", "711 dump");
			p.Until(300);
			// At frame 300 a message is posted to the backend as if from another player, outside
			// the script, and it must reach the chat dump by frame 620.
			var form = new WWWForm();
			form.AddField("callback", "sendLobbyChat");
			form.AddField("myMessagesTxt", "~[6] [bob] hi alice");
			new WWW(p.Session.ServerUrl + "callback2.php", form);
			p.Until(701);
			// Clicking mute at 700 stores chatEnabled as 2 and hides the chat field; clicking Chat
			// at 710 brings the field back and stores 1.
			Assert.Equal(2, PlayerPrefs.GetInt("chatEnabled"));
			p.Until(1300);
			p.Stop();
			// In these strings "\\n\\n" is a literal backslash-n pair between chat messages, while
			// the closing "\n" ends the dumped line.
			Assert.Contains("[4] [bob] hello all\\n\\n[3] [alice] hello - you\n", dumpAt(p, 211));
			Assert.Contains("[3] [alice] two\\n\\n[MESSAGE BLOCKED]", dumpAt(p, 215));
			Assert.Contains("[3] [alice] two\\n\\n[6] [bob] hi alice\n", dumpAt(p, 620));
			Assert.Contains("[6] [bob] hi alice\\n\\n[3] [alice] four\n", dumpAt(p, 660));
			Assert.Contains("[b8] Chat", dumpAt(p, 701));
			Assert.DoesNotContain("ChatField", dumpAt(p, 701));
			Assert.Contains("ChatField", dumpAt(p, 711));
			Assert.Equal(1, PlayerPrefs.GetInt("chatEnabled"));
			Assert.Empty(Runtime.Exceptions);
		}

		[Fact]
		public void ASponsorsOwnHostGivesWayToTheBackendSetting() { Isolated.Run(typeof(BackendJobsTests), nameof(sponsorsHostGivesWay)); }

		// phpLogin.Awake points the paths at the sponsor's host, and mgChat.Awake asks for the lobby chat at once.
		static void sponsorsHostGivesWay()
		{
			string data = Path.GetTempFileName();
			File.WriteAllLines(data, new[] { "chat|carol: hi all" });
			var p = Play.Start(new Options { Sponsor = "beldatro", Data = data });
			p.Until(5);
			p.Stop();
			Assert.Equal("carol: hi all", mgChat.messagesTxt);
			Assert.DoesNotContain("Couldn't connect", p.Output);
		}
	}
}
