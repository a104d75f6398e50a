using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using SampleClassLibrary; // dll

/// <summary>
/// Connects one Player and its car to the network. insertPlayer must run first: it sets g,
/// netPlayer, car and gun, which the other methods use. The other methods pass game events such as
/// flags, race ranks, damage and entering or leaving cars to the Game object. In multiplayer they
/// also go to other clients as RPCs on the PhotonView of the mgNetPlayer.
/// </summary>
public class NetCar : Photon.MonoBehaviour {
	[HideInInspector] public Player player;
	[HideInInspector] public mgCar car;
	public MTAvatar avatar;
	public bool avatarEnabled = false;
	/// <summary>
	/// Empty unless insertPlayer picks an avatar. Remote players that are not bots keep it empty,
	/// because insertPlayer clears it at the start and only sets it for bots and the local car.
	/// </summary>
	public string avatarConfig = string.Empty;
	public int drivingCarID = 0;

	private GameObject photon;
	public CarManager carManager;
	private mgChat chat;
	[HideInInspector] public mgGun gun;
	private Game g;

	[HideInInspector] public mgNetPlayer netPlayer;
	
	private float timeLastFlagWon;
	
	/// <summary>
	/// The checks run in order and each early return skips the rest. The Garage scene stops after
	/// the avatar is picked. dbNetOff stops before any other player is registered. Single player
	/// stops before any Photon owner data is read.
	/// </summary>
	public void insertPlayer( Player _player ) {
		avatarConfig = string.Empty;

		player = _player;
		netPlayer = player.GetComponent<mgNetPlayer>();
		car = _player.drivingCar;

		//just update the garage
		if (avatarEnabled && Application.loadedLevelName == "Garage") {
			// In the Garage the avatar always comes from the saved preference, with a random one
			// as fallback, whoever the player is.
			avatarConfig = getLocalAvatarConfig();
		}

		if (Application.loadedLevelName == "Garage") {
			// The Garage has no networking, so the PhotonView is removed and none of the network
			// setup below runs.
			Destroy(gameObject.GetComponent("PhotonView"));
			return;
		}

		g = FindObjectOfType( typeof(Game) ) as Game;
		gun = car.transform.root.GetComponentInChildren<mgGun>();


		if (Game.dbNetOff)	return;
		if (!Game.isSinglePlayer) {
			carManager = g.carManager;			
			chat = g.GetComponent<mgChat>();
			// In single player car.init is not called here.
			car.init();
		}

		if (!car.player.isPlayer) {
			g.addOtherPlayer( car.player );
		}

		if (Game.isSinglePlayer) return;
		// Adds the view ID to the object name, so each networked car object gets a distinct name
		// in the scene.
		name += netPlayer.photonView.viewID;

		
		if (netPlayer.photonView.owner != null) {
			car.player.nickname = netPlayer.photonView.owner.name;

			if (Game.upgradesEnabled) {
				// The owner's "upgrades" room-player property is a string that
				// phpLogin.getUpgradesList turns into the list the car takes. A missing property
				// leaves the car's upgrades unchanged.
				if (netPlayer.photonView.owner.customProperties["upgrades"] != null) {
					car.assignUpgrades( phpLogin.getUpgradesList( (string)netPlayer.photonView.owner.customProperties["upgrades"]) );
				}		
			}
		}

		//this is either you, or just garage
		if ( car.player.isPlayer || (Application.loadedLevelName == "Garage")) {
			// The saved colour is stored 1-based for each login and car type, and 0 means no
			// choice. For example, a stored 3 selects MainMenu.carColorChoices[2].
			int savedColorChoice = PlayerPrefs.GetInt( phpLogin.formLogin+"-carColor"+car.carTypeNum, 0 );
			if (savedColorChoice > 0) {
				MainMenu mm = FindObjectOfType( typeof(MainMenu) ) as MainMenu;
				MainMenu.carColorChoice = MainMenu.carColorChoices[savedColorChoice-1];
				car.assignColor( MainMenu.carColorChoice );
			}
		}

		// Bots are always tagged Enemy, and so are the cars of other players.
		if ( (!Game.isSinglePlayer && !netPlayer.photonView.isMine) || car.player.isBot) {
			// The tag sets whether this car counts as the local player or as an enemy for the rest
			// of the scene.
			gameObject.tag	= "Enemy";

			//assign random avatar for player and bot
			if (car.player.isBot && avatarEnabled) {
				avatarConfig = getRndAvatarConfig();
			}
		} else {	
			if (avatarEnabled) {
				avatarConfig = getLocalAvatarConfig();
			}		
			gameObject.tag = "Player";
		}

	}

