/*
 * Main menu buttons: new game or continue, and online, hand off to MainMenuControler's start
 * methods; settings and load open their panels; exit quits.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainPanel : MenuPanelBase 
{
	
	public Button
		settingsButton,
			loadButton,
			newGame,
			continueButton,
			multiPlayerButton,exitButton;

	public MainMenuControler mainRef;
	
	
#region Monobehaviour
	void Start()
	{
		newGame.onClick.AddListener(()=>newGameClicked());
		settingsButton.onClick.AddListener(()=>doSettingsClick());
		multiPlayerButton.onClick.AddListener(()=>onlineGameClicked());
		loadButton.onClick.AddListener(()=>doLoadClick());
		exitButton.onClick.AddListener(()=>exitButtonClicked());
		
		// A positive race count saved under the current login swaps New Game for Continue, and
		// both lead to the same single-player start.
		if(PlayerPrefs.GetInt(phpLogin.formLogin+"-numberOfRacesDone") > 0){
			newGame.gameObject.SetActive(false);
			continueButton.gameObject.SetActive(true);
			continueButton.onClick.AddListener(()=>continueClicked());
		} else {
			continueButton.gameObject.SetActive(false);
			newGame.gameObject.SetActive(true);
		}
	}


	void continueClicked () {
		mainRef.startSingleplayerGame();
	}
	void newGameClicked()
	{
		mainRef.startSingleplayerGame();
	}
	
	void onlineGameClicked()
	{
		mainRef.startOnlineGame();
	}

	void exitButtonClicked()
	{
		Application.Quit();
	}
	void doSettingsClick()
	{
		mainRef.setCPanel(mainRef.settingsPanel);
	}
	void doLoadClick()
	{
		mainRef.setCPanel(mainRef.loadPanel);
	}

#endregion
}
