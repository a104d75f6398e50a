/*
 * Drives the headless player through timed input scripts to check online play: the flow from lobby
 * to room, the speeding report, jumping and ramming on the online map. Each fact passes a static
 * scenario method to Isolated.Run. A scenario starts a Play, sets phpLogin's signed-in state
 * before the first frame is stepped, advances with Until and asserts on scene, Photon and
 * component state. toOnlineMap and online share the path from the Garage's Go to the online map,
 * so the later scenarios begin with the networked car and the map's pickup cars already present.
 */
using System.Linq;
using System.Web;
using HeadlessPlayer;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class NetPlayTests
	{
		[Fact]
		public void LobbyNewRoomGarageGoCreatesTheRoomWithTheNetworkedPlayer() { Isolated.Run(typeof(NetPlayTests), nameof(networkedPlay)); }

		static void networkedPlay()
		{
			// Each script entry is a frame followed by an action: the room name is typed at 131,
			// NEW is clicked at 133 and Go is released at 450.
			var play = Play.Start(new Options(), "131 type 2 MyRoom", "133 click NEW", "450 mouseup screen_Go");
			// Play.Start has not stepped yet, so the very first frame already sees a signed-in
			// player named tester.
			phpLogin.logged = true;
			phpLogin.formLogin = "tester";
			// Until steps while the frame is below 449, so the Go at 450 has not fired yet and the
			// Garage and lobby state can still be checked.
			play.Until(449);
			Assert.Equal("Garage", Application.loadedLevelName);
			Assert.Equal(PeerState.JoinedLobby, PhotonNetwork.connectionStateDetailed);
			// This leaves 310 frames after Go for the map to load, the room to be created and the
			// networked player to spawn.
			play.Until(760);
			play.Stop();
			Assert.Equal("SoccerCow", Application.loadedLevelName);
			Assert.Equal("MyRoom", PhotonNetwork.room.name);
			Assert.True(PhotonNetwork.isMasterClient);
			var g = Object.FindObjectOfType<Game>();
			var me = g.player;
			Assert.NotNull(me.GetComponent<mgNetPlayer>());
			var view = me.GetComponent<PhotonView>();
			Assert.True(me.isPlayer && view.isMine);
			// View 1001 follows Photon's numbering for actor 1's first view (1 * 1000 + 1), and
			// the first actor in a new room is its master.
			Assert.Equal(new[] { 1001, 1 }, new[] { me.photonID, me.actorID });
			Assert.Equal(PhotonNetwork.playerName, me.nickname);
			Assert.EndsWith("1001", me.name);
			Assert.Equal("Player", me.tag);
			Assert.Same(me.GetComponent<mgCar>(), me.drivingCar);
			Assert.Same(g.carManager, me.drivingCar.netcar.carManager);
			Assert.Equal("tester", PhotonNetwork.player.customProperties["login"]);
			// RPCstartRace (sent to All by the master) started the bots: the two cows.
			Assert.Equal(2, g.gameManager.totalBots);
			Assert.True(g.gameActive && g.isPlayLevel);
			// Every car the CarManager holds is an empty pickup, and the next line counts exactly
			// two.
			Assert.True(g.carManager.cars.All(c => c.isPickUp && c.tag == "PickUpCar"));
			Assert.Equal(2, g.carManager.cars.Length);
			Assert.True(g.GetComponent<mgChat>().enabled);
			Assert.Empty(Runtime.Exceptions);
		}

		[Fact]
		public void HackOffReportsASpeedingPeakOnce() { Isolated.Run(typeof(NetPlayTests), nameof(speedReport)); }

		// HackOff times its samples by the wall clock: the map runs paced, the car jumps 180 units between samples.
		static void speedReport()
		{
			// Go is released at frame 2; toOnlineMap sets the login before that frame is stepped.
			var play = Play.Start(new Options { Scene = "Garage" }, "2 mouseup screen_Go");
			PlayerPrefs.SetInt("tester.1.2", 2);
			var hack = toOnlineMap(play);
			Assert.NotNull(hack);
			// Real-time pacing is switched on only after the map is reached, so the load itself
			// runs unpaced.
			play.Session.Options.Realtime = true;
			int start = Runtime.Frame;
			// Samples come 30 frames apart, starting 15 frames in. The car alternates between x =
			// 90 and x = -90, for example k = 0 at 90 and k = 1 at -90, so it jumps 180 units each
			// time.
			for (int k = 0; k < 21; k++)
			{
				play.Until(start + 15 + 30 * k);
				hack.transform.position = new Vector3(k % 2 == 0 ? 90f : -90f, 0.5f, -60f);
				// After 20 jumps (k = 19, at frame start + 585) no report may exist yet, so the
				// report has to come from the sustained peak and not from the first jumps.
				if (k == 19) Assert.Empty(play.Session.Server.Reports);
			}
			// The last jump happens at start + 615; the extra 25 frames give the report time to be
			// sent.
			play.Until(start + 640);
			play.Stop();
			Assert.True(hack.reported && hack.topAvgSpeed > hack.maxSpeed);
			// Assert.Single fails unless exactly one report was posted, which is the "once" in the
			// test name. ParseQueryString splits the form-encoded body into fields.
			var report = HttpUtility.ParseQueryString(Assert.Single(play.Session.Server.Reports));
			Assert.Equal("Speeding", report["type"]);
			Assert.Equal("tester", report["reportLogin"]);
			Assert.Equal("0.2.0.0.0.0.0.", report["reportUpgrades"]);
			Assert.Equal("Room 1000", report["room"]);
			// The expected text is the peak formatted with float.ToString in the current culture.
			Assert.Equal(hack.topAvgSpeed.ToString(), report["reportSpeed"]);
			Assert.Empty(Runtime.Exceptions);
		}

		// A signed-in player's Go from the Garage (started by the caller) enters the online map: steps until the networked car's HackOff exists.
		static HackOff toOnlineMap(Play play)
		{
			phpLogin.logged = true;
			phpLogin.formLogin = "tester";
			Game.chosenMapName = "SoccerCow";
			HackOff hack = null;
			// Polls one frame at a time until a HackOff exists. It gives up at frame 600 and
			// returns null.
			while (hack == null && Runtime.Frame < 600) { play.Until(Runtime.Frame + 1); hack = Object.FindObjectOfType<HackOff>(); }
			return hack;
		}

		// Cars on the map entered online, with its two empty pickup cars.
		static Play online(out mgCar me)
		{
			var play = Play.Start(new Options { Scene = "Garage" }, "2 mouseup screen_Go");
			me = toOnlineMap(play).GetComponent<mgCar>();
			// Sixty more frames let the spawned cars settle before the caller acts.
			play.Until(Runtime.Frame + 60);
			return play;
		}

		[Fact]
		public void SpaceJumpsOnlyThePlayersCar() { Isolated.Run(typeof(NetPlayTests), nameof(jumpOnlyMine)); }

		static void jumpOnlyMine()
		{
			mgCar me;
			var play = online(out me);
			var pickup = Object.FindObjectOfType<CarManager>().cars[0];
			float y = pickup.transform.position.y;
			// The key times are relative to the current frame: Space goes down on the next frame
			// and is released nine frames later.
			play.Session.AddScript((Runtime.Frame + 1) + " key Space", (Runtime.Frame + 10) + " release Space");
			play.Until(Runtime.Frame + 10);
			play.Stop();
			Assert.True(me.rb.velocity.y > 1f);
			// The pickup may not rise more than 0.01 above its starting height, so the jump
			// reached only the local car.
			Assert.True(pickup.transform.position.y <= y + 0.01f);
			Assert.Empty(Runtime.Exceptions);
		}

		[Fact]
		public void RammingAnEmptyPickupCarDoesNoHarm() { Isolated.Run(typeof(NetPlayTests), nameof(ramEmptyPickup)); }

		static void ramEmptyPickup()
		{
			mgCar me;
			var play = online(out me);
			var pickup = Object.FindObjectOfType<CarManager>().cars[0];
			// Places the player's car 3.1 units behind the pickup along z, so the next frames
			// bring them into contact.
			me.transform.position = pickup.transform.position + new Vector3(0f, 0f, -3.1f);
			play.Until(Runtime.Frame + 10);
			play.Stop();
			// The pickup's health is still 100 after the contact.
			Assert.Equal(100f, pickup.health);
			Assert.Empty(Runtime.Exceptions);
		}
	}
}