	/// <summary>
	/// An empty saved string counts as no avatar, so a random avatar is used instead and is not
	/// saved.
	/// </summary>
	string getLocalAvatarConfig() {
		if ( PlayerPrefs.GetString(MTAvatar.prefName).Length == 0 ) {
			print("GET RANDOM!");
			return getRndAvatarConfig();
		}else {
			return PlayerPrefs.GetString(MTAvatar.prefName);
		}
	}

	public static string getRndAvatarConfig() {
		// Random.Range with int bounds excludes the upper bound, so the roll is 1 to 8 and picks
		// one of the eight preset configurations.
		switch (Random.Range(1, 9)) {
		case 1:
			return "male|eyes|male_eyes_blue|face|male_face-2|hair|male_hair-1_blond|pants|male_pants-1_green|shoes|male_shoes-1_black|top|male_top-2_orange";
		case 2:
			return "male|eyes|male_eyes_brown|face|male_face-1|hair|male_hair-1_orange|pants|male_pants-2_blue|shoes|male_shoes-1_black|top|male_top-1_blue";
		case 3:
			return "male|eyes|male_eyes_green|face|male_face-1|hair|male_hair-2_blond|pants|male_pants-2_purple|shoes|male_shoes-2_red|top|male_top-1_pink";
		case 4:
			return "male|eyes|male_eyes_green|face|male_face-2|hair|male_hair-1_blond|pants|male_pants-1_blue|shoes|male_shoes-1_black|top|male_top-2_gray";
		case 5:
			return "female|eyes|female_eyes_green|face|female_face-1|hair|female_hair-1_brown|pants|female_pants-1_dark|shoes|female_shoes-1_blue|top|female_top-1_blue";
		case 6:
			return "female|eyes|female_eyes_green|face|female_face-2|hair|female_hair-2_cyan|pants|female_pants-2_orange|shoes|female_shoes-2_yellow|top|female_top-2_orange";
		case 7:
			return "female|eyes|female_eyes_brown|face|female_face-2|hair|female_hair-1_brown|pants|female_pants-1_green|shoes|female_shoes-1_yellow|top|female_top-1_pink";
		case 8:
			return "female|eyes|female_eyes_brown|face|female_face-1|hair|female_hair-1_red|pants|female_pants-2_black|shoes|female_shoes-2_blue|top|female_top-2_green";
		default:
			return string.Empty;
		}
	}

	public void spawnCarNearMe() {
		if (carManager != null) {
			carManager.spawnCarNearPlayer( g.player );
		}
	}

	/// <summary>
	/// Only the master client writes the mode to the room properties. Other clients do nothing here
	/// and take the mode from the room.
	/// </summary>
	void updateMode( string newMode ) {
		if (PhotonNetwork.isMasterClient) {
			//.. so some modes are set locally
			if (newMode == "flagCaptured") {
				print("--NEW:isMasterClient:  do not update room props for flagCaptured mode");
				return;
			}
			g.gameManager.setMyRoomProp("curMode", newMode);
		}
	}

	//>>> traditional
	void nextRound() {
		print ("nextRound()");
		// The round is reset here first, and then the RPC makes every other client reset as well.
		g.resetRound();
		netPlayer.photonView.RPC("RPCnextRound", PhotonTargets.Others);
		g.gameManager.cDisplayPlayers = 10f;
	}
	
	void resetBattleStats() {
		g.gameManager.sortedPlayerList = null;
		g.gameManager.resetMyProps();

		//setup team props
		g.teamBlueKills = 0;
		g.teamRedKills = 0;
		g.teamBlueFlags = 0;
		g.teamRedFlags = 0;
		// Writing into customProperties alone does not send anything to the server.
		// updateFlagOwner, removeFlagOwner and updateTeamStats call SetCustomProperties after they
		// write.
		PhotonNetwork.room.customProperties["blueKills"] = 0;
		PhotonNetwork.room.customProperties["redKills"] = 0;

		PhotonNetwork.room.customProperties["blueFlags"] = 0;
		PhotonNetwork.room.customProperties["redFlags"] = 0;
		g.updateTeamStats();
	}
	//end traditional

	void resetBattle() {
		print("NetCar: resetBattle()");
		g.resetBattle();
	}

	void resetClock () {
		print("NetCar: resetClock!");
		g.gameManager.startClock();
	}

	/// <summary>
	/// Upgrades are applied again from the local upgrades text at every race start, but only for
	/// the local player's car.
	/// </summary>
	void startRace () {
		print ("NetCar: startRace()");
		if (car.player.isPlayer && Game.upgradesEnabled) {
			car.assignUpgrades( phpLogin.getUpgradesList( phpLogin.getUpgradesTxt() ) );
		}

		if (!Game.isSinglePlayer) {
			if (PhotonNetwork.isMasterClient) {
				// Only the master starts a multiplayer race. The RPC targets All, so the master
				// starts through the same RPC path as everyone else, and other clients do nothing
				// here.
				netPlayer.photonView.RPC("RPCstartRace", PhotonTargets.All);
			}
		}else {
			// Free roam has no opponents, so bots start only in the other phases.
			if (Game.chosenPhase != Game.kPhaseFreeRoam) {
				g.gameManager.startBots();
			}
			g.StartRace();
		}
	}

