/*
 * Drives the main menu as a set of panels, one of them current at a time, swapped by a short
 * slide. Start picks the first panel from the login state and Game.returnToLobbyState, or asks for
 * a name through InteropEventDispatcher. The start methods set Game's mode flags before showing a
 * map panel. Online play without a login first runs phpLogin and then polls for success. After
 * Start, panel changes go through setCPanel, which runs one slide coroutine at a time and records
 * the result in cPanel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MainMenuControler : MonoBehaviour
{
	public RectTransform mainPanel, mapPanel,mapPanelMP, msgPanel, loadingMsgPanel, settingsPanel, loadPanel, namePanel;
	public RectTransform cPanel;
	private RectTransform fromPanel,toPanel;
	/// <summary>
	/// True while slidePanels runs; setCPanel drops any request made meanwhile.
	/// </summary>
	private bool _isAnimating;
	public bool isAnimating {
		get{
			return _isAnimating;
		}
	}
	public MainMenu mainMenu;
	
	
	public void Start()
	{
		bool autologin = false;
		// An existing login returns early, so the off-screen offsets and the name-input hookup
		// below run only for a fresh session.
		if (phpLogin.logged) {
			if (Game.returnToLobbyState == "offline") {
				startSingleplayerGame();
			}
			else if (Game.returnToLobbyState == "online") {
				startOnlineGame();
			}
			else {
				mainPanel.gameObject.SetActive(true);
			}
			autologin = true;
			return;
		}
		else {
			// A saved name and nickname log in without asking; otherwise the name panel is
			// requested below.
			if (PlayerPrefs.GetString("name",string.Empty) != string.Empty && PlayerPrefs.GetString("nickname") != string.Empty) {
				phpLogin.assignLogin(PlayerPrefs.GetString("name"),PlayerPrefs.GetString("nickname"));
				autologin=true;
			}
		}
		Game.returnToLobbyState = string.Empty;
		
		// Each side panel is parked one width to the left, which is where slidePanels starts an
		// incoming panel.
		loadPanel.localPosition = new Vector3(-loadPanel.rect.width,0,0);
		settingsPanel.localPosition = new Vector3(-settingsPanel.rect.width,0,0);
		namePanel.localPosition = new Vector3(-namePanel.rect.width,0,0);
		cPanel = mainPanel;
		if(! autologin) {
			InteropEventDispatcher.getInstance().ShowNameInputEvent += doShowNameInput;
			InteropEventDispatcher.getInstance().dispatchShowNameInputEvent();
		} else {
			mainPanel.gameObject.SetActive(true);
		}
	}

	public void startSingleplayerGame(){
		print("startSingleplayerGame");
		Game.returnToLobbyState = "offline";
		Game.isSinglePlayer = true;
		Game.upgradesEnabled = true;

		setCPanel(mapPanel);
		
	}
	
	public void startOnlineGame(){
		print("startOnlineGame");
		Game.returnToLobbyState = "online";
		Game.isSinglePlayer = false;
		Game.upgradesEnabled = false;
		Game.chosenPhase = 1;
		
		
		if(phpLogin.logged){
			setCPanel(mapPanelMP);
		} else {
			setCPanel(loadingMsgPanel);
			// For online login, the password is the player's own secret that assignLogin saved.
			phpLogin.formPassword = PlayerPrefs.GetString(PlayerPrefs.GetString("name")+phpLogin.formNickname+"-password");
			GameObject.Find("Photon").GetComponent<phpLogin>().startLogin();
			StartCoroutine(openMapPanelAfterLogin());
		}
	}


	IEnumerator openMapPanelAfterLogin(){
		float timeWaited=0;
		// Each pass adds 0.1 to the counter, so it counts polls rather than real time; after about
		// 50 unanswered polls, some 5 seconds, it falls back to the main panel.
		while(! phpLogin.logged){
			timeWaited += 0.1f;
			if(timeWaited > 5) // WAITED 5 sec
			{
				setCPanel(mainPanel);
				yield break;
			}
			
			yield return new WaitForSeconds(0.1f);
		}
		setCPanel(mapPanelMP);
	}
	
	
	void backToMenuButtonClicked()
	{
		setCPanel(mainPanel);
	}

	public void showConnectError(string msg)
	{
		print("TODO showConnectError:" + msg);
		setCPanel(msgPanel);
	}
	void doShowNameInput()
	{
		setCPanel(namePanel);
	}
	
	public void queueLoadLevel (string levelName, float _delay) {
		StartCoroutine(startLoadLevel(levelName,_delay));
	}
	IEnumerator startLoadLevel (string levelName,float _delay) {
		yield return new WaitForSeconds(_delay);
		Application.LoadLevel(levelName);
	}
	
	public void setCPanel(RectTransform panel)
	{
		// Requests made during a slide are dropped, not queued.
		if(_isAnimating)
		{
			return;
		}


		if(panel == null){
			print("WARNING: panel is null> "+panel);
			return;

		}
		fromPanel = cPanel;
		toPanel = panel;
		toPanel.gameObject.SetActive(true);
		// Init runs every time a panel is shown, before it slides in.
		MenuPanelBase panelBase = toPanel.GetComponent<MenuPanelBase>();
		if(panelBase != null)
			panelBase.Init();
		StartCoroutine(slidePanels(toPanel.rect.width));
	}
	IEnumerator slidePanels(float width)
	{
		_isAnimating = true;
		// t rises by four times the frame time, so a slide takes about a quarter second; with
		// width 800 at t = 0.5 the outgoing panel is at x 400 and the incoming one at -400.
		for(float t = 0; t < 1; t += Time.deltaTime * 4)
		{
			setFromPanelX(t * width);
			setToPanelX((t - 1) * width);
			yield return null;
		}
		// The loop stops short of t = 1, so the incoming panel is snapped to 0; the outgoing one
		// is hidden in doneAnim instead.
		setToPanelX(0);
		doneAnim();
	}
	void setFromPanelX(float val)
	{
		fromPanel.localPosition = new Vector3(val,0,0);
	}
	void setToPanelX(float val)
	{
		toPanel.localPosition = new Vector3(val,0,0);
	}

	void doneAnim()
	{
		_isAnimating = false;
		cPanel.gameObject.SetActive(false);
		cPanel = toPanel;
	}
	
}
