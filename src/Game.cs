/*
 * Holds the scene-wide settings, static game state and helpers that other scripts read through one
 * Game component. Awake wires up the manager components on the same GameObject, sets physics
 * gravity and play modes, turns the first car tagged Player into the local player, starts music
 * and fills per-title constants. Update counts frames and, in SoccerCow, returns to Splash on
 * Escape, while updateCowScore ends a match at three goals. Remote players enter otherPlayers
 * through addOtherPlayer and are looked up by ID after the local player. Static helpers turn XP
 * into levels and upgrade levels into costs.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;
using UnityEngine.UI;

public class Game : MonoBehaviour {

	/// <summary>
	/// Static, so it keeps its value across scene loads; Awake sets it true once a Player-tagged
	/// car is found, and while it is true assignMultiplayerMode is not copied into multiplayerMode.
	/// </summary>
	public static bool isSinglePlayer;
	
	
	/* change these parameters BEFORE your build in the editor */
	public string assignMultiplayerMode = string.Empty; // "" or "openMap" or "levelSelect" or "race" or "flag" or "battle" or "ctf" or "horde" or "arena"
	/// <summary>
	/// Copied into the static arenaMode by every Awake, even when empty.
	/// </summary>
	public string assignArenaMode = string.Empty; // "" or "tdm" or "freefor" or "horde" or "lms"
	public bool enemiesEnabled = true;
	public string groundType = "Mud"; // "Mud" or "Dirt" or "Desert" or "Asphalt"
	
	public static bool carPickupEnabled;
	/* --- */
	
	
	public GameObject canvasUI;
	
	
	/* set script references */
	[HideInInspector]
	public GameManager gameManager;
	[HideInInspector]
	public CarManager carManager;
	[HideInInspector]
	public DebriManager debriManager;
	[HideInInspector]
	public mgChat chat;
	[HideInInspector]
	public MainMenu mainMenu;
	[HideInInspector]
	public phpLogin _phpLogin;
	
	/* player preferences */
	public static int curMapLevelNum;
	public bool isSlowerOffroad;
	public bool carsCanGrabFlag;
	public bool jetsCanGrabFlag;
	public int assignMaxPlayers;
	public float assignMaxDistToTrack;
	
	/* map properties */
	public float assignGravity;
	/// <summary>
	/// Set by Awake when any mgPlanet exists, and then wins over assignGravity.
	/// </summary>
	private bool assignZeroGravity;
	public static float waterY;
	
	/* api player properties */
	public static int curRank;
	public static int numAvailableMaps;
	public static bool dbNetOff;
	
	/* editor preview */
	public static bool showMenu;
	
	/* setup map objects */
	public static float snowAmount;
	/// <summary>
	/// Static frame counter, raised once per Update.
	/// </summary>
	public static int cframe;
	public Texture2D targetAim;
	
	//PLAYER STATS
	
	//(below:  WILL be provided by the web API)
	public static int[] reqLevelCars;//the chosen car is determined by the players level - provided by the API
	public static int[] reqRankCars;
	public static int[,] baseCarUpgrades; // array for each car!
	public static int[] reqPriceCars;
	public static int chosenCarNum; // you can override this number by setting Game.chosenCarNum BEFORE Application.LoadLevel //for now it will be set by the title menu and stored in PlayerPrefs
	
	public static int curPlayerLevel; //provided by the API    example of how an index is used:   reqCarLevel[carNum] >= playerLevel
	public static float playerOptimizeDist;
	public static int[] carLevelOrder; //this is in response to the order provided by the API
	public static int speedometerVers;
	
	public static bool curChoiceLocked;// when true, changing your "car choice" will negate parameters       
	public static bool hasPressedJump; //need this to make the tutorial work
	//END PLAYER STATS
	
	[HideInInspector]
	public bool isPlayLevel;
	public bool dbResetUnlockLevel = false;
	public bool dbFinish = false;
    public bool inAuthoring = false;
	public bool generateMarkers = false;
	[HideInInspector]
	public int totalLaps;
	[HideInInspector]
	public int trackNum;
	[HideInInspector]
	public int unlockLevel;
	[HideInInspector]
	public Player player;
	[HideInInspector]
	List<Player> otherPlayers;
	public FinishBox finishBox;
	[HideInInspector]
	public GameObject water;
	[HideInInspector]
	public bool paused;
	[HideInInspector]
	public int muteLevel;
	/* game management screens */
	public GameObject screen_title;
	[HideInInspector]
	GameObject screen_bg;
	[HideInInspector]
	GameObject screen_Continue;
	GameObject screen_finish;
	GameObject screen_finish_completed;
	public GameObject screen_inst;
	
	/* game interface management */
	[HideInInspector]
	public GameObject speedometer;
	[HideInInspector]
	public TextMesh infoTxt;
	[HideInInspector]
	public TextMesh clockTxt;
	[HideInInspector]
	public TextMesh txt_staticInfo;
	[HideInInspector]
	public TextMesh txt_rank; 
	[HideInInspector]
	public static int rankCount;
	[HideInInspector]
	public string mode = "init";
	[HideInInspector]
	public double lapTime;
	[HideInInspector]
	public double startTime;
	[HideInInspector]
	public double startTimeRaceCountdown;
	[HideInInspector]
	public double elapsedTime;
	[HideInInspector]
	public double curTimeLeft;
	[HideInInspector]
	public double beganTimeLeft;
	
	public static Paths paths;
	[HideInInspector]
	public CarCam cam;
	public GameObject photon;
	public GameObject trkMarker;
	public GameObject trkObstacle;
	public GameObject banner;
	[HideInInspector]
	public string winningTeam;
	public float musicVol = 1;
	public float sfxVol = 1;
	private AudioSource src_music;
	private AudioSource src_ambient;
	public AudioClip snd_music;
	public AudioClip snd_ambient;
	public bool loopMusic = true;
	[HideInInspector]
	public string resultsMsg = string.Empty;
	[HideInInspector]
	public bool gameActive;
	[HideInInspector]
	public int teamRedKills;
	[HideInInspector]
	public int teamRedFlags;
	[HideInInspector]
	public int teamBlueKills;
	[HideInInspector]
	public int teamBlueFlags;
	
	[HideInInspector]
	public Flag flagRed;
	[HideInInspector]
	public Flag flagBlue;
	
	[HideInInspector]
	public GameObject baseRed;
	[HideInInspector]
	public GameObject baseBlue;
	[HideInInspector]
	public Vector3 baseTrigBluePos;
	[HideInInspector]
	public Vector3 baseTrigRedPos;
	[HideInInspector]
	public int countdownToNextRound;

	[HideInInspector]
	public GameObject turboMeter;
	
	/// <summary>
	/// Both titles handled in Awake lower this to 1.
	/// </summary>
	[HideInInspector]
	public float respawnDelay = 2;
	
	[HideInInspector]
	public Camera weaponCam;
	[HideInInspector]
	public Transform infantryCam;
	[HideInInspector]
	public Transform ragCam;
	
	/// <summary>
	/// Awake lowers this to 5 when either mode is race.
	/// </summary>
	public float spawnProtectionSecs = 10;
	
	public static ArrayList levelNames;
	public static bool optionsMenuVisible;
	public static int kSpeed;
	/// <summary>
	/// Static scores that updateCowScore checks for exactly 3.
	/// </summary>
	public static int soccerCowScorePlayer;
	public static int soccerCowScoreCows;
	
	
	/// <summary>
	/// Finds the score text by object name on each call, so an object named Text_You_Cows with a
	/// Text component must exist. The cows' score is checked first, so if both sides reach 3 only
	/// the lose image appears. A score that jumps past 3 triggers neither branch.
	/// </summary>
	public void updateCowScore()
	{
		GameObject.Find("Text_You_Cows").GetComponent<Text>().text = "You:    " + soccerCowScorePlayer + "\nCows:  " + soccerCowScoreCows;

		if(soccerCowScoreCows == 3)
		{
			image_LOSE.SetActive(true);
			// Invoke calls restartGame by name after 4 seconds, so renaming that method breaks the
			// restart.
			Invoke("restartGame",4f);
		}
		else if(soccerCowScorePlayer == 3)
		{
			image_WIN.SetActive(true);
			Invoke("restartGame",4f);
		}
	}

	public void restartGame()
	{
		// Loads the scene named Splash, which must be in the build's scene list.
		Application.LoadLevel("Splash");
	}

	
	/* END VARIABLES */
 
	public bool resetCarOnRoadOnly = true;

	/// <summary>
	/// The manager references are looked up on this same GameObject; any that are missing stay
	/// null.
	/// </summary>
	void Awake(){
		if(canvasUI != null)
		{
			canvasUI.SetActive (true);
		}

		/* connect to management scripts */
		gameManager = GetComponent<GameManager>();
		carManager = GetComponent<CarManager>();
		debriManager = GetComponent<DebriManager>();
		chat = GetComponent<mgChat>();
		mainMenu = GetComponent<MainMenu>();
		_phpLogin = GetComponent<phpLogin>();
		/* end connect to management scripts */
		
		otherPlayers = new List<Player>();
		levelNames = new ArrayList();
		
		if(FindObjectOfType<mgPlanet>()){assignZeroGravity = true;}
		if(assignZeroGravity){
			Physics.gravity = Vector3.zero;
		}else if(assignGravity != 0){
			Physics.gravity = Vector3.up * assignGravity;
		}
		
		// isSinglePlayer is read here before the player loop below can set it, so this uses the
		// value held from earlier in the session.
		if(assignMultiplayerMode != string.Empty && !isSinglePlayer){multiplayerMode = assignMultiplayerMode;}
		
		if(multiplayerMode == "race" || singleplayerMode == "race"){
		spawnProtectionSecs = 5;
		}
		
		arenaMode = assignArenaMode;
		
		/* set player stats */
		mgCar[] cars = FindObjectsOfType<mgCar>();
		foreach(mgCar car in cars){
			if(car.tag == "Player"){
				isPlayLevel = true;
				car.dbCar = false;
				dbNetOff = false;
				isSinglePlayer = true;
				player = car.gameObject.AddComponent<Player>();
				player.init(true,0,0);
				player.drivingCar = car;
				car.init();
				car.insertPlayer(player);
				car.initPos();
				
				// In SoccerCow the local player always joins the blue team.
				if(title == "SoccerCow"){
					player.assignTeam("blue");
				}
				
				break;
			}
		}
		/* end set player stats */
		
		/* create audio sources */
		print("isPlayLevel="+isPlayLevel);
		
		// Music plays only when a clip is assigned; its volume comes from the Inspector's
		// musicVol, not from the value setMusicVol saved.
		if(snd_music){
			src_music = gameObject.AddComponent<AudioSource>();
			src_music.GetComponent<AudioSource>().clip = snd_music;
			src_music.GetComponent<AudioSource>().volume = musicVol;
			src_music.loop = loopMusic;
			src_music.GetComponent<AudioSource>().Play();
		}
		/* end create audio sources */
		
		switch (title) {
		case "SoccerCow":
			if(Application.isEditor && GameObject.Find("FinishDEBUG")!=null){dbFinish = true;} 
			respawnDelay = 1;
			
			/* CONSTANTS:  define these here temporarily, or better yet:  get these values from the database when we implement progression */
			offsetLevelNum = 2;
			// Two entries, one per car in carLevelOrder.
			reqLevelCars = new int[2];
			reqRankCars = new int[2];
			reqPriceCars= new int[2];
			carLevelOrder = new int[2]{1,2};
			/* end CONSTANTS */
			
			/* ThresholdComputations:  define level-specific game constraints */
			calcLevelDivider = 10.0f;
			xpCoef =  0.1f;
			maxPlayers = 20;
			/* --- */
			
			
			levelNames = new ArrayList();
			levelNames.Add("SoccerCow");
			// Map numbers count from the scene index minus the offset, so the scene at index 3
			// gives map 1.
			curMapLevelNum = Application.loadedLevel - offsetLevelNum;
			break;
			
		case "MotorWars3":
			if(Application.isEditor && GameObject.Find("FinishDEBUG")!=null){dbFinish = true;} 
			respawnDelay = 1;
			/* CONSTANTS:  define these here temporarily, or better yet:  get these values from the database when we implement progression */
			offsetLevelNum = 2;
			reqLevelCars = new int[2];
			reqRankCars = new int[2];
			reqPriceCars= new int[2];
			carLevelOrder = new int[2]{1,2};
			/* end CONSTANTS */
			
			/* ThresholdComputations:  define level-specific game constraints */
			calcLevelDivider = 10.0f;
			xpCoef =  0.1f;
			maxPlayers = 20;
			/* --- */
			
			levelNames = new ArrayList();
			if(gameVersion == "Test"){
				levelNames.Add("Test");
			}else{
				levelNames.Add("Wasteland");
			}
			curMapLevelNum = Application.loadedLevel - offsetLevelNum;
			print("Game.curMapLevelNum="+curMapLevelNum);
			break;
		}
	}

	public float topSpeedCoef = 1;
	public float superTurboCoef = 2;
	public float carHandlingCoef = 1;
	public float worldScaleCoef = 1;
	
	/// <summary>
	/// Picks the Awake branch and turns on the Escape-to-Splash handling in Update.
	/// </summary>
	public static string title = "SoccerCow";
	public static string gameVersion = "SoccerCow_1.0"; // "Test" or "Demo"
	public static string sponsor = "quadaria.com"; 
	
	public static string returnToLobbyState = string.Empty;
	public static string badWords = "(bitch|b i t c h|bich|iitch|b!tch|b1tch|b itch|  itch|  uck|s hole| ass |fag|fyu|niger|nigger|nigga|niga|fuck|fck|uuck|shit|dick|asshole|ass hole|f.u.c.k|f.uck|s.h.i.t|fuk|f u c k|fuc|fu ck|f uck|fuc k|u ck|cunt)";
	public static int netVersion = 1;
	
	/// <summary>
	/// Default used by calcLevel until Awake sets a per-title value.
	/// </summary>
	public static float calcLevelDivider = 50.0f;
	public static float xpCoef =  1.0f;
	public static float waitBetweenBattles = 10.0f;
	
	public static int bucksPerLevel = 5;
	
	public static int maxPlayers = 6;
	
	public static bool chatEnabled = true;
	public static string login = string.Empty;
	public static int totalRacers = 6; //This will have to be replaced by the number of players that actually signed in 
	public static float maxTerrainPixelError = 200;
	public static float minTerrainPixelError = 10;
	public static bool upgradesEnabled = true;
	public static int maxUpgradeLevelPerStat = 8;
	public static int costForUpgradeCoef = 10;
	public static string chosenMapName = string.Empty;
	public static int qualityLevel = 5;
	public static int chosenPhase = 1;
	public static string lang = string.Empty;
	public static int offsetLevelNum = 2;
	public static double totalTime = 480;
	public static double totalTimeRaceCountdown = 30;
	public static int mainMenuNum = 1;
	public static float maxDistToTrack = 250.0f;
	[HideInInspector]
	public float speedUpgradeInfluence = 6.0f;
	public static float flagWinBonusCoef = 200.0f;
	public static int xpEarnedForKillingFlagHolder = 250;
	public static float killPointsCoef = 50.0f;
	public static float rankPointsCoef = 500.0f;
	public static string multiplayerMode = string.Empty;// openMap	levelSelect race flag battle crashTest
	public static string arenaMode = string.Empty; 		
	public static string singleplayerMode = string.Empty;// openMap	levelSelect
	public static int totalTracks = 4;
	
	public static bool fullscreenBtnEnabled = true;
	public static int totalUpgrades = 7;
	public static int kGunDamage = 1;
	public static int kGunRecharge = 2;
	public static int kShield = 3;
	public static int kShieldRecharge = 4;
	public static int kTurbo = 5;
	public static int kTurboRecharge = 6;
	public float slowerOffroadCoef = 0.995f;
	public float jetHeightLimit = 850;
	public static int kPhaseFinishFirst = 1;
	public static int kPhaseKillAll = 2;
	public static int kPhaseKillBoss = 3;
	public static int kPhaseFreeRoam = 4;
	
	public GameObject image_LOSE;
	public GameObject image_WIN;

	/*
	 * MultiplayerMode related
	 */
	
	public void inform(string txt, float dur, Color clr){print("inform:"+txt);}
	/// <summary>
	/// These overloads only print the text; duration and colour are ignored.
	/// </summary>
	public void inform(string txt, float dur){print("inform:"+txt);}
	public void inform(string txt){print("inform:"+txt);}
	public void informDmg(int dmg, Vector3 pos){
			
	}
	public void updateTeamStats(){}
	
	public IEnumerator setMode(string newMode){
		return null;
	}

	public void showChildren(GameObject obj, bool visible){
	}

	public void StartBattle(){
		
	}
	
	
	public void resetBattle(){
		
	}
	public static string getClockTxt(float secs, bool showMillisecs){
		return string.Empty;
	}		
	
	/// <summary>
	/// Checks the local player first, then others in list order, so the first match wins if IDs
	/// repeat; returns null when none match.
	/// </summary>
	public Player getPlayerWithPhotonID(int _photonID){
		if(player != null && _photonID == player.photonID){return player;}
		
		for(int i=0; i<otherPlayers.Count; i++){
			if(otherPlayers[i].photonID ==_photonID){
				return otherPlayers[i];
			}
		}
		return null;
	}
	/// <summary>
	/// Reads player.actorID with no null check, so this needs the local player that Awake assigns.
	/// Returns null if no actor matches.
	/// </summary>
	public mgCar getCarByActorID(int _actorID){
		if(_actorID == player.actorID){return player.drivingCar;}
		for(int i=0; i<otherPlayers.Count; i++){
			if(otherPlayers[i].actorID ==_actorID){
				return otherPlayers[i].drivingCar;
			}
		}
		return null;
	}
	public void addOtherPlayer(Player addPlayer){
		otherPlayers.Add(addPlayer);
	}
	
	public void resetRound(){
	}
		
	public void StartRace(){
	}
	

	
	public void flagCaptured(Player winner){
	}
	
	//TEAM functions:  BEGIN
	
	
	
	
	public ArrayList getTeamEnemies(){
		return null;
	}
	
	public List<Player> getEnemies(){
		return otherPlayers;
	}
	
	public mgCar getTeamFlagger(string teamName){
		return null;
	}
	
	//TEAM functions:  END
	
	// CarManager functions
	public void exitCar(){
		print("exitCar");
		if(!player.drivingCar){
			print("NOT drivingCar, ABORT");
			return;
		}
		
		
		if(!player.canExitCar){
			print("NOT player.canExitCar, ABORT");
			return;
		}
		if(weaponCam){weaponCam.enabled = true;}
		player.drivingCar.ejectPlayer();
		player.drivingCar.netcar.exitCar(player.drivingCar); 
		
		// The player is placed 4 units to the car's left and 2 up; a car at the origin whose right
		// is +x puts the player at (-4, 2, 0).
		player.tf.position = player.drivingCar.tf.position - player.drivingCar.tf.right*4 + Vector3.up * 2;
		// Keeps only the yaw so the player stands upright whatever the car's tilt.
		player.tf.localEulerAngles = new Vector3(0,player.tf.localEulerAngles.y,0);
		
		showChildren(speedometer,false); 
		player.drivingCar = null;
		Screen.lockCursor = true;
	}
	


	public void enterCar(mgCar newDrivingCar){
		// Objects tagged DisableInCar become triggers so they no longer block the car; each one
		// needs a Collider.
		if(GameObject.FindGameObjectsWithTag("DisableInCar").Length > 0){
			foreach (GameObject g in GameObject.FindGameObjectsWithTag("DisableInCar")){
					g.GetComponent<Collider>().isTrigger = true;
			}	
		}
	
		if(weaponCam){weaponCam.enabled = false;}
		newDrivingCar.insertPlayer(player); 
		// Reads player.drivingCar after insertPlayer has run with the new car.
		player.drivingCar.netcar.enterCar(player.drivingCar);
		showChildren(speedometer,true);
		Screen.lockCursor = false;
		Cursor.visible = false;
	}
	
	
	
	void Update()
	{
		cframe++;

		if(title == "SoccerCow")
		{
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				Application.LoadLevel("Splash");
			}
		}
	}

	
	/// <summary>
	/// Saves the volume under musicVol in PlayerPrefs and applies it at once if music is playing.
	/// </summary>
	public void setMusicVol(float newVol){
		musicVol = newVol;
		PlayerPrefs.SetFloat("musicVol",musicVol);
		if(src_music){
			src_music.GetComponent<AudioSource>().volume = musicVol;
		}
	}

	/// <summary>
	/// Saves the volume under sfxVol in PlayerPrefs.
	/// </summary>
	public void setSfxVol(float newVol){
		sfxVol = newVol;
		PlayerPrefs.SetFloat("sfxVol",sfxVol);
		
		if(src_ambient){
			src_ambient.GetComponent<AudioSource>().volume = sfxVol;
		}
	}
    
	/// <summary>
	/// Each axis is drawn independently and uniformly from -sc to sc.
	/// </summary>
	public static Vector3 getRndVector(float sc){
		return new Vector3(UnityEngine.Random.Range(-sc,sc),UnityEngine.Random.Range(-sc,sc),UnityEngine.Random.Range(-sc,sc));
	}
	/// <summary>
	/// As above, but y spans sc times yCoef; sc 10 with yCoef 0.2 keeps y between -2 and 2.
	/// </summary>
	public static Vector3 getRndVector(float sc, float yCoef){
		return new Vector3(UnityEngine.Random.Range(-sc,sc),UnityEngine.Random.Range(-sc*yCoef,sc*yCoef),UnityEngine.Random.Range(-sc,sc));
	}
	
	/// <summary>
	/// Makes a new, unparented GameObject at the same world position and rotation; the caller owns
	/// it and must destroy it.
	/// </summary>
	public static Transform dupTrans(Transform origTF){
			Transform aTF = new GameObject("dupTrans").transform;
			aTF.position = origTF.position;  
			aTF.rotation = origTF.rotation;
		return aTF;
	}
	
	/// <summary>
	/// Level is the floor of the square root of XP divided by calcLevelDivider; with 10, XP 399
	/// gives 1.99 and level 1, while XP 400 gives level 2. Zero or negative XP is level 0.
	/// </summary>
	public static int calcLevel(int xp){
		if(xp <= 0){return 0;}
		return Mathf.FloorToInt(Mathf.Sqrt((float)xp)/calcLevelDivider);
	}
	
	/// <summary>
	/// Steps XP up by one until the level changes and returns that total XP, not the remaining gap.
	/// With divider 10, XP 150 is level 1 and the loop stops at 400. The loop runs once per point
	/// still needed.
	/// </summary>
	public static int calcXPNeededForNextLevel(int xp){
		int lvl = calcLevel(xp);
		int lvl2 = lvl;
		int xpInc = xp;
		
		while(lvl2 == lvl)
		{
			lvl2 = calcLevel(++xpInc);
		}
		
		return xpInc;
	}

	
	private static Dictionary<string, int> fq;
	
	/* start BASE CAR STATS */	
	
	public void setChosenCarNum(int curChosenNum){
		print("setChosenCarNum="+curChosenNum);
		chosenCarNum = curChosenNum;
		PlayerPrefs.SetInt("CarChoiceNum", chosenCarNum);
		phpLogin.updateXPstats();
	}
	
	public static int getBaseCarUpgrade(int carNum, int upgradeNum){
		return 0;
	}
	
	/// <summary>
	/// Cost doubles each level: with coefficient 10, level 0 costs 10, level 2 costs 70 and level 3
	/// costs 150.
	/// </summary>
	public static int costForUpgrade(int upgradeLevel){
		return costForUpgradeCoef * Mathf.FloorToInt(Mathf.Pow(2,(upgradeLevel+1)))-costForUpgradeCoef;
	}
	
}