	// mine - flags
	public void updateFlagOwner( string flagName, Player grabPlayer ) {
		// A null player is ignored. The owner is stored as a photonID under "flagOwner_" plus the
		// flag name. flagGrab passes the enemy team name, so the key is named after the team whose
		// flag was taken.
		if (grabPlayer) {
			print("updateFlagOwner:"+flagName+":"+grabPlayer);
			PhotonNetwork.room.customProperties["flagOwner_"+flagName] = grabPlayer.photonID;
			PhotonNetwork.room.SetCustomProperties( PhotonNetwork.room.customProperties );
		}
	}
	public void removeFlagOwner( string flagName ) {
		if (Game.isSinglePlayer || PhotonNetwork.isMasterClient) {
			print ("removeFlagOwner:"+flagName);
			// Ownership is cleared by writing an empty string rather than by removing the key, and
			// only the master or a single-player game does this.
			PhotonNetwork.room.customProperties["flagOwner_"+flagName] = string.Empty;
			PhotonNetwork.room.SetCustomProperties( PhotonNetwork.room.customProperties );
		}
	}
		
	void flagGrab() {
		// Flags only count in battle mode. Outside it nothing is announced or sent.
		if (g.mode != "battle") return;
		String msg = g.player.nickname+" grabbed "+(g.player.enemyTeamName)+" flag!";
		if ( string.Equals( g.mode, "battle" )) {
			g.inform( msg, 1f );
		}
		if (!Game.isSinglePlayer) {
			// Other clients get the grabber's photonID and the ready-made message, so they show
			// the same text.
			netPlayer.photonView.RPC("RPCflagGrab", PhotonTargets.Others, g.player.photonID, msg );
		}
		// Only one client writes the flag owner, so the room property has a single writer.
		if (Game.isSinglePlayer || PhotonNetwork.isMasterClient) {
			updateFlagOwner( g.player.enemyTeamName, g.player );
		}
	}

	public void sortThePlayerList() {
		g.gameManager.startRefreshSortThePlayerList();
	}

	/// <summary>
	/// In multiplayer the master client gets the finisher's photonID and elapsed time to work out
	/// the rank. In single player, or with the network off, rankWonBot works out the rank here.
	/// </summary>
	void rankWon () {
			g.gameManager.finish();
			Game.totalRacers = 6;

		if (!Game.isSinglePlayer && !Game.dbNetOff) {
			print ("XXXX CALL RPCrankWon!");
			netPlayer.photonView.RPC( "RPCrankWon", PhotonTargets.MasterClient, new object[] {
				 g.player.photonID,
				g.elapsedTime
			});
		}else {
			print ("SINGLEPLAYER: rankWonBot: g.player.nameID="+g.player.photonID);
			rankWonBot( g.player.photonID);
		}

	}

