/*
 * Runs the multiplayer login screen and keeps the player's progress stats in static fields that
 * other scripts read. Awake chooses the server path and rebuilds the endpoint URLs, FixedUpdate
 * keeps retrying the Photon connection, and OnGUI draws the login or new-account form, where each
 * submit starts the Login coroutine that posts to the server's login script. A reply of
 * '~'-separated fields is parsed by readSavedPlayerData, and a single status word is handled
 * inside Login. On success the logged flag is set, updateXPstats and UpdateRank refresh XP, level,
 * currency and rank, and the country code is posted. Upgrade levels are kept in PlayerPrefs under
 * keys built from login, chosen car and upgrade index.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class phpLogin : MonoBehaviour {
    
    private Game g;
	
	public MainMenuControler mainRef;
	public GUISkin customSkin;
	private GUIStyle bigStyle;
	
	/// <summary>
	/// When false, savePlayerCountryCode returns before sending anything.
	/// </summary>
	public bool countryDataEnabled = true;
	    
    public int width = 250;
	public int formTextWidth = 300;
    public int height = 170;
    /// <summary>
    /// Both boxes in OnGUI hang from Screen.height * yposCoef: the form starts there and the
    /// message box starts height pixels lower.
    /// </summary>
    public float yposCoef = 0.5f;   // determines vertical gui position
    
    /// <summary>
    /// Sent to the server with every login post, so the same request either checks or creates an
    /// account. While it is "newAccount", Login also skips its 5-second wait.
    /// </summary>
    private string guiMode = "login";   // login or newAccount
    
    [HideInInspector]
    public string formText = string.Empty;  // string.Empty = ""
    private int minPasswordLength = 5;
	
	private WWW www;
	private int cPhotonConnectAttempt = 0;
	
	/// <summary>
	/// Holds the Time.time of the last login request. A value of 0 means no request has been made
	/// yet, so the first call never waits.
	/// </summary>
	private float timeOfLastLoginAttempt = 0;
	
	/// <summary>
	/// Set in Awake when an IdnetMG component sits on the same object. It hides the login fields,
	/// and a "noAccount" reply then creates an account on its own.
	/// </summary>
	public static bool useIdNet = false;
	
	/// <summary>
	/// Once true, OnGUI draws nothing and any new Login call returns at its first check.
	/// </summary>
	public static bool logged = false;
	/// <summary>
	/// Filled from the first reply field only while logging in as a guest. When it is non-empty, it
	/// is the guest's account login, and savePlayerCountryCode sends it in place of formLogin.
	/// </summary>
	public static string loggedWithIP = string.Empty;
	
	public static bool isGuest = false;
	
	/// <summary>
	/// While true, OnGUI shows only the message box, which stops a second submit during a request.
	/// </summary>
	public static bool lockForms = false;
	
	public static int honorPoints = 0;			// from mySQL database
	public static int initXP = 0;		// from mySQL database
	
	
	public static int updateXPstats_prevXP = -1;  // used by updateXPstats so UpdateRank is only triggered if XP has changed

	/// <summary>
	/// Third reply field; a value of 1 sets chatBanned.
	/// </summary>
	public static int accountStatusNum = 0;
	public static bool chatBanned = false;
	
    public static string formLogin = string.Empty;   // or =""
    public static string formNickname = string.Empty;
	public static string formPassword = string.Empty;

	/// <summary>
	/// These initializers run once with the default path. Awake may swap the path for a sponsor,
	/// which is why it rebuilds every URL below.
	/// </summary>
	public static string phpPath = "https://games.example/games/"+Game.title+"/php/";	// get path to server php files
    public static string phpChatPath = "https://games.example/games/"+Game.title+"/php/";	// get path to server php files
    		
	public static string URL_reportPlayer = phpPath+"reportPlayer.php";
	public static string URL_playerUpdate = phpPath+"playerUpdate.php";
	public static string URL_getLeaders = phpPath+"getLeaders2.php";
	public static string URL_getRank = phpPath+"getRank.php";
	public static string URL_playerSetCountryCode = phpPath+"playerSetCountryCode.php";	
	
	public static string hash = "YOUR_HASH_HERE";
	
    public static string savedLogin = string.Empty;


    public static int curLevel = 0;
    public static int curRank = 0;	// 1st in the world
    
	/// <summary>
	/// Copied from honorPoints each time updateXPstats runs.
	/// </summary>
	public static int xp = 0;			// from honor/experience points
	public static int xpNeeded = 0;		// #points to next level
    /// <summary>
    /// Derived from level in updateXPstats. curMotorBucks is that total minus what the saved
    /// upgrades of the chosen car cost.
    /// </summary>
    public static int curMotorBucks = 0;
    public static int totalMotorBucks = 0;
    public static int curBeldatroBucks = 0;
    
    /// <summary>
    /// Set by assignLogin from PlayerPrefs, or from a new random six-digit number on first use.
    /// </summary>
    public static int playerIDnum = 0; // not connected to mysql database
    
	
	void Awake() {	// actually runs before Start()
		
		
		if (GetComponent<IdnetMG>() != null) {
			useIdNet = true;
			yposCoef = 0.4f;
			print("USING IdnetMG");
		}
		
		
		// The sponsor path has to be chosen before the URLs are rebuilt, because the static
		// initializers already captured the default path.
		if (Game.sponsor == "beldatro") {
			phpPath = "https://race.partner.example/games/"+Game.title+"/php/";	// get path to server php files
    		phpChatPath = "https://race.partner.example/games/"+Game.title+"/php/";	// get path to server php files
		}
		
		URL_reportPlayer = phpPath+"reportPlayer.php";
		URL_playerUpdate = phpPath+"playerUpdate.php";
		URL_getLeaders = phpPath+"getLeaders2.php";
		URL_getRank = phpPath+"getRank.php";
		URL_playerSetCountryCode = phpPath+"playerSetCountryCode.php";	
		
		g = FindObjectOfType(typeof(Game)) as Game;
		guiMode = "login";
		// customSkin must be assigned in the inspector and must contain a style named "bigStyle"
		// for the guest button.
		bigStyle = customSkin.GetStyle("bigStyle");
	}	
	
	void Start() {
        // Single player skips the form completely and marks the session as a logged-in guest.
        if (Game.isSinglePlayer) {
			logged = true;
			isGuest = true;
			
		} else {		// front page welcome
			showWelcome();
			
		}
    }
    
    private void showWelcome() {
    	// Greets by the last login saved after a successful sign-in, and falls back to a generic
    	// welcome when none is saved.
    	if (PlayerPrefs.GetString("savedLogin").Length > 0) {
			formText = "\nWelcome back, "+PlayerPrefs.GetString("savedLogin")+"!";
		} else {
			formText = "\nWelcome to "+Game.title+" !";
		}
    	formText += "\nPlease Login or Create a New Account";	
	}

	/// <summary>
	/// Counts consecutive fixed steps without a Photon connection. After 700 of them it disconnects
	/// and loads the Splash scene. Any connected step, or any OnGUI pass while connected, resets
	/// the count.
	/// </summary>
	void FixedUpdate() {
		if (Game.isSinglePlayer) return;
		
		if (PhotonNetwork.connected == false) {
			cPhotonConnectAttempt++;
			if (cPhotonConnectAttempt > 700) {	// About 60 seconds...
				if (PhotonNetwork.connectionState != ConnectionState.Disconnecting) {
					PhotonNetwork.Disconnect();
				}
				Application.LoadLevel("Splash");
				return;
			}
        	// A new connect is started only when no connect, initialization or disconnect is in
        	// progress, so repeated steps don't stack attempts.
        	if (PhotonNetwork.connectionState != ConnectionState.Connecting &&
        		PhotonNetwork.connectionState != ConnectionState.InitializingApplication &&
        		PhotonNetwork.connectionState != ConnectionState.Disconnecting) {
				PhotonNetwork.ConnectUsingSettings(Game.gameVersion);
			}
			
		} else {
			cPhotonConnectAttempt = 0;
		}
	}
	
	
	/// <summary>
	/// Uses the email as both login and password, stores the nickname, and starts Login at once
	/// without the form.
	/// </summary>
	public void initializeIDnetUser(string _email, string _nickname) {
		formText = "\n...Connecting...";
		formLogin = _email;
		formPassword = _email;
		formNickname = _nickname;
		PlayerPrefs.SetString("nickname",_nickname);
		StartCoroutine(Login());
	}
	
	void OnGUI() {
		
		
		if (logged) return;
		
		if (Game.isSinglePlayer) {
			return;
			
		}
		
		if (Game.sponsor == "beldatro") {
			return;
		}

        // Read before any GUILayout control runs, because a text area would otherwise consume the
        // Return key before Sign In can see it.
        var isReturnKey = Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.Return;
		
       	GUI.depth = 1;
        GUI.skin = customSkin;
        
        GUIStyle buttonBigStyle;

        // Example: a 600-pixel screen with yposCoef 0.5 and height 170 puts the form top at 300,
        // the message top at 470, and the box height at 56 (170/3 in integer division).
        Rect rFormText = new Rect ((Screen.width - formTextWidth)/2, Screen.height * yposCoef + height, formTextWidth, height/3);
        GUILayout.BeginArea (rFormText);
        
        GUI.skin.textArea.alignment = TextAnchor.UpperCenter;
        GUILayout.TextArea(formText, GUILayout.Width(formTextWidth), GUILayout.Height(height/3));
        GUILayout.EndArea();
        
        // While Photon is down the form is hidden. After connecting, the welcome text comes back
        // only if the exact connecting message is still shown, so server error messages are kept.
        if (PhotonNetwork.connected == false) {
        	formText = "...Connecting...";
        	return;
        } else {
        	cPhotonConnectAttempt = 0;
        	if (formText == "...Connecting...") {
        		showWelcome();
        	}
        }
        
        
        if (lockForms) return;	// if we are verifying login/password with server... than lock the login/password boxes...
        
        GUI.skin.textArea.alignment = TextAnchor.UpperLeft;
        GUILayout.BeginArea (new Rect ((Screen.width - width)/2, Screen.height*yposCoef, width, height));
        GUILayout.BeginVertical();

		switch (guiMode) {
			case "login":
		        GUILayout.Space(20);
		        
		        if (useIdNet) {
		        	GUILayout.Space(100);
		        	formText = "\nPlease Login or Play As Guest";
		        } else {
				       GUILayout.BeginHorizontal();
				       GUILayout.Label("Login:", GUILayout.Width(width/2));
				       formLogin = GUILayout.TextArea(formLogin,24);
				       // Only letters, digits and spaces survive, up to 24 characters. An emptied
				       // field is refilled from savedLogin on the same frame, so it cannot stay
				       // blank while a saved login exists.
				       formLogin = Regex.Replace(formLogin, @"[^a-zA-Z0-9 ]", String.Empty);
				       if (formLogin.Length == 0) formLogin = PlayerPrefs.GetString("savedLogin");
				       GUILayout.EndHorizontal();
				       
				       GUILayout.BeginHorizontal();
				       GUILayout.Label("Pass:", GUILayout.Width(width/2));
				       formPassword = GUILayout.TextArea(formPassword,24);
				       formPassword = Regex.Replace(formPassword, @"[^a-zA-Z0-9 ]", String.Empty);
				       GUILayout.EndHorizontal();
				       
				       GUILayout.BeginHorizontal();
				       if (GUILayout.Button("New Account", GUILayout.Width(width/2))) {
							guiMode = "newAccount";
							formText = "\nEnter a new Login and Password.";
				        }
						
				        // Sign In
				        if (isReturnKey || GUILayout.Button("Sign In")) {
				            // Sign In needs more than 3 password characters, while account
				            // creation below needs minPasswordLength (5).
				            if (formPassword.ToCharArray().Length <= 3) {
				                formText = "\nPlease enter your Password!";
				            } else {
				                StartCoroutine(Login());
				            }
				        }
				        GUILayout.EndHorizontal();
				    }
			        
			        // The guest button appears only while the password field is empty.
			        if (formPassword.ToCharArray().Length == 0) {
					        GUILayout.Space(20);
					    
				        if (Game.sponsor == "tallezo.com") {
				        	buttonBigStyle = bigStyle;
				        } else {
				        	buttonBigStyle = GUI.skin.button;
				        }
				        
				        // Guest mode makes Login send "Guest" for both fields. Setting lockForms
				        // here hides the form before the request starts.
				        if (GUILayout.Button("Play as Guest",buttonBigStyle)) {
				        	honorPoints = 0;
				        	formLogin = string.Empty;
				        	formPassword = string.Empty;
				        	lockForms = true;
				        	isGuest = true;
				        	if (useIdNet) {
				        		Idnet.I.Gui.Cfsm.SetState<IdnetGui.ClosedState>();
				        		Idnet.I.CloseLoginRegisterGui();
				        	}
				        	StartCoroutine(Login());
				        }
				    }
	            break;
		
		    case "newAccount":
			        GUILayout.Space(10);
			        GUILayout.BeginHorizontal();
			        GUILayout.Label("Login:", GUILayout.Width(width/3));
			        formLogin = GUILayout.TextArea(formLogin,24);
			        formLogin = Regex.Replace(formLogin, @"[^a-zA-Z0-9 ]", String.Empty);

			        GUILayout.EndHorizontal();
			        
			        GUILayout.BeginHorizontal();
			        GUILayout.Label("Pass:", GUILayout.Width(width/3));
			        formPassword = GUILayout.TextArea(formPassword,24);
			        formPassword = Regex.Replace(formPassword, @"[^a-zA-Z0-9 ]", String.Empty);
			        GUILayout.EndHorizontal();
			        
			        GUILayout.Space(20);
			        GUILayout.BeginHorizontal();
			        if (GUILayout.Button("Cancel")) {
			        	formText = "\nPlease Login or Create an Account";
						guiMode = "login";
			        }
					
					if (GUILayout.Button("Create Account")) {
						// Example: "abcd" has 4 characters, which is below 5, so only the message
						// changes and no request is sent.
						if (formPassword.ToCharArray().Length < minPasswordLength) {
							formText = "PROBLEM!" + "\nPassword must be at least " + minPasswordLength + " characters!";
						} else {
							StartCoroutine(Login());
						}
					}
					
			        GUILayout.EndHorizontal();
			        break;
		}
		GUILayout.EndVertical();
		GUILayout.EndArea();
		

    }

    public void startLogin() {
    	StartCoroutine(Login()); 
    	
    }

    /// <summary>
    /// Posts hash, credentials and guiMode, then waits for the reply. It branches on whether the
    /// reply parses as a data record or is a status word. Several branches start Login again, for
    /// example after an account is created, to sign in with the same credentials.
    /// </summary>
    IEnumerator Login() {
       
        formText = "\n...Connecting...";

        if (logged) {
        	yield break;
		}	
		
		lockForms = true;
		if (guiMode != "newAccount") {
			// In login mode, if the last request was less than 5 seconds ago, this re-checks once
			// a second. Account creation skips the wait so it can follow a "noAccount" reply at
			// once.
			while ((timeOfLastLoginAttempt > 0)&& (Time.time - timeOfLastLoginAttempt < 5.0f)) {	// cannot call another login for at least 5 seconds
				print ("WAITING FOR 5 SECONDS BEFORE CALLING ANOTHER LOGIN()...");
				formText = "\n...Connecting...";
				yield return new WaitForSeconds (1.0f);
			}
		}
		timeOfLastLoginAttempt = Time.time;
		
		WWWForm form = new WWWForm();
		form.AddField ("hash", hash);
		if (isGuest) {
			form.AddField ("formLogin","Guest");
        	form.AddField ("formPassword","Guest");
		} else {
        	form.AddField ("formLogin",formLogin);
        	form.AddField ("formPassword",formPassword);
		}
        form.AddField ("guiMode",guiMode);
        
        www = new WWW(phpPath + "playerLogin2.php", form);
        // Checks once per frame and stops early as soon as an error appears.
        while (www.isDone == false && www.error == null) {  
	        yield return null;
	    }
        // The form is unlocked before the reply is handled. Branches that keep the player on a
        // waiting or banned screen lock it again.
        lockForms = false;
        
        if (www.error != null || string.Equals(www.text, "dberror")) {
	        print("www.error:"+www.error);
	        formText = "Cannot Connect! (Sorry)" + "\nEmail support at: support@games.example" + "\n";
			www.Dispose();
			yield break;
        }
		
		// Counts as success only when the reply has at least two '~' fields.
		if (readSavedPlayerData(www.text)) {		// CONNECT SUCCESS
			if (alreadyLoggedIn()) {
	        	formText = "PROBLEM!" + "\nYou are already logged in!" + "\nIf this seems to be an error, contact:" + "\nsupport@games.example";
				
			} else {	// NOT ALREADY LOGGED IN
			
				// A guest login has already filled loggedWithIP, so only named logins overwrite
				// savedLogin.
				if (loggedWithIP.Length == 0) {
        			PlayerPrefs.SetString("savedLogin", formLogin);		// don't replace original login ip with new random GUEST ip
        		}
        		formText = "Welcome Back, " + PlayerPrefs.GetString("nickname") + "!";
				formText += "\n\n...Connecting...";
				lockForms = true;
				yield return new WaitForSeconds(1.0f);
				// For a guest, a reply of 7 or more characters makes the first field the account's
				// login and password from now on.
				if (isGuest) {	// isGuest and false will be sent from smart php script
				    if (www.text.Length >= 7) {
						formLogin = loggedWithIP;
	        			formPassword = loggedWithIP;
	        			Game.login = loggedWithIP;
	        			
	        			logged = true;
	        			isGuest = false;		//not really a guest anymore... but the IP address is THEIR account (formLogin)
	        			
	        			www.Dispose();
	        			StartCoroutine(Login());
	        			yield break;
	        		} else if (www.text == "banned") {
			    		formText = "PROBLEM!" + "\nYou have been banned!" + "\nContact: support@games.example";
						isGuest = false;
						logged = false;
						loggedWithIP = string.Empty;
				        lockForms = true;
				        www.Dispose();
				        yield break;
					} else {
						print("WARNING: www.text=="+www.text);
						
					}
					loggedWithIP = string.Empty;
				} else {
					logged = true;
					isGuest = false;
					Game.login = formLogin;
				}
				
				// Both branches that reach this point have already set logged. The stats refresh
				// and the country post happen only after a successful, non-duplicate login.
				updateXPstats();
				StartCoroutine(savePlayerCountryCode());
				
			}
			www.Dispose();
			yield break;
		
		} else {
			print("www.text="+www.text);	// some sort of failure... YOU MUST LOGIN TO CONTINUE...
			// A reply without '~' fields is read as one status word. Unknown words change no
			// message, but they still reach the password reset at the end.
			switch (www.text) {
	            case "banned":
	            	formText = "PROBLEM!" + "\nYou have been banned!" + "\nContact: support@games.example";
					isGuest = false;
					logged = false;
					loggedWithIP = string.Empty;
			        lockForms = true;
			        www.Dispose();
			        yield break;
	            case "missingLoginOrPass":
	                formText = "PROBLEM!" + "\nYou must enter your Login and Password!";
	                break;
	            case "wrongPassword":
	                formText = "PROBLEM!" + "\nYour Login or Password is wrong!";
	                break;
	            case "noAccount":
	                formText = "PROBLEM!" + "\nWe cannot find that Login." + "\nHave you created an account?";
	                // For the sponsor build or useIdNet, a missing account is created
	                // automatically: the mode switches to newAccount and Login runs again with the
	                // same credentials.
	                if (Game.sponsor == "beldatro" || useIdNet) {
	                	print("noAccount, so Create new account:"+formLogin+":"+formNickname);
						guiMode = "newAccount";
						www.Dispose();
						startLogin();
						yield break;
						
					}
	                break;
	            // Returns to login mode and runs again, so the account that was just created is
	            // signed into.
	            case "createdIPAccount":
	                guiMode = "login";
	                www.Dispose();
	                StartCoroutine(Login()); 
	                yield break;	// call ourselves to login... use formLogin as IP...
	            case "createdAccount":
	            	
	                formText = "\nWelcome To " + Game.title + "!";
	                PlayerPrefs.SetString("savedLogin", formLogin);
	                honorPoints = 0;
	                // The login becomes the nickname only when no nickname has been stored yet.
	                if (PlayerPrefs.GetString("nickname", string.Empty) == string.Empty && formLogin != null && formLogin.Length > 0) {
	                	PlayerPrefs.SetString("nickname",formLogin);
	                	PhotonNetwork.playerName = formLogin;
	                }
	                
	                lockForms = true;
	                yield return new WaitForSeconds(1.0f);
	                
	                logged = true;
	                isGuest = false;
	                updateXPstats();
					StartCoroutine(savePlayerCountryCode());
	                break;
	            case "accountAlreadyExists":
	                formText = "PROBLEM!" + "\nThat Login ID already exists!" + "\n(Please choose another)";
	                break;
	        }
		}
		
		www.Dispose();
		// Every path that reaches this line clears the password, which also brings the guest
		// button back.
		formPassword = string.Empty;
    }
    

   /// <summary>
   /// Zeroes all stats first, so a short or failed reply leaves no values from an earlier login.
   /// Example: "abc~350~1" sets loggedWithIP to "abc" for a guest, initXP and honorPoints to 350,
   /// and chatBanned to true. A non-numeric number field makes Convert.ToInt32 throw.
   /// </summary>
   private bool readSavedPlayerData(string webdata) {
    	honorPoints = 0;
    	xp = 0;
    	xpNeeded = 0;
    	initXP = 0;
    	curRank = 0;
    	Game.curRank = curRank;
    	curLevel = 0;
    	Game.curPlayerLevel = curLevel;
    	updateXPstats_prevXP = -1;
    	
    	string[] values = webdata.Split('~');
    	if (values.Length > 1) {		// at least 2 values.  10 is ideal...  
    		if (values[0] != null && values[0].Length > 0) {
    			if (isGuest) {
        			loggedWithIP = values[0];
        		}
        		// The login fills in the nickname only if none is stored and this is not a guest
        		// account login.
        		if (string.IsNullOrEmpty(PlayerPrefs.GetString("nickname")) && loggedWithIP.Length == 0) {
        			PlayerPrefs.SetString("nickname", formLogin);
        		}
    			PhotonNetwork.playerName = PlayerPrefs.GetString("nickname");
    		} else if (formLogin != null && formLogin.Length > 0) {
    			if (string.IsNullOrEmpty(PlayerPrefs.GetString("nickname")) && loggedWithIP.Length == 0) {
        			PlayerPrefs.SetString("nickname", formLogin);
        		}
	            PhotonNetwork.playerName = PlayerPrefs.GetString("nickname");
    		}

    		// An empty second field still counts as success, but XP stays at 0.
    		if (values.Length >1 && values[1].Length > 0) {
    			initXP = Convert.ToInt32(values[1]);
                honorPoints = initXP;
                updateXPstats();
                if (values.Length >2 && values[2].Length > 0) {
    				accountStatusNum = Convert.ToInt32(values[2]);
    				chatBanned = (accountStatusNum == 1);
    				print("accountStatusNum="+accountStatusNum);
    				print("chatBanned="+chatBanned);
				}
    		} else {
    			initXP = 0;
    			print ("honorPoints data is missing! RESET initXP="+initXP);
    		}
    		
    		return true;
    	} else {
        	print ("No Values found for:"+loggedWithIP);
        	print ("webdata="+ webdata);
        	print ("values.Length="+values.Length);
    	}
    	return false;
    }
    
    public static bool alreadyLoggedIn() {  // can be used to limit logins of the same login username
    	if (!Application.isEditor) return false;
    	RoomInfo[] roomList = PhotonNetwork.GetRoomList ();
		foreach(RoomInfo room in roomList) {
			string logins = room.customProperties["roomLogins"] as String;
			if (logins != null) {
				string[] values = logins.Split(",".ToCharArray());
		        foreach (string s in values) {
		            if (s == string.Empty) continue;
		            if (s == formLogin) {
		            	print("alreadyLoggedIn!!!");
		            }
		        }
			
			}
	    }
        return false;
	}
	
	/// <summary>
	/// Posts formLogin and parses the reply as a whole number. If the request fails or the reply is
	/// "dberror", curRank keeps its old value. Any other non-numeric text makes int.Parse throw.
	/// </summary>
	public static IEnumerator UpdateRank() {
		print("UpdateRank() formLogin="+formLogin);
		int rank = 0;
		WWWForm form = new WWWForm();
		form.AddField ("loginName",formLogin);
		print ("phpLogin.URL_getRank="+URL_getRank);
		WWW www = new WWW(URL_getRank, form);
		while (www.isDone == false && www.error == null) {
	        yield return null;
	    }
		if (www.error != null || string.Equals(www.text, "dberror")) {
			print (www.error);
			www.Dispose();
		} else {
			string webdata = www.text;
			print("webdata="+webdata);
			rank = int.Parse(webdata);
			www.Dispose();
			curRank = rank;
			Game.curRank = curRank;
		}
     }
    
    
	
	/// <summary>
	/// Derives XP, level, currency and rank from honorPoints. A rank request goes out only when
	/// honorPoints differs from the value seen on the previous call; starting from -1 makes the
	/// first call always request. It needs a phpLogin in the scene to run that coroutine.
	/// </summary>
	public static void updateXPstats() {
    	xp = honorPoints;
    	xpNeeded = Game.calcXPNeededForNextLevel(xp);		// everytime level is updated or upgrades change...
    	curLevel = Game.calcLevel ( xp );
    	
    	if (Game.isSinglePlayer == false && honorPoints != updateXPstats_prevXP) {
    		(FindObjectOfType(typeof(phpLogin)) as phpLogin).StartCoroutine(UpdateRank());	// php executable will determine which honorPoints column to check!!! (Testing/Release)
    	}
    	updateXPstats_prevXP = xp;
        
        	// Example: at level 3, 3*4/2 = 6 in integer math, giving 100 + 6 * bucksPerLevel.
        	totalMotorBucks = 100 + Mathf.FloorToInt(curLevel*(curLevel+1)/2) * Game.bucksPerLevel; // minimum of 100 bucks
        	curMotorBucks = 0;
        	// A chosenCarNum of 0 leaves curMotorBucks at 0. Otherwise, if the saved upgrades cost
        	// more than the total, they are zeroed, except for the sponsor build.
        	if (Game.chosenCarNum > 0) {
        		curMotorBucks = totalMotorBucks - getTotalBucksSpent();
		        if (curMotorBucks < 0 && Game.sponsor != "beldatro") {
		        	print ("RESETTING UPGRADES!");
		        	resetCurUpgrades();
		        }
	        }
        
        Game.curPlayerLevel = curLevel;
        
        Game g = (FindObjectOfType(typeof(Game)) as Game);
        if (g != null && g.player != null) {	// @game menu sometimes calls updateExpBar before Game level is ready...
        	g.player.assignLevel(xp);
        }
	}

	/// <summary>
	/// For each upgrade slot with base b and saved power p, this adds costForUpgrade for b+p-1 down
	/// to b. Example: b=2 and p=3 adds the costs for 4, 3 and 2. A missing key reads as 0 and costs
	/// nothing.
	/// </summary>
	public static int getTotalBucksSpent() {
		int cost = 0;
        for (int i=1;i<=Game.totalUpgrades;i++) {
			string key = formLogin+"."+Game.chosenCarNum+"."+i;
			int baseUpgrade = Game.getBaseCarUpgrade(Game.chosenCarNum, i);
			int curPower = PlayerPrefs.GetInt(key);
			for (int j=baseUpgrade + curPower;j>baseUpgrade;j--) {
				cost += Game.costForUpgrade(j-1);
			}
		}
		return cost;
    }
    
    
    /// <summary>
    /// Sets every upgrade slot of the chosen car for the current login back to 0.
    /// </summary>
    public static void resetCurUpgrades() {
    	for (int i=1;i<=Game.totalUpgrades;i++) {
			string key = formLogin+"."+Game.chosenCarNum+"."+i;
			PlayerPrefs.SetInt(key, 0);
		}
    }
    
    /// <summary>
    /// Builds one "level." entry per slot, so levels 2, 0 and 1 give "2.0.1." with a trailing dot.
    /// It calls updateXPstats first, which may reset overspent upgrades before they are read.
    /// </summary>
    public static string getUpgradesTxt() {
    	string upgradesTxt = string.Empty;
    	updateXPstats();    // get latest motorBucks supply
    	for (int i=1;i<=Game.totalUpgrades;i++) {
			string key = formLogin+"."+Game.chosenCarNum+"."+i;
			
			upgradesTxt += PlayerPrefs.GetInt(key) + ".";
    	}
    	return upgradesTxt;
    }
    
    /// <summary>
    /// Reads back only the first totalUpgrades fields, so the trailing empty entry is ignored.
    /// Fewer fields throw an index error, and non-numeric text throws in int.Parse.
    /// </summary>
    public static int[] getUpgradesList(string upgradesTxt) { 
    	int[] upgradesList = new int[Game.totalUpgrades];
    	for (int i=1;i<=Game.totalUpgrades;i++) {
			string levelTxt = upgradesTxt.Split('.')[i-1];
			upgradesList[i-1] = int.Parse(levelTxt);
    	}
    	return upgradesList;
    }
    
    /// <summary>
    /// Skips guests that have no account login, the disabled case, and any stored code that is not
    /// exactly 2 characters after trimming. Checks every 0.3 seconds, and a failure is only logged.
    /// </summary>
    private IEnumerator savePlayerCountryCode() {
    	if (isGuest && loggedWithIP.Length == 0) yield break;
    	if (countryDataEnabled == false) yield break;
    	string countryCodeTxt = PlayerPrefs.GetString("CountryCode").Trim();
    	if (countryCodeTxt.Length != 2) {
    		print ("WARNING: countryCodeTxt:"+countryCodeTxt+" is missing.  (ABORT)");
        	yield break;
    	}
        WWWForm form = new WWWForm();	// This connects to the server, replace this with your server file
        
        if (loggedWithIP.Length > 0) {
			form.AddField ("login",loggedWithIP);
		} else {
			form.AddField ("login",formLogin);
		}
        
        form.AddField ("countryCode",countryCodeTxt);
        WWW www = new WWW(URL_playerSetCountryCode, form);
        while (www.isDone == false && www.error == null) {  
	        yield return new WaitForSeconds (0.3F);
	    }
        if (www.error != null || !string.Equals(www.text, "success")) {
        	print("countryCode DB ERROR:"+www.error+":"+www.text);
        }
        www.Dispose();
        
        yield break;
    
    }


	/// <summary>
	/// Makes a stable login on this device for a name and nick pair: a stored random
	/// 32-hex-character password and a stored six-digit ID (100000 to 999998, since the upper bound
	/// is exclusive). Example: name "A", nick "B" and ID 123456 give "AB123456". It does not start
	/// Login.
	/// </summary>
	public static void assignLogin(string name, string nick) {
		if (Game.sponsor != "beldatro") {
			print ("WARNING: sponsor is NOT beldatro!  assignLogin() assumes Beldatro login logix");
		}
		formNickname = nick;
		formPassword = PlayerPrefs.GetString(name+nick+"-password");	// a secret of this player's own, kept like the ID below (the nickname is public)
		if (formPassword.Length == 0) {
			formPassword = Guid.NewGuid().ToString("N");
			PlayerPrefs.SetString(name+nick+"-password", formPassword);
		}
		playerIDnum = PlayerPrefs.GetInt(name+nick+"-ID", 0);
		if (playerIDnum == 0) {
			playerIDnum = UnityEngine.Random.Range (100000, 999999);
			PlayerPrefs.SetInt(name+nick+"-ID", playerIDnum);
		}
		
		PlayerPrefs.SetString("name",name);
		PlayerPrefs.SetString("nickname",nick);
		PhotonNetwork.playerName = nick;
		
		formLogin = "" + name + nick + playerIDnum;
	}

}
