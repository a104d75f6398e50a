using UnityEngine;

/// <summary>
/// The networked player: on instantiation sets up its Player (the local one when the view is
/// mine) and its car, and receives the RPCs that NetCar sends, doing on this client what the
/// sender did on its own.
/// </summary>
public class mgNetPlayer : Photon.MonoBehaviour {

	private Game g;

	void Awake() {
		g = FindObjectOfType(typeof(Game)) as Game;
	}

	void OnPhotonInstantiate(PhotonMessageInfo info) {
		if (g == null) g = FindObjectOfType(typeof(Game)) as Game;
		Player player = GetComponent<Player>();
		if (g == null || player == null) {
			print("WARNING: mgNetPlayer needs a Game and a Player!  (ABORT)");
			return;
		}

		// A map with networked players is played, so guns and wheels stay on.
		g.isPlayLevel = true;

		if (photonView.isMine && g.gameManager != null) {
			g.gameManager.resetMyProps();	// carries login and upgrades before NetCar reads them
		}

		int actorID = (photonView.owner != null) ? photonView.owner.ID : 0;
		player.init(photonView.isMine, photonView.viewID, actorID);

		// Player.init only makes a car from its startCarPrefab; otherwise the player drives the
		// car on this object.
		mgCar car = GetComponent<mgCar>();
		if (player.drivingCar == null && car != null) {
			car.init();
			player.drivingCar = car;
			car.insertPlayer(player);
			if (player.isPlayer) {
				car.initPos();
			}
		}

		// In cow soccer every player is on the blue team, as in Game.Awake.
		if (Game.title == "SoccerCow") {
			player.assignTeam("blue");
		}
	}

	/// <summary>
	/// Looks the player up through Game, then among every Player of the scene (bots are not in
	/// Game's list).
	/// </summary>
	Player findPlayer(int photonID) {
		Player p = g.getPlayerWithPhotonID(photonID);
		if (p != null) return p;
		foreach (Player o in FindObjectsOfType<Player>()) {
			if (o.photonID == photonID) return o;
		}
		return null;
	}

	/// <summary>
	/// The NetCar of this networked player on this client.
	/// </summary>
	NetCar myNetCar() {
		Player player = GetComponent<Player>();
		if (player != null && player.drivingCar != null && player.drivingCar.netcar != null) {
			return player.drivingCar.netcar;
		}
		return GetComponent<NetCar>();
	}

	// --- RPC receivers

	[RPC]
	void RPCnextRound() {
		g.resetRound();
		if (g.gameManager != null) {
			g.gameManager.cDisplayPlayers = 10f;
		}
	}

	[RPC]
	void RPCstartRace() {
		if (g.gameManager != null) {
			g.gameManager.startClock();
			if (Game.chosenPhase != Game.kPhaseFreeRoam) {
				g.gameManager.startBots();
			}
		}
		g.StartRace();
	}

	[RPC]
	void RPCflagGrab(int grabPhotonID, string msg) {
		g.inform(msg, 1f);
		// The master records who holds the flag, named after the grabber's enemy team.
		if (PhotonNetwork.isMasterClient) {
			Player grabPlayer = findPlayer(grabPhotonID);
			NetCar netcar = myNetCar();
			if (grabPlayer != null && netcar != null) {
				netcar.updateFlagOwner(grabPlayer.enemyTeamName, grabPlayer);
			}
		}
	}

	/// <summary>
	/// Master only: hands out the next finishing rank as NetCar.rankWonBot does, with the finisher's
	/// own elapsed time.
	/// </summary>
	[RPC]
	void RPCrankWon(int rankWonPhotonID, double elapsedTime) {
		if (!PhotonNetwork.isMasterClient) return;
		Player p = g.getPlayerWithPhotonID(rankWonPhotonID);
		NetCar netcar = myNetCar();
		if (p == null || p.drivingCar == null || netcar == null) {
			print("WARNING: RPCrankWon: no car for " + rankWonPhotonID + "  (ABORT)");
			return;
		}
		netcar.SendMessage("rankWonBot", rankWonPhotonID);
		p.rankWonElapsedTime = elapsedTime;
	}

	[RPC]
	void RPCflagWon(int winPhotonID, string msg) {
		g.inform(msg, 5f);
		Player winner = findPlayer(winPhotonID);
		if (winner == null) return;

		winner.flagsWon++;
		g.winningTeam = winner.teamName;
		g.flagCaptured(winner);
		if (g.winningTeam == "red") {
			g.teamRedFlags++;
		} else if (g.winningTeam == "blue") {
			g.teamBlueFlags++;
		}
		g.updateTeamStats();
	}

	[RPC]
	void RPCshowFireAim(int shooterPhotonID, Vector3 aimPos) {
		Player shooter = findPlayer(shooterPhotonID);
		if (shooter != null && shooter.drivingCar != null) {
			shooter.drivingCar.showFireAim(aimPos);
		}
	}

	[RPC]
	void RPCselfDestruct(int photonID, string msg) {
		Player p = findPlayer(photonID);
		if (p != null) {
			p.selfDestruct(msg);
		}
		if (!string.IsNullOrEmpty(msg)) {
			g.inform(msg);
		}
	}

	/// <summary>
	/// Sent to All: the hit player takes the damage on every client; the shooter's own client
	/// credits a destroyed bot, as the offline path does.
	/// </summary>
	[RPC]
	void RPCdoDamage(int attackerPhotonID, int enemyPhotonID, float dmg, float enemyHealth) {
		Player enemy = findPlayer(enemyPhotonID);
		if (enemy == null || enemy.health <= 0f) return;

		enemy.addHealth(dmg);

		if (enemy.isBot && enemy.health <= 0f && g.player != null && attackerPhotonID == g.player.photonID) {
			if (g.player.drivingCar != null && g.player.drivingCar.netcar != null) {
				g.player.drivingCar.netcar.SendMessage("botKill", enemy.drivingCar);
			}
		}
	}

	[RPC]
	void RPCenterCar(int carNetID, int viewID) {
		if (g.carManager != null) {
			g.carManager.insertPlayer(carNetID, viewID);
		}
	}

	[RPC]
	void RPCexitCar(int carNetID, int viewID) {
		if (g.carManager != null) {
			g.carManager.exitPlayer(carNetID, viewID);
		}
	}
}