	void rankWonBot( int rankWonPhotonID) {
		// Game.rankCount counts finishers across calls, so this call's value is the finishing
		// place of this racer. For example, the second call gives 2.
		Game.rankCount++;
		print ("rankWonBot() > Game.rankCount="+Game.rankCount);

		// Saved stats only change when the local player finishes first.
		if ( rankWonPhotonID == g.player.photonID && Game.rankCount == 1) { //only for player
			int racesWon = PlayerPrefs.GetInt(phpLogin.formLogin+"-playerRacesWon",0);
			racesWon ++;
			PlayerPrefs.SetInt(phpLogin.formLogin+"-playerRacesWon" , racesWon );
			print ("INCREMENTING "+phpLogin.formLogin+"-playerRacesWon" + " >> "+racesWon);			

			//increment for current map
			int phasesCompleted = PlayerPrefs.GetInt(phpLogin.formLogin+Game.curMapLevelNum+"-phasesCompleted",0);
			// phasesCompleted rises by at most one per win, and only while it is below the chosen
			// phase. For example, winning phase 2 with 1 completed saves 2, and winning phase 2
			// again leaves it at 2.
			if (phasesCompleted < Game.chosenPhase) {
				phasesCompleted ++;
				PlayerPrefs.SetInt(phpLogin.formLogin+Game.curMapLevelNum+"-phasesCompleted" , phasesCompleted );
				print ("!!! INCREMENTING Game.chosenPhase:"+Game.chosenPhase+" phasesCompleted"+" >> "+phasesCompleted);			
				PlayerPrefs.SetInt(phpLogin.formLogin+Game.curMapLevelNum+"-prevPhaseSelected" , Game.kPhaseKillAll );
			}

			print ("Game.curMapLevelNum="+(Game.curMapLevelNum));
			//increment total too :: bugfix for statitistics
			int numberOfRacesDone = PlayerPrefs.GetInt(phpLogin.formLogin+"-numberOfRacesDone",0);
			// The same capped rise applies to numberOfRacesDone: it only grows while it is below
			// the current map's level number.
			if (numberOfRacesDone < Game.curMapLevelNum) {
				numberOfRacesDone ++;
				PlayerPrefs.SetInt(phpLogin.formLogin+"-numberOfRacesDone" , numberOfRacesDone );
				print ("!!! INCREMENTING Game.curMapLevelNum:"+Game.curMapLevelNum+" numberOfRacesDone"+" >> "+numberOfRacesDone);			
			}
		}



		//>>>RPCrankWonInform
		print (Game.rankCount+". rankWonBot:"+rankWonPhotonID);
		// Looks up the finisher by photonID and writes the rank and time onto its Player.
		mgCar rankWonCar = g.getPlayerWithPhotonID( rankWonPhotonID ).drivingCar;
		rankWonCar.player.rankWon = Game.rankCount;
		rankWonCar.player.rankWonElapsedTime = g.elapsedTime;
		g.gameManager.updateCarInfo( rankWonCar );
		
		print ("BOT! ---RPCrankWonInform-----------");
		print ("BOT! rankWonCarName:"+rankWonPhotonID);
		print ("BOT! rankWon:"+rankWonCar.rankWon);
		print ("BOT! rankWonElapsedTime:"+rankWonCar.rankWonElapsedTime );
		
		//popups
		String rankString = string.Empty;
		// Places above 3 get "th" added to the number, so 4 becomes "4th".
		switch (Game.rankCount) {
		case 1: 
			rankString = "1st";
			break;
		case 2: 
			rankString = "2nd";
			break;
		case 3: 
			rankString = "3rd";
			break;
		default:
			rankString = Game.rankCount+"th";
			break;
		}
		String msg = rankWonCar.player.nickname+ " finished "+rankString+" place!";
		g.inform( msg, 4f );
		
		sortThePlayerList();

	}

	public void addMyHonorPoints() {
		g.gameManager.addMyHonorPoints();
	}
			
	void flagWon() {
		
		// A second capture within 4 seconds of the last one is dropped. timeLastFlagWon starts at 0,
		// so a capture in the first 4 seconds of play is dropped too.
		float secsSinceLastFlagWon = Time.time - timeLastFlagWon;
		if (secsSinceLastFlagWon < 4f) {
			print ("!!!!!!!!!!!!!!   CHEATER   !!!!!!!!!!!!!!!!!!!");
			return;
		}
		timeLastFlagWon = Time.time;		
		
		// The 4-second timer above is set before this mode check, so a capture outside battle
		// still starts the window.
		if ( !string.Equals( g.mode, "battle" )) return;
		mgCar winningCar = g.player.drivingCar;
		winningCar.player.flagsWon ++;

		String msg = winningCar.player.nickname+ " captured the flag! +1 "+winningCar.player.teamName+" Team!";
		// Other clients get the message and the capturer's photonID. The local client updates its
		// own counters below.
		netPlayer.photonView.RPC("RPCflagWon", PhotonTargets.Others, g.player.photonID, msg );
		g.inform( msg, 5f );

		g.winningTeam = winningCar.player.teamName;
		g.flagCaptured( winningCar.player );
		if (g.winningTeam == "red") {
			g.teamRedFlags ++;
		}else if (g.winningTeam == "blue") {
			g.teamBlueFlags ++;
		}			

		g.updateTeamStats();
		g.gameManager.setMyCustomProp("flagsWon", ""+g.player.flagsWon);

#region add honor to team..			
		int numEnemies = g.getTeamEnemies().Count;
		// The bonus grows with the number of enemies plus one, times 0.6, rounded down, and is
		// halved again when there are no enemies. With a coefficient of 10 and 3 enemies it is
		// floor(10*4*0.6) = 24; with no enemies it is floor(6) = 6, and then floor(3) = 3.
		int xpBonus = Mathf.FloorToInt( Game.flagWinBonusCoef * (g.getTeamEnemies().Count + 1) * 0.6f);
		if (numEnemies == 0) xpBonus = Mathf.FloorToInt( xpBonus /2f );
		g.player.xpEarned += xpBonus;
		g.gameManager.informKillTexture( Mathf.FloorToInt( xpBonus *Game.xpCoef ), "Flag" );

		// Clears the damage counted since the last capture, which doDamage adds to.
		g.player.damageICausedSinceCapture = 0f;
#endregion
		

	}

