/*
 * Runs the pre-race menu: a lobby drawn each frame in OnGUI, a stat-upgrade panel when the Garage
 * scene is loaded, and coroutines that stream in the next scene, fetch leaderboard and news text
 * over HTTP, and pause after a failed connection check. Awake and Start set up the nickname, the
 * default room name and the Photon connection. OnGUI then reads Photon's room list, PlayerPrefs
 * and the static login state in phpLogin and Game on every pass. It turns clicks into static
 * choices (pRoomName, pIsHost, pLevelName, Game.chosenMapName), which stay set across scene loads.
 * ShowLeaders and ShowNews fill leaders and newsText, and OnGUI draws them on later passes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic; // Dictionary
using System.Text.RegularExpressions; // regex
using System.IO; // StreamReader
using System.Xml.Serialization;
using UnityEngine.UI;

/// <summary>
/// Instance fields hold textures, styles and layout values set in the inspector, plus per-frame UI
/// state. The public statics hold the room, level and host choices, so they survive when another
/// scene is loaded.
/// </summary>
public class MainMenu : MonoBehaviour {
	public bool showGarageTab = false;
	public bool showProfileTab = true;
	public bool showNewsTab = false;
	public Texture2D []btnMapIcons;
	public Text []roomTxts;
	public Color []_carColorChoices;
	public static Color carColorChoice;
	/// <summary>
	/// Static copy of the inspector array _carColorChoices, assigned in Awake so the palette can be
	/// read without a MainMenu reference.
	/// </summary>
	public static Color []carColorChoices = null;
	public float lobbyWidth = 800;
	public float lobbyHeight = 380;
	private string levelReqStr = "0";
	public GameObject newRoomBtn;
	public GameObject loadingCanvas;
	Game g;
	/// <summary>
	/// One scroll offset shared by the news, leaders, room-list and find scroll views, so switching
	/// between them keeps the previous offset.
	/// </summary>
	Vector2 scrollPos = Vector2.zero;
	public float scrollPosWidth = 528;
	// Multiplayer
	private string menuMode = "main";
	public static string pRoomName;
	public static string pLevelName;
	public static int pLevelReq;
	public static bool pIsHost;
	public static bool pIsAdmin;
	/// <summary>
	/// True for the two seconds waitForConnect runs. During that time OnGUI returns right after
	/// drawing the connecting label.
	/// </summary>
	bool attemptingToConnect;
	/// <summary>
	/// Set by loadLevel. While it is true, OnGUI draws only the LOBBY button and skips both the
	/// upgrade panel and the lobby.
	/// </summary>
	bool loadingLevel = false;
	bool mapLockEnabled = false;
	public GUISkin customSkin;
	public GUISkin customSkin_Locked;
	public GUIStyle activeStyle;
	public GUIStyle scrollViewStyle;
	public Texture2D curStatsBG;
	public Rect curStatsBGRect;
	string[] leaders = null;
	string leadersText = string.Empty;
	string newsText = string.Empty;
	string curTab = "Lobby";
	string findName = string.Empty;
	/// <summary>
	/// Both counters start at 999, so on the first pass the create-room row depends only on the
	/// room count and player level. The availability test cannot pass before a real count has been
	/// measured.
	/// </summary>
	int prevRoomCount = 999;
	int prevAvailableRoomCount = 999;
	/// <summary>
	/// Editable copy of the nickname shown in the lobby text box. It is filtered every pass and
	/// pushed to Photon and PlayerPrefs only when the GUI reports a change.
	/// </summary>
	string assignNickname = string.Empty;
	public UpgradePanel []upgradePanels;

	// .. Garage Area....
	public static int motorBucks = 0;
	public Texture bgImg;
	public Texture garageComingSoonImg;
	public Texture statsBG;
	public Texture2D statsBtnPlusOV;
	public Texture2D statsBtnMinusOV;
	public Texture2D statsBtnPlusNorm;
	public Texture2D statsBtnMinusNorm;
	public Texture[] statsDots;
	public Vector2 offsetAll;
	public Vector2 statsDotsPosStart;
	public Vector2 motorBucksLabelPos;
	public Vector2 statsDotsDim;
	public float statsDotsYspace;
	public Vector2 minusBtnPos;
	
	// Country Detection
	CountryDetection countryDetection;

	// ----------------------------------------
	// ---------------- Awake -----------------
	// ----------------------------------------
	void Awake() {
		// Awake runs before any OnGUI pass, so the static palette is in place before the menu is
		// drawn.
		carColorChoices = _carColorChoices;
		Screen.lockCursor = false;
		Cursor.visible = true;
		// On an 800-pixel-wide screen the lobby shrinks to 714x355 so it fits.
		if(Screen.width==800) {
			lobbyWidth = 714;
			lobbyHeight = 355;
		}
		// May find nothing. The leaders view then draws rows without flags.
		countryDetection = FindObjectOfType(typeof(CountryDetection)) as CountryDetection;

		// Everything below runs only when the menu wakes in the Splash scene. In other scenes the
		// static room and host choices made earlier are left as they are.
		if(Application.loadedLevelName!="Splash") {
			return;
		}		
		pIsHost = false;
		// Default room name such as "Room 4821". Integer Random.Range excludes its upper bound, so
		// the number runs from 1000 to 9998 and always has four digits.
		pRoomName = "Room "+UnityEngine.Random.Range(1000,9999);
		pLevelReq = 0;

		// The new-room button stays hidden until OnGUI decides the create-room row should show.
		if(newRoomBtn)
			newRoomBtn.SetActive(false);
		
		// Attempt to connect...
		PlayerPrefs.SetString("nickname",PlayerPrefs.GetString("nickname").Trim());
		
		// The stored nickname was trimmed just above, so a name made only of spaces counts as
		// empty. It is then replaced by "Noob " plus a number from 1 to 9998.
		if( PlayerPrefs.GetString("nickname").Length > 0 ) {
			PhotonNetwork.playerName = PlayerPrefs.GetString("nickname", "Noob "+UnityEngine.Random.Range(1,9999));
		} else {
			PhotonNetwork.playerName = "Noob "+UnityEngine.Random.Range(1,9999);
		}
		// Seeds the lobby text box with whatever name Photon now holds.
		assignNickname = PhotonNetwork.playerName;
	}
	// ----------------------------------------
	// ---------------- Start -----------------
	// ----------------------------------------
	void Start() {
		// Only multiplayer opens a Photon connection, and only when one is not already open. The
		// game version is passed so that clients with different versions are kept apart.
		if(!Game.isSinglePlayer) {
			if(!PhotonNetwork.connected) {
				PhotonNetwork.ConnectUsingSettings(Game.gameVersion);
				print("Connecting to: "+Game.gameVersion);
			}
		}
		// Entering the Garage refreshes XP-based stats before the upgrade panel draws.
		if(Application.loadedLevelName=="Garage") {
			phpLogin.updateXPstats();
		}
		if(Application.loadedLevelName != "Splash") {
			return;
		}
		// In Splash, the first entry of Game.levelNames becomes the default map. It is left
		// unchanged when the list is empty.
		if(Game.levelNames.Count > 0) {
			Game.chosenMapName = (string)Game.levelNames[0];
			print("MainMenu.Start() Game.chosenMapName="+Game.chosenMapName);
		}
	}

	// ----------------------------------------
	// ----------------- OnGUI ----------------
	// ----------------------------------------
	void OnGUI() {
		// OnGUI can run several times per frame. These early checks decide, in order, whether
		// anything is drawn: nothing on Splash before login, nothing for one sponsor in single
		// player, then the LOBBY or LOGOUT button, then either the upgrade panel or the network
		// and lobby views.
		if(Application.loadedLevelName == "Splash" && !phpLogin.logged) {
			return;
		}
		if(Game.sponsor=="beldatro" && Game.isSinglePlayer) {
			return;
		}

		if(loadingLevel || Application.loadedLevelName=="Garage") {
			// Leaving the Garage, or leaving while a load is in progress, destroys this menu
			// object before Splash is loaded. The return stops the rest of this pass from using
			// the destroyed object.
			if(Game.sponsor!="beldatro" && GUI.Button(new Rect(20,5,90,20),"LOBBY")) {
				Destroy(this.gameObject);
				Application.LoadLevel("Splash");
				return;
			}
		} else {
			// Exit / Logout
			if(PhotonNetwork.connected && Game.sponsor!="beldatro" && GUI.Button(new Rect(20,5,90,20),"LOGOUT")) {
				// Logout clears phpLogin's session flags and XP baseline. With a saved IP-based
				// sign-in, the stored credentials are also wiped. Because logged is now false,
				// OnGUI on Splash draws nothing until a new login sets it.
				phpLogin.isGuest = false;
				phpLogin.logged = false;
				phpLogin.lockForms = false;
				phpLogin.initXP=0;
				print("Logout:RESET initXP="+phpLogin.initXP);
				print("LOGOUT: phpLogin.loggedWithIP="+phpLogin.loggedWithIP);
				// Killed saved sign in
				if(phpLogin.loggedWithIP.Length>0) {
					phpLogin.loggedWithIP = string.Empty;
					phpLogin.formLogin = string.Empty;
					phpLogin.savedLogin = null;
					phpLogin.formPassword = string.Empty;
				}
				Game.login = string.Empty;
				return;
			}
		}

		// Players signed in through a saved IP login are labelled "Noob" instead of formLogin.
		if(Game.sponsor!="beldatro") {
			// Show Username
			if(phpLogin.loggedWithIP.Length>0)
				GUI.Label(new Rect(20,35,90,20),"Noob");
			else
				GUI.Label(new Rect(20,35,90,20),phpLogin.formLogin);
		}

		int btnW = 110;
		GUI.skin = customSkin;
		GUI.skin.textArea.alignment = TextAnchor.UpperLeft;
		GUI.skin.verticalScrollbar.fixedWidth = 15;
		GUI.skin.label.fixedHeight = 0;
		// activeStyle is rebuilt on every pass from the current skin's button, with grey textures
		// loaded from Resources. It marks the selected tab or map.
		activeStyle = new GUIStyle(GUI.skin.button);
		activeStyle.normal.background = Resources.Load("greyButton") as Texture2D;
		activeStyle.hover.background = Resources.Load("greyButtonDown") as Texture2D;

		// Upgrade Station
		if(Game.sponsor!="beldatro" && Game.upgradesEnabled && !loadingLevel && Application.loadedLevelName=="Garage") {

			// Upgrades can change only while the chosen car is not locked. The garage branch
			// returns below either way, so no lobby is drawn over it.
			if(!Game.curChoiceLocked) {
				GUIStyle bigBucksLabelStyle = GUI.skin.GetStyle("bigBucks");
				GUIStyle smallBucksLabelStyle = GUI.skin.GetStyle("smallBucks");

				// Configure MINUS button: NORMAL
				GUIStyle minusStyle = new GUIStyle();
				{
					minusStyle.normal.background = statsBtnMinusNorm;
					minusStyle.onActive.background = null;
					minusStyle.onFocused.background = null;
					minusStyle.hover.background = statsBtnMinusOV;
				}
				GUIStyle plusStyle = new GUIStyle();
				{
					plusStyle.normal.background = statsBtnPlusNorm;
					plusStyle.onActive.background = null;
					plusStyle.onFocused.background = null;
					plusStyle.hover.background = statsBtnPlusOV;
				}
				GUI.Label(new Rect(0,0,900,600),statsBG);
				// Expects an mgCar in the scene. Its carName titles the panel.
				string carName = (FindObjectOfType(typeof(mgCar)) as mgCar).carName;
				GUI.Label(new Rect(motorBucksLabelPos.x+20,motorBucksLabelPos.y-35,300,100), carName);
				GUI.Label(new Rect(motorBucksLabelPos.x,motorBucksLabelPos.y,300,100), "$"+phpLogin.curMotorBucks,bigBucksLabelStyle);
				int upgradeLevel = 0;
				// Stats are numbered from 1 to Game.totalUpgrades, one row each, with rows
				// statsDotsYspace apart.
				for(int i=1; i<=Game.totalUpgrades; i++) {
					// Key is login, car number and stat number joined by dots, e.g. "<login>.2.3"
					// for stat 3 of car 2. It stores only the amount bought on top of the car's
					// base value, and an unset key reads as 0.
					string keyName = phpLogin.formLogin+"."+Game.chosenCarNum+"."+i;
					int curBaseStatAmt = Game.getBaseCarUpgrade(Game.chosenCarNum,i);
					int playerModStatAmt = PlayerPrefs.GetInt(keyName);
					upgradeLevel = curBaseStatAmt + playerModStatAmt;
					
					// statsDots is indexed by the total level, so it needs an entry for every
					// level from 0 up to the highest base plus bought amount.
					Texture statDots = statsDots[upgradeLevel];
					Rect gui_rect = new Rect(statsDotsPosStart.x,statsDotsPosStart.y+(i-1)*statsDotsYspace,statsDotsDim.x,statsDotsDim.y);
					GUI.Label(gui_rect,statDots);

					gui_rect.y -= 10;
					gui_rect.x += statsDotsDim.x-10;
					// Buying moves the stat from upgradeLevel to upgradeLevel+1 at
					// costForUpgrade(upgradeLevel). Selling refunds
					// costForUpgrade(upgradeLevel-1), the price paid to reach the current level.
					// For example, at level 4 minus refunds cost(3) and drops the stat to 3, while
					// plus charges cost(4).
					int nextUpgradeCost = Game.costForUpgrade(upgradeLevel);
					int lastUpgradeCost = 0;
					if(upgradeLevel > 0) {
						lastUpgradeCost = Game.costForUpgrade(upgradeLevel-1);
					}
					string lblStr = "$"+nextUpgradeCost;
					// At or above the cap the price label reads "Maxed", and the plus button below
					// is not drawn.
					if(upgradeLevel>=Game.maxUpgradeLevelPerStat) {
						lblStr = "Maxed";
					}
					GUI.Label(gui_rect,lblStr,smallBucksLabelStyle);
					// Remove a upgrade
					Rect gui_minusRect = new Rect(gui_rect.x+minusBtnPos.x,gui_rect.y+minusBtnPos.y,statsBtnMinusOV.width,statsBtnMinusOV.height);
					// Only bought amounts can be sold, so the minus button can never take a stat
					// below its base value.
					if(playerModStatAmt>0) {
						if(GUI.Button(gui_minusRect,string.Empty,minusStyle)) {
							PlayerPrefs.SetInt(keyName,playerModStatAmt-1);
							phpLogin.curMotorBucks+=lastUpgradeCost;
						}
					}
					Rect gui_plusRect = new Rect(gui_minusRect.x+gui_minusRect.width,gui_minusRect.y,statsBtnPlusOV.width,statsBtnPlusOV.height);
					// Plus is drawn only when the current balance covers the next price and the
					// stat is under the cap, so the balance cannot go negative through this
					// button.
					if(phpLogin.curMotorBucks>=nextUpgradeCost && upgradeLevel<Game.maxUpgradeLevelPerStat) {
						if(GUI.Button( gui_plusRect,string.Empty,plusStyle)) {
							PlayerPrefs.SetInt(keyName,playerModStatAmt+1);
							phpLogin.curMotorBucks-=nextUpgradeCost;
						}
					}
				}
			}
			return;
		}
		// In multiplayer, the lobby is drawn only after Photon connects and only while the player
		// is outside any room.
		if(!Game.isSinglePlayer) {
			if(!PhotonNetwork.connected) {
				GUI.Label(new Rect(Screen.width/2-100,Screen.height/2,300,40),"... Connecting To Network ...");
			}
			// After a disconnected pass starts waitForConnect, this returns early for two seconds.
			// If still disconnected after that, the next pass starts another wait.
			if(attemptingToConnect) return;
			if (!PhotonNetwork.connected) {
				ShowConnectingGUI();
				return;   
			}
			// Being in a room hides the lobby completely.
			if (PhotonNetwork.room != null) return;
		}
		if(loadingLevel) {
			return;
		}
		if(Application.loadedLevelName != "Splash") {
			return;
		}
		// Lobby
		Rect lobbyRect = new Rect(Screen.width/2-lobbyWidth/2,Screen.height/2-lobbyHeight/2+50,lobbyWidth,lobbyHeight);
		float arrowBtnW = 12;
		int disableBtnsW = 128;
		if(bgImg != null && menuMode=="main") {
			GUILayout.BeginArea(new Rect(0,0,Screen.width,Screen.height));
				GUILayout.Label(new GUIContent(bgImg));
			GUILayout.EndArea();
		}
		GUILayout.BeginArea(lobbyRect);
		{
			// Main Tabs Lobby, Garage, & News
			GUILayout.Space(5);
			GUILayout.BeginHorizontal();
			{
				GUILayout.Label(string.Empty,GUILayout.Width(btnW));
	
				// Lobby
				GUIStyle d_btnStyle;
				// Each tab button uses activeStyle while its tab is current. A click sets both
				// curTab and menuMode.
				if(curTab=="Lobby") d_btnStyle = activeStyle; else
					d_btnStyle = GUI.skin.button;
				if(Game.sponsor!="beldatro" && GUILayout.Button("Lobby",d_btnStyle,GUILayout.Width(disableBtnsW))) {
					curTab = "Lobby";
					menuMode = "main";
				}

				// Garage
				if(showGarageTab) {
					if(curTab=="Garage") d_btnStyle = activeStyle; else
						d_btnStyle = GUI.skin.button;
					if(GUILayout.Button("Garage",d_btnStyle,GUILayout.Width(disableBtnsW))) {
						curTab = "Garage";
						menuMode = "garage";
						// The Garage and Profile tabs set chosenMapName and pLevelName to "Splash"
						// before loading their scene.
						Game.chosenMapName = "Splash";
						pLevelName = Game.chosenMapName;
						StartCoroutine(loadLevel("Garage"));

					}
				}
				// Profile
				if(showProfileTab) {
					if(curTab=="Profile") {
						d_btnStyle = activeStyle;
					} else {
						d_btnStyle = GUI.skin.button;
					}
					if(GUILayout.Button("Profile",d_btnStyle,GUILayout.Width(disableBtnsW))) {
						curTab = "Profile";
						menuMode = "Profile";
						Game.chosenMapName = "Splash";
						pLevelName = Game.chosenMapName;
						// A missing avatar setting is filled with a random configuration, so the
						// Profile scene always has one to read.
						if(PlayerPrefs.GetString(MTAvatar.prefName).Length==0) {
							print("SET RANDOM!");
							PlayerPrefs.SetString(MTAvatar.prefName,NetCar.getRndAvatarConfig());
						}
						StartCoroutine(loadLevel("Profile"));
					}
				}
				// Find Player Tab
				if(curTab=="Find") d_btnStyle = activeStyle; else
					d_btnStyle = GUI.skin.button;
				if(Game.sponsor!="beldatro" && GUILayout.Button("Find",d_btnStyle,GUILayout.Width(disableBtnsW))) {
					curTab = "Find";
					menuMode = "find";
				}

				// Leaders
				if(curTab=="Leaders") d_btnStyle = activeStyle; else
					d_btnStyle = GUI.skin.button;
				// Because of the menuMode test, clicking Leaders again while already on it does
				// not start a second download. News works the same way.
				if(Game.sponsor!="beldatro" && GUILayout.Button("Leaders",d_btnStyle,GUILayout.Width(disableBtnsW)) && menuMode!="leaders") {
					curTab = "Leaders";
					menuMode = "leaders";
					StartCoroutine(ShowLeaders());
				}

				// News
				if(showNewsTab) {
					if(curTab=="News") d_btnStyle = activeStyle; else
						d_btnStyle = GUI.skin.button;
					if(GUILayout.Button("News",d_btnStyle,GUILayout.Width(disableBtnsW)) && menuMode!="news") {
						curTab = "News";
						menuMode = "news";
						StartCoroutine(ShowNews());
					}
				}
			} GUILayout.EndHorizontal();
			GUILayout.Space(15);

			// In "main" mode this row holds the nickname editor and the player's level, rank and
			// XP.
			if(menuMode=="main") {
				GUI.Label(curStatsBGRect,curStatsBG);
				GUILayout.BeginHorizontal();{
					GUILayout.Label(string.Empty,GUILayout.Width(btnW));
					if(Game.sponsor!="beldatro") {
						// TextArea caps input at 20 characters. The replacements then strip ~,
						// comma, double quote, apostrophe and newline, and remove anything matched
						// by the Game.badWords pattern without regard to case.
						assignNickname = GUILayout.TextArea(assignNickname,20,GUILayout.Width(200));
						assignNickname = Regex.Replace( assignNickname, "~", string.Empty);
						assignNickname = Regex.Replace( assignNickname, ",", string.Empty);
						assignNickname = Regex.Replace( assignNickname, "\"", string.Empty);
						assignNickname = Regex.Replace( assignNickname, "'", string.Empty);
						assignNickname = Regex.Replace( assignNickname, "\n", string.Empty);
						assignNickname = Regex.Replace(assignNickname, Game.badWords, string.Empty, RegexOptions.IgnoreCase);
						assignNickname = assignNickname.TrimStart();
						// GUI.changed is true after any control in this pass changed, and names
						// shorter than two characters are not saved. For example, typing " ~ab"
						// becomes " ab", then "ab" after TrimStart, and is saved to Photon and
						// PlayerPrefs.
						if(GUI.changed && assignNickname.Length>1) {
							PhotonNetwork.playerName = assignNickname;
							PlayerPrefs.SetString("nickname", PhotonNetwork.playerName);
						}
						// XP and the XP still needed are multiplied by Game.xpCoef and floored for
						// display.
						GUILayout.Label("Level: "+phpLogin.curLevel+"   Rank: "+phpLogin.curRank+"  XP: "+Mathf.FloorToInt(phpLogin.xp*Game.xpCoef)+"   Need: "+Mathf.FloorToInt((phpLogin.xpNeeded-phpLogin.xp)*Game.xpCoef),GUILayout.Width(500));
					}
				}GUILayout.EndHorizontal();
			} else if(menuMode=="find") {
				GUILayout.BeginHorizontal();
					GUILayout.Label("Find Player:",GUILayout.Width(btnW));
					// The search box takes up to 16 characters and drops the same separator
					// characters as the nickname, with no bad-word pass.
					findName = GUILayout.TextArea(findName,16,GUILayout.Width(200));
					findName = Regex.Replace( findName, "~", string.Empty);
					findName = Regex.Replace( findName, ",", string.Empty);
					findName = Regex.Replace( findName, "'", string.Empty);
					findName = Regex.Replace( findName, "\"", string.Empty);
					findName = Regex.Replace( findName, "\n", string.Empty);
				GUILayout.EndHorizontal();
			}
			GUILayout.Space(5);
			// Extra spacing for one sponsor's lobby layout.
			if(curTab=="Lobby" && Game.sponsor=="tallezo.com") {
				GUILayout.Space(25);
			}

			// Garage Area....
			if(menuMode=="garage") {
				GUILayout.BeginHorizontal();
				return;
			}

			// News Area....
			else if(menuMode=="news") {
				// News text is shown as one left-aligned label inside the shared scroll view.
				GUI.skin.label.alignment = TextAnchor.UpperLeft;
				GUILayout.BeginHorizontal();{
					GUILayout.BeginHorizontal();{
						GUILayout.Space(120);
						GUILayout.BeginVertical();{
							scrollPos = GUILayout.BeginScrollView(scrollPos);{
							GUILayout.Label(newsText);
						}GUILayout.EndHorizontal();
						}GUILayout.EndVertical();
					}	GUILayout.EndScrollView();
				} // left open, closed after the map selection
			}

			// Leaders Area....
			if(menuMode=="leaders") {
				GUI.skin.label.alignment = TextAnchor.UpperLeft;
				int ppos = 120;
				GUILayout.BeginHorizontal();{
					GUILayout.BeginVertical();{
						GUILayout.BeginHorizontal();{
							GUILayout.Space(ppos);
							if(Game.sponsor!="beldatro") {
								GUILayout.Label("-- RANK --",GUILayout.Width(280));
								GUILayout.Label("-- XP --",GUILayout.Width(80));
								GUILayout.Label("-- LEVEL --", GUILayout.Width(100));
							}
						}GUILayout.EndHorizontal();

						scrollPos = GUILayout.BeginScrollView(scrollPos);{
							// Each leaders entry is read as comma-separated fields: field 0 is the
							// name, field 1 an integer XP score and field 2 a country code for the
							// flag. Entries without a comma give an empty row but still use up a
							// rank number.
							if(leaders!=null && leaders.Length>0) {
								int j = 0;
								foreach(string leads in leaders) {
									if(++j>199) { // No more than 199 player/rank scores allowed to show
										break;
									}
									GUILayout.BeginHorizontal();{
										if(leads.Split(","[0]).Length>1) {
											GUILayout.Space(ppos);
											string cc = leads.Split(","[0])[2];
											// An unknown country code falls back to the "XX" flag.
											if(countryDetection!=null) {
												Texture2D flagTex = countryDetection.LoadFlag(cc);
												if(flagTex==null) {
													flagTex = countryDetection.LoadFlag("XX");
												}
												GUILayout.Label(flagTex,GUILayout.Width(45),GUILayout.Height(33)); // flag graphic is 40x28
											}
											GUILayout.Label(j+".",GUI.skin.customStyles[0],GUILayout.Width(40));
											GUILayout.Label(leads.Split(","[0])[0],GUI.skin.customStyles[0],GUILayout.Width(220));
											// One sponsor shows the scaled score as a dollar
											// amount with no level column. Otherwise the scaled XP
											// is followed by a level computed from the raw,
											// unscaled XP.
											if(Game.sponsor=="beldatro") {
												GUILayout.Label("$"+Mathf.FloorToInt(Game.xpCoef*int.Parse(leads.Split(","[0])[1])),GUI.skin.customStyles[0],GUILayout.Width(110));
											} else {
												GUILayout.Label(""+Mathf.FloorToInt(Game.xpCoef*int.Parse(leads.Split(","[0])[1])),GUI.skin.customStyles[0],GUILayout.Width(110));
												GUILayout.Label(""+Game.calcLevel(int.Parse(leads.Split(","[0])[1])),GUI.skin.customStyles[0],GUILayout.Width(50));
											}
										}
									}GUILayout.EndHorizontal();
								}
							}
						}GUILayout.EndVertical();
					}GUILayout.EndScrollView();
				} // left open, closed after the map selection
			}

			// Map Selection & Create Room Btn
			if(menuMode=="main") {
				// Map row: one button per entry in Game.levelNames, drawn after the tab and
				// nickname rows.
				GUILayout.BeginHorizontal();
				GUILayout.BeginHorizontal();{
					GUILayout.Label(string.Empty,GUILayout.Width(btnW));
					if(Game.sponsor!="beldatro") {
						int leveli = 0;
						// leveli is incremented right after the icon is fetched, so btnMapIcons
						// needs one icon per entry in Game.levelNames, including "ComingSoon"
						// entries.
						foreach(string lvlname in Game.levelNames) {
							Texture2D mapBtnIc = btnMapIcons[leveli];
							leveli++;
							if(lvlname=="ComingSoon") {
								GUIStyle mapBtn = customSkin_Locked.button;
								GUILayout.Label(new GUIContent("[ Coming Soon ]",lvlname),mapBtn,GUILayout.Width(128),GUILayout.Height(64));
							}
							else if(mapLockEnabled && leveli-2 > phpLogin.curLevel) {
								GUIStyle mapBtn = customSkin_Locked.button;
								GUILayout.Label(new GUIContent("[ LOCKED ]\nRequires Level: "+(leveli-2),lvlname),mapBtn,GUILayout.Width(128),GUILayout.Height(64));
							} else {
								// Map selection button
								GUIStyle mapBtn;
								if(string.Equals(lvlname,Game.chosenMapName)) {
									mapBtn = activeStyle;
								} else {
									mapBtn = GUI.skin.button;
								}
								// Buttons are 512/numCols by 256/numCols, with at least 4 columns.
								// For example, 3 maps give 128x64 and 8 maps give 64x32.
								int numCols = Game.numAvailableMaps;
								if(numCols < 4) {
									numCols = 4;
								}
								// Maps past Game.numAvailableMaps are drawn as labels that cannot
								// be clicked.
								if(leveli>Game.numAvailableMaps) {
									GUILayout.Label(new GUIContent(mapBtnIc,lvlname),mapBtn,GUILayout.Width(512/numCols),GUILayout.Height(256/numCols));
								} else if(GUILayout.Button(new GUIContent(mapBtnIc,lvlname),mapBtn,GUILayout.Width(512/numCols),GUILayout.Height(256/numCols))) {
									Game.chosenMapName = lvlname;
								}
							}
						}
						// Each map's GUIContent carries its level name as the tooltip, so hovering
						// over a map shows that name at a fixed position.
						if(Game.sponsor=="tallezo.com") {
							GUI.Label(new Rect(0,120,180,30),GUI.tooltip);
						} else {
							GUI.Label(new Rect(0,90,180,30),GUI.tooltip);
						}
					}
				}GUILayout.EndHorizontal();
			} else if(menuMode=="find") {
				GUILayout.BeginHorizontal();
			}
			GUILayout.EndHorizontal();

			GUILayout.Space(10);
			// Counts every room Photon lists, before any filtering by map, countdown or version.
			int roomListCount = PhotonNetwork.GetRoomList().Length;

			int allRoomCount=0;
			int availableRoomCount=0;
			if(menuMode=="main") {
				GUILayout.BeginHorizontal(); // BEGIN TOP ROW
				// The create-room row shows when the list is empty, when the previous pass found
				// no joinable room, or from player level 5 up. The middle test reads the count
				// stored at the end of the previous pass.
				if(roomListCount==0 || prevAvailableRoomCount==0 || phpLogin.curLevel >= 5) {
					GUILayout.Label(String.Empty,GUILayout.Width(btnW));

						GUILayout.Space(25);
					// Quick Play makes this player host of a new randomly named room and loads the
					// Garage.
					if(Game.isSinglePlayer || Game.sponsor=="tallezo.com") {
						GUILayout.Space(140);
						GUIStyle btnStyle = customSkin.GetStyle("bigStyle");
						if(GUILayout.Button("Quick Play",btnStyle,GUILayout.Width(200))) {
							pIsHost = true;
							pRoomName = "Room "+UnityEngine.Random.Range(1000,9999);
							StartCoroutine(loadLevel("Garage"));
						}
					} else if(newRoomBtn!=null) {
						newRoomBtn.SetActive(true);
					} else {
						pRoomName = GUILayout.TextArea(pRoomName,16,GUILayout.Width(150));
						pRoomName = Regex.Replace( pRoomName, "~", string.Empty);
						pRoomName = Regex.Replace( pRoomName, ",", string.Empty);
						pRoomName = Regex.Replace( pRoomName, "\"", string.Empty);
						pRoomName = Regex.Replace( pRoomName, "'", string.Empty);
						pRoomName = Regex.Replace( pRoomName, "\n", string.Empty);
						if(GUILayout.Button("NEW",GUILayout.Width(170))) {
							// Force check for bad names again
							pRoomName = Regex.Replace(pRoomName, Game.badWords, string.Empty, RegexOptions.IgnoreCase);
							pRoomName = pRoomName.TrimStart();
							if(pRoomName.Length < 1) {
								pRoomName = "Room "+UnityEngine.Random.Range(1000,9999);
							}
							pIsHost = true;
							pLevelName = Game.chosenMapName;
							// One game title loads the chosen map directly. Others go through the
							// Garage first.
							if(Game.title=="MartianWars") {
								StartCoroutine(loadLevel(pLevelName));
							} else {
								StartCoroutine(loadLevel("Garage"));
							}
						}
					}
					GUILayout.EndHorizontal(); // END TOP ROW
					GUILayout.BeginHorizontal(); // START Players Room LISTING BELOW HEADER
				}

				//
				// -- START Players Room LISTING (with Scrollbar) ---------------
				//
				{
					GUILayout.Label(string.Empty,GUILayout.Width(btnW));
					scrollPos = GUILayout.BeginScrollView(scrollPos,GUILayout.Width(scrollPosWidth));{

						// Reset inactive text fields
						foreach(UnityEngine.UI.Text roomtxt in roomTxts) {
							if(roomtxt.text==string.Empty) {
								roomtxt.transform.parent.GetComponent<uiJoinBtn>().roomName = string.Empty;
								roomtxt.transform.parent.gameObject.SetActive(false);
							}
							roomtxt.text = string.Empty;
						}

						// Only rooms on the chosen map are listed. Rooms whose countdown is below
						// 11, or whose netVersion is newer than Game.netVersion, are skipped.
						foreach(RoomInfo room in PhotonNetwork.GetRoomList()) {
							if(Game.chosenMapName != (string)room.customProperties["levelName"]) {
								continue; // only rooms on the chosen map
							}
			
							int countDownNum = 0;
							if(room.customProperties["countdownToRace"]!=null) {
								countDownNum = (int)room.customProperties["countdownToRace"];
								if(countDownNum < 11) { // don't show rooms that are already in race
									continue; // skip room
								}
							}

							int roomReqLvl = 0;
							int roomNetVersion=0;
							if(room.customProperties["netVersion"]!=null) {
								roomNetVersion = (int)room.customProperties["netVersion"];
							} else {
								// A room without netVersion is treated as matching this client's
								// version.
								roomNetVersion = Game.netVersion; // used by max 2 players before this was built
							}
							if(roomNetVersion>Game.netVersion) {
								continue; // don't show rooms with incompatable vehicle performance
							}

							GUILayout.BeginHorizontal();{
								string btnStr = string.Empty;
								// Listing text, e.g. "\"Room 1234\"   [MapName]   3/6" for a room
								// with maxPlayers 8. One sponsor shows the name and count against
								// the full maxPlayers.
								string showStr = "\""+room.name+"\""+"   ["+room.customProperties["levelName"]+"]"+"   "+room.playerCount+"/"+(room.maxPlayers-2);
								if(Game.sponsor=="beldatro") {
									showStr = room.name+"  "+room.playerCount+"/"+(room.maxPlayers);
								}
								// A room with a countdown takes the next uGUI slot if one is left.
								// Otherwise it is drawn with IMGUI labels and a JOIN button.
								if(countDownNum>0) {
									if(Game.sponsor!="beldatro") {
										GUILayout.Label(showStr);
									}
									allRoomCount++;
									Text roomTxt = null;
									// With 5 texts, rooms 1 to 5 get a UI slot.
									if(roomTxts.Length>=allRoomCount) {
										roomTxt = roomTxts[allRoomCount-1];
									}
									if(roomTxt!=null) {
										roomTxt.transform.parent.gameObject.SetActive(true);
										roomTxt.transform.parent.GetComponent<uiJoinBtn>().roomName = room.name;
										roomTxt.text = showStr;
									}
									// A full room's slot text is emptied, which hides that slot on
									// the next pass.
									if(room.playerCount >= room.maxPlayers) {
										if(pIsAdmin || PhotonNetwork.countOfRooms<=10) { // Full rooms only displayed if admin or smaller server
											if(roomTxt!=null) {
												roomTxt.text = string.Empty;
											} else {
												GUILayout.Label("[FULL]",GUILayout.Width(100));
											}
										}
									}
									else if(roomReqLvl == -1 || roomReqLvl > phpLogin.curLevel) {
										// level requirement not met: entry stays as it is
									} else if(countDownNum<11) {
										if(roomTxt!=null) {
											roomTxt.text = string.Empty;
										} else {
											GUILayout.Label("[RACING]",GUILayout.Width(100));
										}
									} else { // Join in progress
										// Only rooms counted here, or in the join-new-race branch,
										// count as available for the create-room test.
										availableRoomCount++;
										if(roomTxt!=null) {
											roomTxt.text = roomTxt.text + "  Count: "+countDownNum;
										} else {
											GUILayout.Label("[ Count: "+countDownNum+" ]",GUILayout.Width(120));
											btnStr = "JOIN";
											if(GUILayout.Button(btnStr,GUILayout.Width(100))) {
												pIsHost = false;
												pRoomName = room.name;
												Game.chosenMapName = room.customProperties["levelName"] as string;
												StartCoroutine(loadLevel("Garage"));
											}
										}
									}
								}
								else if(room.playerCount >= room.maxPlayers-2) { // Full rooms only displayed if admin or smaller server
									if(pIsAdmin || PhotonNetwork.countOfRooms<=10) {
										GUILayout.Label(showStr);
										GUILayout.Label("[FULL]",GUILayout.Width(100));
										allRoomCount++;
									}
								}
								else if(roomReqLvl == -1 || roomReqLvl > phpLogin.curLevel) {
									GUILayout.Label(showStr);
									GUILayout.Label(btnStr,GUILayout.Width(100));
									allRoomCount++;
								} else { // join new race
									allRoomCount++;
									availableRoomCount++;
									// && binds tighter than ||, so this is single player, or one
									// sponsor at player level below 3 on the first available room.
									// In either case a large Quick Play button joins that room.
									if(Game.isSinglePlayer || phpLogin.curLevel < 3 && Game.sponsor=="tallezo.com" && availableRoomCount==1) {
										GUILayout.Space(165);
										GUIStyle btnStyle = customSkin.GetStyle("bigStyle");
										if(GUILayout.Button("Quick Play",btnStyle,GUILayout.Width(200))) {
											pIsHost = false;
											pRoomName = room.name;
											Game.chosenMapName = room.customProperties["levelName"] as string;
											StartCoroutine(loadLevel("Garage"));
										}
										GUILayout.EndHorizontal();
										GUILayout.BeginHorizontal();
									}
									GUILayout.Label(showStr);
									btnStr = "JOIN";
									if(GUILayout.Button(btnStr,GUILayout.Width(100))) {
										pIsHost = false;
										pRoomName = room.name;
										Game.chosenMapName = room.customProperties["levelName"] as string;
										if(Game.title=="MartianWars") {
											loadChosenMap();
										} else {
											StartCoroutine(loadLevel("Garage"));
										}
									}
								}
							}GUILayout.EndHorizontal();
						}
					}GUILayout.EndScrollView();
				}GUILayout.EndHorizontal(); // END Players Room LISTING BELOW HEADER

				// -- END Players Room LISTING (with Scrollbar) -----------------

				prevRoomCount = allRoomCount;
				// Saved for the next pass's create-room row test.
				prevAvailableRoomCount = availableRoomCount;
			}
			//-------------------- FIND ----------------------
			else if(menuMode=="find") {
				// Find mode lists players from every room, across all maps, using each room's
				// roomNicknames property.
				GUILayout.BeginHorizontal();{
					GUILayout.Label("Players:",GUILayout.Width(btnW));
					scrollPos = GUILayout.BeginScrollView(scrollPos);{
						foreach(RoomInfo room in PhotonNetwork.GetRoomList()) {
							int roomReqLvl = 0;
							int roomNetVersion=0;
							if(room.customProperties["netVersion"]!=null) {
								roomNetVersion = (int)room.customProperties["netVersion"];
							} else {
								roomNetVersion = Game.netVersion; // used by max 2 players before this was built
							}
							string btnStr = string.Empty;
							if(roomNetVersion>Game.netVersion) {
								continue; // don't show rooms with incompatable vehicle performance
							}
							// One title's level is left out of the search results. In the editor a
							// warning is printed instead.
							if(Game.title=="MotorToons" && room.customProperties["levelName"] as string=="Spookland") {
								if(Application.isEditor) {
									print("WARNING: A player is found in Spookland!");
								}
							}
							else {
								GUILayout.BeginVertical();{
									string[] playerNicknames;
									// Show Players
									string roomNicknames = room.customProperties["roomNicknames"] as string;
									if(roomNicknames!=null) {
										// Nicknames are comma-separated. Empty pieces are skipped.
										playerNicknames = roomNicknames.Split(",".ToCharArray());
										foreach(string playerNick in playerNicknames) {
											if(playerNick==string.Empty) continue;
											// With an empty search and more than 30 players
											// online, names longer than four characters that start
											// with "Noob" are hidden.
											if(findName.Length==0 && PhotonNetwork.countOfPlayers>30 && playerNick.Length>4 && playerNick.Substring(0,4)=="Noob") continue;
											if(findName.Length>playerNick.Length) continue;
											// Prefix match that ignores case: "ra" matches
											// "Racer7" and "RAD". An empty search matches every
											// name.
											if(findName.ToLower() != playerNick.ToLower().Substring(0,findName.Length)) continue;
											GUILayout.BeginHorizontal();{
											GUILayout.Label(playerNick,GUILayout.Width(140));
											GUILayout.Label("["+room.customProperties["levelName"]+"]"+"   \""+room.name+"\"");
											if(room.playerCount >= room.maxPlayers) {
												GUILayout.Label("[FULL]",GUILayout.Width(100));
											}
											else if(roomReqLvl == -1 || roomReqLvl > phpLogin.curLevel) {
												GUILayout.Label(btnStr,GUILayout.Width(100));
											}
											else {
												string btnLbl = "JOIN";
												if(GUILayout.Button(btnLbl,GUILayout.Width(100))) {
													pIsHost = false;
													pRoomName = room.name;
													Game.chosenMapName = room.customProperties["levelName"] as string;
													if(Game.title=="MartianWars") {
														loadChosenMap();
													} else {
														StartCoroutine(loadLevel("Garage"));
													}
												}
											}
											}GUILayout.EndHorizontal();
										}
									}
								}GUILayout.EndVertical();
							}
						}
					}GUILayout.EndScrollView();
				}GUILayout.EndHorizontal();
			}

			// Closes the lobby area. In multiplayer the online player and room totals are drawn in
			// the bottom-right corner.
			GUILayout.EndArea();

			if(!Game.isSinglePlayer) {
				GUI.Label(new Rect(Screen.width-100,Screen.height-50,100,60), "" + PhotonNetwork.countOfPlayers + " Players\n" + PhotonNetwork.countOfRooms + " Rooms");
			}
		}
	}
	// -------------------------------------------
	// ---------------- getRaceRoom --------------
	// -------------------------------------------
	void getRaceRoom() {
		// Picks a race without drawing anything. It hosts when no rooms exist. Otherwise it joins
		// the first room on Game.chosenMapName that is not full and has a non-zero
		// countdownToRace, and hosts when no room qualifies.
		RoomInfo findRoomToJoin = null;
		if(PhotonNetwork.GetRoomList().Length==0) {
			print("..no races available..");
			pIsHost = true;
		} else {
			foreach(RoomInfo room in PhotonNetwork.GetRoomList()) {
				if(!object.Equals(Game.chosenMapName,room.customProperties["levelName"])) {
					continue;
				}
				int rmReqLvl = 0;
				if(room.playerCount>=room.maxPlayers) {
					continue;
				}
				if(rmReqLvl == -1 || rmReqLvl > phpLogin.curLevel) {
					continue;
				}
				if((int)room.customProperties["countdownToRace"]!=0) {
					findRoomToJoin = room;
					Game.chosenMapName = findRoomToJoin.customProperties["levelName"] as string;
					break;
				}
			}

			if(findRoomToJoin == null) {
				pIsHost = true;
			} else {
				pIsHost = false;
				pRoomName = findRoomToJoin.name;
			}
		}
	}
	// -------------------------------------------
	// ------ ShowConnectingGUI & waitForConnect -----------
	// -------------------------------------------
	private void ShowConnectingGUI() {
		// A centred 400x300 box. It starts waitForConnect, which makes OnGUI skip passes for two
		// seconds.
		GUILayout.BeginArea(new Rect((Screen.width - 400) / 2, (Screen.height - 300) / 2, 400, 300));
		GUILayout.Label("Connecting to server...");      
		StartCoroutine(waitForConnect());
		GUILayout.EndArea();
	}

	/// <summary>
	/// Loads Game.chosenMapName directly, without going through the Garage.
	/// </summary>
	public void loadChosenMap() {
		print ("loadChosenMap():"+Game.chosenMapName);
		StartCoroutine(loadLevel(Game.chosenMapName));
	}
	// -------------------------------------------
	// ------------ loadLevel --------------------
	// -------------------------------------------
	IEnumerator loadLevel(string levelName)
	{
		// pLevelName records the target, and appLoadLevel reads it when the load finally happens.
		// loadingLevel switches OnGUI to its loading state.
		pLevelName = levelName;
		loadingLevel = true;
		GameObject loadingImg = GameObject.Find("LoadingImg");
		if(loadingImg!=null) {
			loadingImg.GetComponent<Renderer>().enabled = true;
		}
		else if(loadingCanvas!=null) {
			loadingCanvas.SetActive(true);
		}
		if(GameObject.Find("screen_inst")) GameObject.Find("screen_inst").GetComponent<Renderer>().enabled = true;
		// Expects a "progText" object with a GUIText in the scene. The loop below writes the
		// progress into it.
		GUIText progText = GameObject.Find("progText").GetComponent<GUIText>();
		float percLoaded = 0;
		int progTextNum = 0;
		progText.gameObject.active = true;
		progText.enabled = true;
		while (true)
		{
			// The loop resumes no faster than once per frame. While the level streams, progTextNum
			// rises by at most 1 per step toward the floored percentage, so the shown number
			// trails real progress.
			if( Application.GetStreamProgressForLevel(pLevelName) != 1)
			{
				percLoaded = Application.GetStreamProgressForLevel(pLevelName)*100;
				if(Mathf.Floor(percLoaded) > progTextNum) {
					progTextNum++;
				}
				// The percentage is shown only in the web player.
				if(Application.isWebPlayer) {
					progText.text = progTextNum+"%";
				}
			}
			else {
				if(progTextNum < 100) {
					// After streaming finishes, the counter closes the gap to 100 in shrinking
					// steps. For example, 50 becomes 56, then 61, and so on; integer division
					// keeps every step at least 1, so 100 is always reached.
					progTextNum+=1+(100-progTextNum)/10;
					if(progTextNum>100) {
						progTextNum = 100;
					}
					progText.text = string.Empty;
				}
				else if(Application.CanStreamedLevelBeLoaded(pLevelName) ) {
					Invoke("appLoadLevel",4);
					break;
				}
				else {
					progText.text = "Error";
					Application.LoadLevel("Splash");
					break;
				}
			}
			yield return new WaitForSeconds(0.005f);
		}
	}
	private void appLoadLevel() {
		// Reads pLevelName when Invoke fires, so it loads whatever name loadLevel last stored.
		Application.LoadLevel(pLevelName);
	}
	// ------------------------------------------------
	// -------------------- ShowLeaders ---------------
	// ------------------------------------------------
	IEnumerator ShowLeaders() {
		// The placeholder text shows until the request finishes.
		leadersText = "\n...Connecting...";
		WWW www = new WWW(phpLogin.URL_getLeaders);
		// Checks once per frame until the download completes or reports an error.
		while (!www.isDone && www.error == null) {
			yield return null;
		}

		if (www.error != null) {
			leadersText = www.error+"\n(Sorry)\n Cannot connect at this time.\nPlease try again later.";
			www.Dispose();
			yield break;
		}
		else if(string.Equals(www.text,"dberror")) {
			leadersText = www.error+"\n(Sorry)\n Cannot connect at this time.\nPlease try again later.";
			www.Dispose();
			yield break;
		}
		leadersText = "___Top Players___";
		var webdata = www.text;
		// The response is split on '~' into one entry per player. The leaders view reads these
		// entries on its following passes.
		leaders = webdata.Split("~"[0]);
		www.Dispose();
	}

	// ------------------------------------------------
	// -------------------- ShowNews ------------------
	// ------------------------------------------------
	IEnumerator ShowNews() {
		// Posts the session hash together with a callback name, and shows the reply body as the
		// news text.
		newsText = "\n...Connecting...";
		WWWForm form = new WWWForm();
		form.AddField("hash", phpLogin.hash);
		form.AddField("callback", "getNews");
		WWW www = new WWW(phpLogin.phpPath+"callback2.php",form);

		while (!www.isDone && www.error == null) {
			yield return null;
		}

		if (www.error != null) {
			newsText = www.error+"\n(Sorry)\n Cannot connect at this time.\nPlease try again later.";
			www.Dispose();
			yield break;
		}
		else if(string.Equals(www.text,"dberror")) {
			newsText = www.error+"\n(Sorry)\n Cannot connect at this time.\nPlease try again later.";
			www.Dispose();
			yield break;
		}
		newsText = www.text;
		www.Dispose();
	}
	// -------------------------------
	// waitForConnect
	// -------------------------------
	IEnumerator waitForConnect() {
		// Marks the two-second pause that OnGUI uses to skip its connecting checks, then clears
		// the flag.
		attemptingToConnect = true;
		yield return StartCoroutine(wait(2));
		attemptingToConnect = false;
	}
	// helper:
	IEnumerator wait (float delay) {
        // Waits delay seconds of game time by checking Time.time once per frame.
        float timer = Time.time + delay;
        while (Time.time < timer) {
            yield return null;
        }
    }
}
