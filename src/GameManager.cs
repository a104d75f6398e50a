using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// Match flow on the Game object: starts the local player's race (clock and bots), respawns
/// killed cars, tells the player its awards, banks the earned XP, keeps the sorted player list and
/// the local player's and room's Photon properties.
/// </summary>
public class GameManager : Photon.MonoBehaviour {

	[HideInInspector]
	public int totalBots;
	[HideInInspector]
	public List<Player> sortedPlayerList;
	[HideInInspector]
	public float cDisplayPlayers;	// seconds the player list stays shown

	private const float displayPlayersSecs = 5f;

	private Game g;

	void Awake() {
		g = GetComponent<Game>();
		if (g == null) {
			g = FindObjectOfType(typeof(Game)) as Game;
		}
		// A new map is a new match, so finishing ranks count from 1 again and the soccer score from 0:0.
		Game.rankCount = 0;
		Game.soccerCowScorePlayer = Game.soccerCowScoreCows = 0;
	}

	void Start() {
		if (PhotonNetwork.room != null) {
			resetMyProps();
		}
		StartCoroutine(startMatch());
	}

	/// <summary>
	/// Once the local player drives a car, and every script of the map has started (the bots are
	/// set up), its NetCar resets the clock and starts the race.
	/// </summary>
	IEnumerator startMatch() {
		if (Application.loadedLevelName == "Garage") yield break;

		while (g == null || g.player == null || g.player.drivingCar == null || g.player.drivingCar.netcar == null) {
			yield return null;
		}
		yield return null;

		NetCar netcar = g.player.drivingCar.netcar;
		netcar.SendMessage("resetClock");
		netcar.SendMessage("startRace");
	}

	void OnJoinedRoom() {
		resetMyProps();
	}

	void Update() {
		if (g != null && g.gameActive) {
			updateClock();
		}

		if (cDisplayPlayers > 0f) {
			cDisplayPlayers -= Time.deltaTime;
			if (sortedPlayerList == null) {
				sortThePlayerList();
			}
		}
	}

	void OnGUI() {
		if (cDisplayPlayers <= 0f || sortedPlayerList == null) return;

		GUILayout.BeginArea(new Rect(Screen.width/2 - 150, 60, 300, 400));
		GUILayout.Box("Players");
		int c = 0;
		foreach (Player p in sortedPlayerList) {
			if (p == null) continue;
			c++;
			string place = (p.rankWon > 0) ? p.rankWon + "." : "-";
			GUILayout.Label(place + "  " + p.nickname + "   " + Mathf.FloorToInt(p.xpEarned * Game.xpCoef) + " XP");
		}
		GUILayout.EndArea();
	}

	// --- respawn

	public void respawnCarIn(mgCar car, float delay) {
		StartCoroutine(respawning(car, delay));
	}

	IEnumerator respawning(mgCar car, float delay) {
		yield return new WaitForSeconds(delay);
		// The car may be gone meanwhile, e.g. a thrown cow.
		if (car != null) {
			car.revive();
		}
	}

	// --- awards

	/// <summary>
	/// xp is the amount shown (already scaled by Game.xpCoef); kind is "Kill", "Flag" or
	/// "Valentine".
	/// </summary>
	public void informKillTexture(int xp, string kind) {
		string title;
		switch (kind) {
		case "Kill":
			title = "KILL!";
			break;
		case "Flag":
			title = "FLAG CAPTURED!";
			break;
		case "Valentine":
			title = "VALENTINE!";
			break;
		default:
			title = kind + "!";
			break;
		}
		g.inform(title + " +" + xp + " XP", 2f);
	}

	// --- race

	/// <summary>
	/// Counts the bot players (thrown projectiles aside) and releases them from freeze.
	/// </summary>
	public void startBots() {
		totalBots = 0;
		foreach (Player p in FindObjectsOfType<Player>()) {
			if (!p.isBot || p.GetComponent<mgProjectile>() != null) continue;
			totalBots++;
			p.cFreezeMode = 0;
			if (p.drivingCar != null) {
				p.drivingCar.cFreezeMode = 0;
			}
		}
		print("GameManager: startBots() totalBots=" + totalBots);
	}

	public void startClock() {
		g.startTime = Time.time;
		g.elapsedTime = 0;
		g.curTimeLeft = Game.totalTime;
		g.beganTimeLeft = Game.totalTime;
		g.gameActive = true;
	}

	void updateClock() {
		g.elapsedTime = Time.time - g.startTime;
		g.curTimeLeft = Game.totalTime - g.elapsedTime;
		if (g.curTimeLeft < 0) {
			g.curTimeLeft = 0;
		}
	}