	public void showFireAim( Vector3 _aimPos ) {
		// Aim markers are only sent when at least one other player is in the room.
		if (Game.isSinglePlayer || Game.dbNetOff || PhotonNetwork.room.playerCount <= 1) return;
		netPlayer.photonView.RPC("RPCshowFireAim", PhotonTargets.Others, g.player.photonID, _aimPos );
	}

	void updateTeamStats() {
		// Only the master pushes the team counters held in Game to the room properties.
		if (PhotonNetwork.isMasterClient) {
			//also update the room..
			PhotonNetwork.room.customProperties["blueKills"] = g.teamBlueKills;
			PhotonNetwork.room.customProperties["redKills"] = g.teamRedKills;

			PhotonNetwork.room.customProperties["blueFlags"] = g.teamBlueFlags;
			PhotonNetwork.room.customProperties["redFlags"] = g.teamRedFlags;
			PhotonNetwork.room.SetCustomProperties(PhotonNetwork.room.customProperties);
		}
	}
	

	public void valentineKill() {
		int xpBonus = 50;
		g.player.xpEarned += xpBonus;
		// The popup shows the bonus scaled by Game.xpCoef, but xpEarned gets the unscaled 50. For
		// example, with xpCoef 1.5 the popup shows 75.
		g.gameManager.informKillTexture( Mathf.FloorToInt( xpBonus *Game.xpCoef ), "Valentine" );
	}

	void bugKill() {
		int xpBonus = 100;
		g.player.xpEarned += xpBonus;
		g.gameManager.informKillTexture( Mathf.FloorToInt( xpBonus *Game.xpCoef ), "Kill" );
	}

	void botKill(mgCar carBot) {
		// The kill bonus is multiplied by this value, so it starts at 1. Multiplayer always keeps
		// 1, and single player reads the saved race count.
		int numberOfRacesDone = 1; //dont zero!
		if (Game.isSinglePlayer) {
			numberOfRacesDone = PlayerPrefs.GetInt(phpLogin.formLogin+"-numberOfRacesDone",1);
		}

		//kill bonus
		g.player.killsWon ++;
		// The bonus grows with each kill. For example, the third kill with 2 races done gives
		// 250*3*2 = 1500. In the boss phase every kill gives a flat 5000 times the race count.
		int killsBonus = 250 *g.player.killsWon *numberOfRacesDone;
		if (Game.chosenPhase == Game.kPhaseKillBoss) {
			killsBonus = 5000 *numberOfRacesDone;
		}
		g.player.xpEarned += killsBonus;
		g.gameManager.informKillTexture( Mathf.FloorToInt( killsBonus *Game.xpCoef ), "Kill" );

		// Phases from kill-all upward count kills toward totalBots, and the last one ends the
		// phase.
		if (Game.chosenPhase >= Game.kPhaseKillAll) {
			if (Game.sponsor == "beldatro") {
				g.inform("Distrus "+g.player.killsWon+"/"+g.gameManager.totalBots );
			}else {
				g.inform("Destroyed "+g.player.killsWon+"/"+g.gameManager.totalBots );
			}
			//>> kill the last bot gives win condition :)
			if (g.player.killsWon >= g.gameManager.totalBots) {									

				//increment for current map
				int phasesCompleted = PlayerPrefs.GetInt(phpLogin.formLogin+Game.curMapLevelNum+"-phasesCompleted",0);
				// The completed-phase count is capped at the chosen phase, the same way as in
				// rankWonBot.
				if (phasesCompleted < Game.chosenPhase) {
					phasesCompleted ++;
					PlayerPrefs.SetInt(phpLogin.formLogin+Game.curMapLevelNum+"-phasesCompleted" , phasesCompleted );
					print ("!!! INCREMENTING "+phpLogin.formLogin+"-phasesCompleted" + " >> "+phasesCompleted);
	
					if (Game.chosenPhase == Game.kPhaseKillBoss) {
						// Beating the boss moves the selection to the next map and wraps around.
						// For example, with 5 levels a previous map of 5 gives 6, which becomes 1.
						// That map then starts at the finish-first phase.
						int nextMap = PlayerPrefs.GetInt(phpLogin.formLogin+"-prevMapSelected",1) + 1;
						if (nextMap > Game.levelNames.Count) {
							nextMap = 1;
						}

						PlayerPrefs.SetInt(phpLogin.formLogin+"-prevMapSelected" , nextMap );
						PlayerPrefs.SetInt(phpLogin.formLogin+nextMap+"-prevPhaseSelected" , Game.kPhaseFinishFirst );
					}else {
						// Any other cleared phase sets the boss phase as the next one to play on
						// this map.
						PlayerPrefs.SetInt(phpLogin.formLogin+Game.curMapLevelNum+"-prevPhaseSelected" , Game.kPhaseKillBoss );
					}
				}

				//actually stop this guy!
				g.player.drivingCar.turnOffEngine(); 
				g.player.drivingCar.finishLine();//active after some sec
			}
		}
	}

