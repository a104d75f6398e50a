/*
 * For a non-empty roomName, sets up joining as a client and loads the Garage scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class uiJoinBtn : MonoBehaviour {
	public string roomName = string.Empty;

	MainMenuControler mainRef;
	MapPanel mapPanel;
	Button btn;

	// Use this for initialization
	void Start () {
		mainRef = GetComponentInParent<MainMenuControler>();
		mapPanel = GetComponentInParent<MapPanel>();
		btn = GetComponent<Button>();
		btn.onClick.AddListener(()=>clicked() );
	}
	
	void clicked () {
		if(roomName == string.Empty){
			print("WARNING: roomName is missing!");
			return;
		}

		MainMenu.pIsHost = false;
		MainMenu.pRoomName = roomName;		
		// curMap is 1-based, so map 1 reads levelNames[0].
		Game.chosenMapName = (string)Game.levelNames[mapPanel.curMap-1];

		// Shows the loading panel, then queues the Garage load after the statics above are set.
		mainRef.setCPanel( mainRef.loadingMsgPanel );
		mainRef.queueLoadLevel( "Garage", 1.0f);
	}

}