	/// <summary>
	/// The local player's race is over: the clock stops at its finishing time and the earned XP
	/// is banked.
	/// </summary>
	public void finish() {
		if (g.gameActive) {
			updateClock();
			g.gameActive = false;
		}
		addMyHonorPoints();
	}

	/// <summary>
	/// Once per match: adds the player's xpEarned to its honor points, posts them to the web
	/// backend and refreshes the XP stats.
	/// </summary>
	public void addMyHonorPoints() {
		if (g.player == null || g.player.addedMyHonorPoints) return;
		g.player.addedMyHonorPoints = true;

		int xpEarned = g.player.xpEarned;
		phpLogin.honorPoints += xpEarned;
		print("addMyHonorPoints: +" + xpEarned + " honorPoints=" + phpLogin.honorPoints);

		string login = myLogin();
		if (login.Length > 0 && !Game.dbNetOff) {
			StartCoroutine(postHonorPoints(login, xpEarned));
		}
		phpLogin.updateXPstats();
	}

	IEnumerator postHonorPoints(string login, int xpEarned) {
		WWWForm form = new WWWForm();
		form.AddField("login", login);
		form.AddField("xpEarned", xpEarned);
		WWW www = new WWW(phpLogin.URL_playerUpdate, form);
		while (!www.isDone && www.error == null) {
			yield return null;
		}
		if (www.error != null || !string.Equals(www.text, "success")) {
			print("playerUpdate ERROR:" + www.error + ":" + www.text);
		}
	}

	string myLogin() {
		if (phpLogin.loggedWithIP.Length > 0) return phpLogin.loggedWithIP;
		return phpLogin.formLogin;
	}

	// --- player list

	/// <summary>
	/// Refreshes the list for the car whose player changed (rank or XP).
	/// </summary>
	public void updateCarInfo(mgCar car) {
		if (sortedPlayerList == null) {
			sortThePlayerList();
		}
		if (car != null && car.player != null && !sortedPlayerList.Contains(car.player)) {
			sortedPlayerList.Add(car.player);
		}
		sortedPlayerList.Sort(comparePlayers);
	}

	/// <summary>
	/// Sorts the list now and shows it for a few seconds.
	/// </summary>
	public void startRefreshSortThePlayerList() {
		sortThePlayerList();
		if (cDisplayPlayers < displayPlayersSecs) {
			cDisplayPlayers = displayPlayersSecs;
		}
	}

	void sortThePlayerList() {
		List<Player> ls = new List<Player>();
		foreach (Player p in FindObjectsOfType<Player>()) {
			// Thrown projectiles are players too, but not in the match.
			if (p.GetComponent<mgProjectile>() != null) continue;
			ls.Add(p);
		}
		ls.Sort(comparePlayers);
		sortedPlayerList = ls;
	}

	/// <summary>
	/// Finished players first by rank, then the others by XP earned.
	/// </summary>
	static int comparePlayers(Player a, Player b) {
		bool aDone = a.rankWon > 0;
		bool bDone = b.rankWon > 0;
		if (aDone != bDone) return aDone ? -1 : 1;
		if (aDone && a.rankWon != b.rankWon) return a.rankWon.CompareTo(b.rankWon);
		if (a.xpEarned != b.xpEarned) return b.xpEarned.CompareTo(a.xpEarned);
		return a.photonID.CompareTo(b.photonID);
	}

	// --- Photon properties

	public void setMyCustomProp(string key, string value) {
		if (PhotonNetwork.player == null) return;
		Hashtable props = new Hashtable();
		props[key] = value;
		PhotonNetwork.player.SetCustomProperties(props);
	}

	public void setMyRoomProp(string key, string value) {
		if (PhotonNetwork.room == null) return;
		Hashtable props = new Hashtable();
		props[key] = value;
		PhotonNetwork.room.SetCustomProperties(props);
	}

	/// <summary>
	/// Clears the local player's round stats and their properties; in a room its properties also
	/// carry "login" and "upgrades", which NetCar and HackOff read.
	/// </summary>
	public void resetMyProps() {
		if (g != null && g.player != null) {
			g.player.xpEarned = 0;
			g.player.killsWon = 0;
			g.player.flagsWon = 0;
			g.player.damageICaused = 0f;
			g.player.damageICausedSinceCapture = 0f;
		}

		if (PhotonNetwork.player == null) return;
		Hashtable props = new Hashtable();
		props["xpEarned"] = "0";
		props["killsWon"] = "0";
		props["flagsWon"] = "0";
		props["damageICaused"] = "0";
		if (PhotonNetwork.room != null) {
			props["login"] = myLogin();
			props["upgrades"] = phpLogin.getUpgradesTxt();
		}
		PhotonNetwork.player.SetCustomProperties(props);
	}
}