	public void netSelfDestruct( string msg ) {
		// Does nothing until the local player is known. Only other clients are told, because
		// selfDestruct has already applied the damage locally.
		if (g.player != null) {
				netPlayer.photonView.RPC("RPCselfDestruct", PhotonTargets.Others, g.player.photonID, msg );
		}
	}

	//all will run this - but it should be simply an after thought, don't pass hit, not even death
	public void doDamage( Player enemy, float dmg ) {
		//bullet gives if dmg is dealt
		if (enemy.health <= 0f){
			return;
		}

		// The damage counters take the raw amount before armor is applied and before the self-hit
		// check, so hits on yourself count too; damage arrives negative, so they grow.
		enemy.damageICaused -= dmg;
		g.player.damageICausedSinceCapture -= dmg;
		// Armor scales the amount that is actually applied or sent. Because this happens after the
		// counters above, they keep the raw value.
		dmg *= enemy.drivingCar.armorCoef;

		if (g.player.photonID == enemy.photonID) {
			print ("hitting SELF .. ABORT!");
			return;
		}
		
		// The RPC path is used only in a live room with other players. Otherwise, even online,
		// damage is applied directly below.
		if (!Game.isSinglePlayer && !Game.dbNetOff && PhotonNetwork.room != null  && PhotonNetwork.room.playerCount > 1) { //offline marina
			netPlayer.photonView.RPC( "RPCdoDamage", PhotonTargets.All, new object[] {  //important : All so that this hits local player too!
				 g.player.photonID,
				 enemy.photonID, 
				 dmg,
				 enemy.health
			});
		}else {//single player
			enemy.addHealth( dmg );
			// A bot that reaches zero or below from this hit counts as a kill for the local
			// player.
			if (enemy.isBot && enemy.health <= 0f) {
				botKill( enemy.drivingCar ); // for raceBots only
			}
		}
	}
	
	public void explodePlayer() {
		// Only the local player's car runs this.
		if (!player.isPlayer) { //+ to explode your own car
			return;
		}

		if (Game.title == "SoccerCow") { //+1 for moo
			Game.soccerCowScoreCows ++;
			print ("Game.soccerCowScoreCows="+Game.soccerCowScoreCows);
			g.updateCowScore();
		}

		// Leaves the car only when Game, a car and permission to exit all exist.
		if ( g != null && player.drivingCar != null && player.canExitCar) {
			g.exitCar();
		}
		if (gun != null) { //player killed while not driving: like sitting in cow!
			gun.reset();
		}
	}
	
	public void GunShowFireAim(Vector3 _aimPos) {
		gun.showFire( _aimPos );
	}
	
	public void enterCar( mgCar _car ) {
		//important to hide user's ghosty body
		// has also Character Controller attached!
		GetComponent<CharacterController>().enabled = false;

		// Points the car's gun at this NetCar, so the gun's network calls go through this player.
		_car.tf.GetComponentInChildren<mgGun>().netCar = this;
		if ( !Game.isSinglePlayer && !Game.dbNetOff) {
			// The drivingCarID property and the RPC to the master both use the car's netID.
			// exitCar sets the property back to "0" to mean no car.
			g.gameManager.setMyCustomProp("drivingCarID", ""+_car.netID);
			netPlayer.photonView.RPC("RPCenterCar", PhotonTargets.MasterClient, _car.netID , netPlayer.photonView.viewID); //viewID is good for this only members
		}	
	}

	public void exitCar( mgCar _car ) {
		// Without a CharacterController the walking body cannot be turned back on, so the exit is
		// abandoned and the gun link and network state stay as they are.
		if (GetComponent<CharacterController>() == null) {
			print ("WARNING: exitCar() called on "+_car.name+" but no CharacterController attached! ABORT");
			return;
		}

		GetComponent<CharacterController>().enabled = true;

		// Unlinks the gun from this player, undoing enterCar.
		_car.tf.GetComponentInChildren<mgGun>().netCar = null;

		if ( !Game.isSinglePlayer && !Game.dbNetOff) {
			netPlayer.photonView.RPC("RPCexitCar", PhotonTargets.MasterClient, _car.netID , netPlayer.photonView.viewID); //viewID is good for this only members
			g.gameManager.setMyCustomProp("drivingCarID", "0");
		}	

	}	
	
}

public class Point {
	/// <summary>
	/// The constructor sets both fields, so the zero default only lasts until construction.
	/// </summary>
	public Vector3 position = Vector3.zero;
	public Quaternion rotation;

