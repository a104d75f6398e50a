/*
 * Shows a chat box over the game and sends typed lines either to a web chat script (lobby mode, on
 * the Splash scene) or to the other players in a Photon room through an RPC. Awake picks the mode.
 * In lobby mode a coroutine loop polls getLobbyChat every chatUpdateDelay seconds and resets the
 * send counter, so sendLobbyChat allows at most two sends between polls. OnGUI passes typed text
 * to SendChat. SendChat either appends it to myMessagesTxt for the lobby or fires the RPC, whose
 * handler stores it in the static messages list. Static fields are shared by all instances and
 * reset in Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class mgChat : Photon.MonoBehaviour 
{
//-----------------------------
	private Game g;
	/// <summary>
	/// Set in Awake to the instance that ran it last; left unset when Game.dbNetOff is true.
	/// </summary>
	public static mgChat SP;
//----
// Your GUI Skin with predefined styles, to make everything beautiful :)
	public GUISkin customSkin;
	
	public bool isEnabled=true;
	
	/// <summary>
	/// Offsets of the chat area from the bottom-left corner; ypos lifts it above the bottom edge.
	/// </summary>
	public int xpos=0;
	public int ypos=0;
	private int chatHeight=220;
	private int chatWidth=270;
	
	public Texture2D bgImg;
	public Texture2D muteImg;
	
	/// <summary>
	/// Seconds between lobby polls; also the window in which the send limit counts.
	/// </summary>
	public float chatUpdateDelay=10f;
	
	// Scroll Position for the chat window, to scroll up/down
	private Vector2 scrollPos = Vector2.zero;
//----
	// Store our text field input
	private string chatInput = string.Empty;
	
// We store our messages in a list!
	public static List<string> messages=new List<string>();
	
	/// <summary>
	/// Whole lobby transcript from the server, with '~' separators turned into blank lines; drawn
	/// instead of messages while connectedToLobby is true.
	/// </summary>
	public static string messagesTxt=string.Empty;
	/// <summary>
	/// Outgoing lobby lines not yet accepted, each starting with '~'; cleared only after a send
	/// succeeds, so a failed send is retried with the next one.
	/// </summary>
	public static string myMessagesTxt=string.Empty;
	
	/// <summary>
	/// Time Enter last sent a line, so the same key press does not refocus the field within 0.1 s.
	/// </summary>
	private float lastUnfocusTime=0;
	private bool isLobbyChat=false;
	
	/// <summary>
	/// Keeps the poll loop running; setting it false ends the loop after the current wait.
	/// </summary>
	public static bool connectedToLobby=false;
	private int numSentSinceUpdate=0;

///////////////////////////////////////////////////////
// STARTUP
///////////////////////////////////////////////////////
	void Awake()
	{
		if (Game.dbNetOff) return;
	
		messagesTxt=string.Empty;
		connectedToLobby=false;
		
		g=FindObjectOfType(typeof(Game)) as Game;
		SP=this;
		
		if (!isEnabled)
		{
			enabled=false;
			return;
		}
		
		// Only the Splash scene starts with chat on; in other scenes OnJoinedRoom or OnCreatedRoom
		// turns it on, so the check below is always true when reached.
		if (Application.loadedLevelName!="Splash")
		{
			enabled = false;
			return;
		}
	
		enabled = true;
		
		if (Application.loadedLevelName=="Splash")
		{
			isLobbyChat=true;
			connectedToLobby=true;
			// For example, a 1920-pixel-wide screen gives floor(403.2) = 403.
			chatWidth=Mathf.FloorToInt(Screen.width*0.21f);
			chatHeight=255;
			StartCoroutine(startLobbyChatUpdater());
		}
	}

	IEnumerator startLobbyChatUpdater()
	{
		while (connectedToLobby)
		{
			numSentSinceUpdate=0;
			// Started without waiting, so polls keep to the delay however long a request takes.
			StartCoroutine(getLobbyChat());
			yield return new WaitForSeconds(chatUpdateDelay);
		}
	}
	
	IEnumerator getLobbyChat()
	{
		// With chat off the transcript is cleared, but the poll loop keeps running.
		if (!Game.chatEnabled) 
		{
			messagesTxt=string.Empty;
			yield break;
		}
		
		WWWForm form = new WWWForm();
		form.AddField("hash",phpLogin.hash);
		form.AddField("callback","getLobbyChat");
		
		WWW www = new WWW(phpLogin.phpChatPath+"callback2.php", form);
		while (!www.isDone && www.error==null) yield return null;
		
		if (www.error!=null || www.text=="dberror")
		{
			print(www.error+" > mgChat.getLobbyChat()");
			messagesTxt="Cannot Connect";
			www.Dispose();
		}
		else
		{
			// For example "a~b" becomes "a", a blank line, then "b".
			string newTxt=Regex.Replace(www.text, @"~", "\n\n");
			
			// Scrolls to the bottom only when the text changed, so the reader's scroll position is
			// kept otherwise.
			if (newTxt!=messagesTxt)
			{
				messagesTxt=newTxt;
				scrollPos = new Vector2(0, 999999);
			}
			
			www.Dispose();
		}
	}

	IEnumerator sendLobbyChat()
	{
		// The third call in one poll interval is refused.
		if (++numSentSinceUpdate >= 3)
		{
			messagesTxt+="\n\n[MESSAGE BLOCKED]";
			messagesTxt+="\n\nYou are sending too many messages!";
			scrollPos = new Vector2(0, 999999);
			myMessagesTxt=myMessagesTxt.Substring(0, myMessagesTxt.LastIndexOf('~'));	// the blocked message, last added by SendChat, is not sent
			yield break;
		}
		
		WWWForm form = new WWWForm();
		
		myMessagesTxt = Regex.Replace(myMessagesTxt, Game.badWords, "-", RegexOptions.IgnoreCase);
		form.AddField("callback","sendLobbyChat");
		
		form.AddField("myMessagesTxt",myMessagesTxt);
		
		WWW www = new WWW(phpLogin.phpChatPath+"callback2.php", form);
		while (!www.isDone && www.error==null) yield return new WaitForSeconds(0.3f);
		
		// On error myMessagesTxt is kept, so these lines go out with the next send.
		if (www.error!=null)
		{
			print("myMessagesTxt DB ERROR:"+www.error+":"+www.text);
		}
		else
		{
			myMessagesTxt=string.Empty;
		}
		www.Dispose();
		
		// Fetches again at once so the sender sees their own line.
		StartCoroutine(getLobbyChat());
	}

///////////////////////////////////////////////////////
// GUI
///////////////////////////////////////////////////////
	void OnGUI()
	{
		if (Game.isSinglePlayer || phpLogin.chatBanned || Game.sponsor=="kizi.com") return;
		
		if (Event.current.keyCode == KeyCode.Tab || Event.current.character == '\t')
		{
			return;
		}
	
		if (!phpLogin.logged)
		{
			return;
		}
		
		// The choice is stored in PlayerPrefs as 1 for on and 2 for off.
		if (Game.chatEnabled)
		{
			if (!g.isPlayLevel) 
				if (GUI.Button(new Rect(20, (Screen.height-300), 24, 24), muteImg))
				{
					Game.chatEnabled=false;
					PlayerPrefs.SetInt("chatEnabled", 2);
				}
		}
		else
		{
			if (!g.isPlayLevel)
			{
				var buttonName="Chat";
				
				if (GUI.Button(new Rect(20, Screen.height-30, 90, 20), buttonName))
				{
					Game.chatEnabled=true;
					PlayerPrefs.SetInt("chatEnabled", 1);
					// Fetches at once rather than waiting for the next poll.
					StartCoroutine(getLobbyChat());
				}
			}
		
			// While chat is off, only the Chat button is drawn.
			return;
		}
		
		//---shrink the scroll bar so it doesn't interefere with the bg img border of lobby chat
		GUI.skin.label.normal.textColor=Color.white;
		GUI.skin.label.richText=false;

		GUI.SetNextControlName("");
		
		if (isLobbyChat)
		{	
			// The background sits at x 0, not xpos, raised by ypos.
			GUILayout.BeginArea (new Rect (0, Screen.height-bgImg.height-ypos, bgImg.width, bgImg.height));
			GUILayout.Label(bgImg);
			GUILayout.EndArea();
			
			GUI.skin.verticalScrollbar.fixedWidth=4;
		}
		else
		{
			GUI.skin.verticalScrollbar.fixedWidth=0;
		}
		
		//---
		
		GUILayout.BeginArea (new Rect (xpos, Screen.height-chatHeight-ypos, chatWidth, chatHeight));	
		
		scrollPos = GUILayout.BeginScrollView (scrollPos);
		GUI.skin.scrollView.normal.background = Resources.Load("darkWindow") as Texture2D;

		GUI.color = Color.white;
		
		// Lobby mode shows the transcript; room mode shows stored messages, newest first.
		if (connectedToLobby) GUILayout.Label(messagesTxt);
		else
		{
			for (int i=messages.Count-1; i>=0; i--)
			{
				GUILayout.Label(messages[i]);
			}
		}
		GUILayout.EndScrollView ();
		
		// Begin a Horizontal Group
		GUILayout.BeginHorizontal ();
		
		GUI.SetNextControlName("ChatField");
		chatInput = GUILayout.TextField (chatInput, 256, GUILayout.MinWidth (chatWidth*0.9f));
		
		// '~' is the lobby line separator, so it cannot be typed.
		chatInput = Regex.Replace(chatInput, @"~", "-");

		//Track ENTER
		if (Event.current.type == EventType.KeyDown && Event.current.character == '\n')
		{
			// Enter in the focused field sends and unfocuses. Otherwise Enter focuses the field,
			// unless the field was unfocused less than 0.1 s ago.
			if (GUI.GetNameOfFocusedControl()=="ChatField")
			{
				// PhotonTargets.All includes the sender, so the sender's own line arrives through
				// the RPC as well.
				SendChat(PhotonTargets.All);
				lastUnfocusTime=Time.time;
				GUI.FocusControl ("");
				GUI.UnfocusWindow ();
			}
			else if (lastUnfocusTime < Time.time-0.1f)
			{
				GUI.FocusControl("ChatField");
			}
		}
		
		GUILayout.FlexibleSpace ();
		GUILayout.EndHorizontal ();
		
		GUILayout.EndArea();
	}

//SENDING
	public static void AddMessage(string text)
	{
		messages.Add(text);
		// Keeps the latest 50 lines by dropping the oldest.
		if (messages.Count>50) messages.RemoveAt(0);
	}

	[RPC]
	void SendChatMessage(string text, PhotonMessageInfo info)
	{
		AddMessage("[" + info.sender + "] " + text);
	}
	
	void SendChat (PhotonTargets target)
	{
		if (chatInput != string.Empty)
		{
			chatInput = Regex.Replace(chatInput, Game.badWords, "-", RegexOptions.IgnoreCase);
			
			if (connectedToLobby)
			{
				// Admins get an [ADMIN] prefix; others are tagged with phpLogin.curLevel.
				if (phpLogin.formLogin=="site_admin") myMessagesTxt+="~[ADMIN] ["+PhotonNetwork.playerName+"] "+chatInput;
				else myMessagesTxt+="~["+phpLogin.curLevel+"] ["+PhotonNetwork.playerName+"] "+chatInput;
				
				StartCoroutine(sendLobbyChat());
			}
			else photonView.RPC("SendChatMessage", target, chatInput);
				
			chatInput = string.Empty;
		}
	}
	
	/// <summary>
	/// Prefixes "[PM] " and sends to one player; in lobby mode the input is dropped unsent.
	/// </summary>
	void SendChat (PhotonPlayer target)
	{
		if (chatInput != string.Empty)
		{
			chatInput = "[PM] "+chatInput;
			
			if (connectedToLobby==false) photonView.RPC("SendChatMessage", target, chatInput);
			
			chatInput = string.Empty;
		}
		
	}

	/// <summary>
	/// Leaving a room hides the chat, except on Splash.
	/// </summary>
	void OnLeftRoom()
	{
		if (Application.loadedLevelName!="Splash")
		{
			enabled=false;
		}
	}
	
	void OnJoinedRoom()
	{
		enabled=true;
	}
	
	void OnCreatedRoom()
	{
		enabled=true;
	}
}