	public Point( Vector3 _pos, Quaternion _rot ){
		position = _pos;
		rotation = _rot;
	}
}

public class Paths : MonoBehaviour {
	private Game g;
	public ArrayList points = new ArrayList();
	public int pFinishLinePathNum;

	void Awake() {
		g = FindObjectOfType( typeof(Game) ) as Game;
		
		//we must add the all points, not just those that make race finish line!! begform others to walk..
		pFinishLinePathNum = points.Count;
	}
}
public class Player : MonoBehaviour {

	public GameObject startCarPrefab;
	public bool isPlayer = false;
	public bool canExitCar = false;
	/// <summary>
	/// isAdmin and reported are never read or written anywhere in this class.
	/// </summary>
	[HideInInspector] public bool isAdmin = false; //basic AHack..
	[HideInInspector] public bool reported = false; //this is for admin only, so doesn't go out even if it's mt..
	[HideInInspector] public Transform tf;
	
	[HideInInspector] public float health = 100f;
	/// <summary>
	/// Starts high, so a new player counts as long since killed. revive sets it back to 0 and
	/// FixedUpdate counts it up in seconds.
	/// </summary>
	[HideInInspector] public float secsSinceKilled = 100f; //for respawn - to update for others in sync
	[HideInInspector] public float fallDamageProtection = 100f;
	[HideInInspector] public mgCar drivingCar;
	[HideInInspector] public bool isInCar = false;
	[HideInInspector] public int netID;
	[HideInInspector] public bool isActive = true;
	[HideInInspector] public bool isBot = false;
	[HideInInspector] public bool isRaceBot = false;
	[HideInInspector] public String teamName = string.Empty;
	[HideInInspector] public String enemyTeamName = string.Empty;
	[HideInInspector] public bool isEnemy = false;
	[HideInInspector] public float timeOfLastActivity = 0f;
	[HideInInspector] public int xpEarned = 0;
	[HideInInspector] public int flagsWon = 0;
	[HideInInspector] public int killsWon = 0;
	[HideInInspector] public bool addedMyHonorPoints = false;
	[HideInInspector] public int cFreezeMode = 0;
	[HideInInspector] public int curXP = 0;
	[HideInInspector] public int curLevel = 0;
	[HideInInspector] public float damageICaused = 0f;
	[HideInInspector] public float damageICausedSinceCapture = 0f;
	[HideInInspector] public Nametag nametag;
	[HideInInspector] public Flag flagAttached;
	[HideInInspector] public bool killedHoldingFlag = false;

	//adding so the member could be searched from enemy arrays
	public int photonID;
	public int actorID;
	public int enemyID = 0;
	public int curXPLevel = 1;
	
	public string nickname = "Unnamed";
	
	[HideInInspector] public int rankWon;
	[HideInInspector] public double rankWonElapsedTime;
	
	private float prevSuicideTime = 0f;
	
	[HideInInspector] public bool countdownFreeroamActive = false;
	[HideInInspector] public Transform startposT;
	
	[HideInInspector] public bool enemyIsFinished = false;
		
	private float cCommitingSuicide = 0f;
	
	private Game g;

	void Awake(){					
		g = FindObjectOfType<Game>();
		nametag = GetComponent<Nametag>();
		tf = transform;
	}
	
	public void init ( bool _isPlayer, int _photonID, int _actorID ) {
		isPlayer = _isPlayer;
		photonID = _photonID;
		actorID = _actorID;
		// Only a first guess. assignIsEnemy later decides by team.
		isEnemy = !isPlayer;
		
		if ( startCarPrefab != null ) {
			// The starting car is spawned at the player's own position and rotation, then
			// initialised and linked back to this player.
			GameObject carObj = GameObject.Instantiate( startCarPrefab, tf.position, tf.rotation ) as GameObject;
			drivingCar = carObj.GetComponent<mgCar>();
			drivingCar.init();
			drivingCar.insertPlayer( this );
		}
		
		if ( isPlayer ) { //for me only
			// Registers the local player with Game, which many NetCar methods read as g.player.
			g.player = this;
			print ("g.player="+g.player);
			
			if (Game.isSinglePlayer) {
				nickname = "You";
				// A nickname saved in preferences replaces "You" in single player.
				if (PlayerPrefs.GetString("nickname",string.Empty).Length > 0) {
					nickname = PlayerPrefs.GetString("nickname");
				}
			}
		}
	}

	public void die() {
		// Cancels any reset countdown. The kill then goes through updateHealth, so the car's
		// health display is updated too.
		cCommitingSuicide = 0f;
		if (health > 0f) {
			updateHealth( 0f );
		}
	}	
	
	public void revive() {
		health = 100f;
		killedHoldingFlag = false;
		secsSinceKilled = 0f;
	}
	
	public void addHealth( float amount ) {
		// Every health change goes through here so the car's copy stays in step. A negative amount
		// does damage.
		health += amount;
		if (drivingCar)
			drivingCar.updateHealth( health );
	}
	
	public void updateHealth( float newHealth ) {
		if (newHealth != health) {
			// Turns a target value into a change. For example, health 40 and a target of 0 gives
			// addHealth(-40).
			addHealth( newHealth -health );
		}
	}
	
	public void assignTeam( String newTeamName ) {
		teamName = newTeamName;
		// Any team other than "blue" gets "blue" as its enemy, so "red" maps to "blue".
		if (teamName=="blue") {
			enemyTeamName = "red";
		}else {
			enemyTeamName = "blue";
		}			

		if (isPlayer && Game.sponsor == "kizi.com") {
			StartCoroutine( showYouJoined() );
		}

		if (drivingCar)
			drivingCar.assignTeam( newTeamName );

		if (nametag)
			nametag.assignTeam( teamName );
	}

	private IEnumerator showYouJoined() {
		// Shows the camera child named after the team for 5 seconds and then hides it.
		GameObject youJoinedObj = g.cam.tf.FindChild("YouJoined_"+teamName).gameObject;
		youJoinedObj.GetComponent<Renderer>().enabled = true;
		yield return new WaitForSeconds(5f);
		youJoinedObj.GetComponent<Renderer>().enabled = false;
	}

	public void assignLevel( int xp ) {
		curXP = xp;
		curLevel = Game.calcLevel( xp );
	}
	
	
	public void assignIsEnemy() {
		// Needs g.player set, so it only works after the local player's init has run.
		isEnemy = (teamName != g.player.teamName);
	}
	
	public void selfDestruct( string msg ) {
		if (health > 0f) {
			// Takes 100 health. Only the local player with a car in multiplayer tells other
			// clients.
			addHealth( -100f );
			print ("selfDestruct > Game.isSinglePlayer =" + Game.isSinglePlayer);
			if (drivingCar && isPlayer && !Game.isSinglePlayer) {
				drivingCar.netcar.netSelfDestruct( msg );
			}
		}
	}

	void Update() {
		if ( drivingCar != null && isPlayer) {//to maintain dynamic positions
			// The local player's transform follows its car, so it stays where the car is while
			// driving.
			tf.position = drivingCar.tf.position;
			tf.rotation = drivingCar.tf.rotation;
		}

		if (isPlayer) { //only for the player
			// The reset countdown lasts 3 seconds. The cooldown is 10 seconds, 1 in the editor,
			// and 2 when the network is off; the message counts down from that cooldown.
			if ( cCommitingSuicide == 0 && g.mode != "countdown") { //prevent suicide in countdown mode
				bool resetKeyHeld = false;
				if (Input.GetKey(KeyCode.X) || Input.GetKey(KeyCode.R) ) {
					resetKeyHeld = true;
				}
				
				if ( resetKeyHeld ) {
					// prevSuicideTime starts at 0, so the first reset also needs Time.time above
					// the cooldown. For example, pressing 6.5 seconds after a reset with a 10
					// second cooldown shows ceil(3.5) = 4 seconds.
					float delta = Time.time - prevSuicideTime;
					float cMin = 10f;
					if (Application.isEditor) {
						cMin = 1f;
					}
					if (Game.dbNetOff) {
						cMin = 2f;
					}
					
					if ( delta > cMin ) {
						cCommitingSuicide = 3f;
						g.inform( "..RESETING.." );
						prevSuicideTime = Time.time;
					}else {
						g.inform( "[You cannot Reset for "+Mathf.CeilToInt( cMin-delta )+" seconds]");
					}
				}
				
			}
			if (cCommitingSuicide > 0f) {
				
				cCommitingSuicide -= Time.deltaTime;
				// The drain stops at 2 health, so the countdown alone never kills. The kill comes
				// from selfDestruct when the counter goes below zero.
				if (health > 2f) {
					addHealth( - 1f );
				}
				if ( cCommitingSuicide < 0f )	{
					if (Application.isEditor) print ("car selfDestruct:Suicide");
					selfDestruct( string.Empty );
					cCommitingSuicide = 0f;
				}
			}
		}
	}

	private void FixedUpdate() {
		secsSinceKilled += Time.deltaTime;		
		// FixedUpdate also counts down and drains the same reset counter, alongside Update, for
		// the local player only.
		if (isPlayer && cCommitingSuicide > 0f) { //no sense in others..
			cCommitingSuicide -= Time.deltaTime;
			if (health > 2f) {
				addHealth( - 1f );
			}
			if ( cCommitingSuicide < 0f )	{
				selfDestruct(string.Empty);
				cCommitingSuicide = 0f;
			}
		}		
	}
}
