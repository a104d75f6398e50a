/*
 * Lets the player pick a map and a phase before starting a race. Map and phase choices are saved
 * in PlayerPrefs under keys built from phpLogin.formLogin, with the map number added for phases,
 * and are restored in Start. In single player, checkLock locks maps by races done and
 * checkLockPhase locks phases by phases completed, and both switch the go button. goClicked then
 * hosts a random room and loads the Garage scene after one second.
 */
using UnityEngine;
using UnityEngine.UI;


public class MapPanel : MenuPanelBase {

	public Button newRoomBtn,exitButton, arrowL, arrowR;
	public GameObject lockTxt,lockTxtPhase, phaseDescriptionTxt;
	public GameObject[] roomBtns;
	public GameObject[] phaseBtns;
	public MainMenuControler mainRef;
	public GameObject[] mapScreens;
	/// <summary>
	/// Map numbers run from 1 to totalMaps; mapScreens and Game.levelNames are indexed with curMap
	/// - 1.
	/// </summary>
	private int totalMaps;
	public int curMap = 1;
	private int prevMapSelected=1, prevPhaseSelected=1;
	public int curPhase = 1;
	private bool curMapLocked = false;

	void Start () {
		
		totalMaps = mapScreens.Length;

		prevMapSelected = PlayerPrefs.GetInt(phpLogin.formLogin+"-prevMapSelected",1);

		// Each shiftMap step also saves the map, sets Game.chosenMapName and reapplies the locks,
		// so restoring the saved map goes through the same path as the arrow buttons.
		while (curMap != prevMapSelected) {
			shiftMap(1);
		}
		// Before the phase below, whose lock must stay on the go button of an unlocked map.
		checkLock();
        
		// If there are any phase buttons, at least three are wired; a fourth is optional.
		if(phaseBtns.Length >0){
			(phaseBtns[0].GetComponent(typeof(Button)) as Button).onClick.AddListener(() => { setPhase(1);});
			(phaseBtns[1].GetComponent(typeof(Button)) as Button).onClick.AddListener(() => { setPhase(2);});
			(phaseBtns[2].GetComponent(typeof(Button)) as Button).onClick.AddListener(() => { setPhase(3);});

			if(phaseBtns.Length > 3)
				(phaseBtns[3].GetComponent(typeof(Button)) as Button).onClick.AddListener(() => { setPhase(4);});
			setPrevPhase();
		}
		
		exitButton.onClick.AddListener(()=>exitButtonClicked());
		newRoomBtn.onClick.AddListener(()=>goClicked());
		arrowL.onClick.AddListener(()=>shiftMapL());
		arrowR.onClick.AddListener(()=>shiftMapR());
		
		foreach(GameObject screenTrack in mapScreens) {
			screenTrack.SetActive(false);
		}
		
		mapScreens[curMap-1].SetActive(true);
		
		// Room buttons start hidden; Update shows the go button only while none of them is active.
		if(roomBtns.Length > 0) {
			foreach(GameObject roomBtn in roomBtns) {
				roomBtn.SetActive(false);
			}
		}
	}

	void setPrevPhase () {
		prevPhaseSelected = PlayerPrefs.GetInt(phpLogin.formLogin+curMap+"-prevPhaseSelected",1);
		setPhase(prevPhaseSelected);
	}
	
	void setPhase (int newPhase) {
		foreach(GameObject phaseBtn in phaseBtns) {
			phaseBtn.transform.FindChild("selectedBG").gameObject.SetActive(false);
		}
		
		curPhase = newPhase;
		// A phase above the button count falls back to 1, for example a saved phase 4 on a map
		// with three buttons.
		if(curPhase > phaseBtns.Length)
			curPhase = 1;

		phaseBtns[curPhase-1].transform.FindChild("selectedBG").gameObject.SetActive(true);

		Game.chosenPhase = curPhase;
		PlayerPrefs.SetInt(phpLogin.formLogin+curMap+"-prevPhaseSelected",curPhase);


		// A locked phase or a locked map shows no description.
		if(checkLockPhase()) {
			phaseDescriptionTxt.GetComponent<Text>().text = string.Empty;
		} else {
			string phaseDesc = string.Empty;
			switch (curPhase) {
				case 1 :
					phaseDesc = "Finish primul!";
					break;
				case 2 :
					phaseDesc = "Distruge toate masinile inainte linia de sosire!";
					break;
				case 3 :
					phaseDesc = "Distruge seful Înainte de linia de sosire!";
					break;
				case 4 :
					phaseDesc = "Roam gratuit!" ;
					break;
			}
			phaseDescriptionTxt.GetComponent<Text>().text = phaseDesc;
		}

	}



	bool checkLockPhase () {
		// On a locked map checkLock has already disabled the go button, so this only hides the
		// phase lock text.
		if(curMapLocked){
			lockTxtPhase.SetActive(false);
			return true;
		}
		bool lockIt = false;
		int phasesCompleted = PlayerPrefs.GetInt(phpLogin.formLogin+curMap+"-phasesCompleted",0);
		// Phase n needs n - 1 phases completed on this map: with 1 completed, phases 1 and 2 are
		// open and phase 3 is locked.
		if(phasesCompleted < curPhase - 1)
			lockIt = true;

		newRoomBtn.interactable = ! lockIt;
		lockTxtPhase.SetActive(lockIt);
		return lockIt;
	}
	
	// Update is called once per frame
	void Update () {
		
		if(roomBtns.Length > 0) {
			int roomsDetected = 0;
			foreach(GameObject roomBtn in roomBtns) {
				if(roomBtn.GetActive())
					roomsDetected++;
			}
			if(roomsDetected>0) {
				if(newRoomBtn.gameObject.GetActive()){
					newRoomBtn.gameObject.SetActive(false);
				}
			} else {
				if(! newRoomBtn.gameObject.GetActive()){
					newRoomBtn.gameObject.SetActive(true);
				}
			}
		}
	}
	
	void shiftMapR() {
		shiftMap(1);

	}
	void shiftMapL() {
		shiftMap(-1);
	}
	
	void shiftMap(int dir) {
		mapScreens[curMap-1].SetActive(false);
		curMap += dir;
		
		// Stepping wraps around: left from map 1 goes to totalMaps, and right from the last map
		// goes to 1.
		if(curMap < 1)
			curMap = totalMaps;
		if(curMap > totalMaps)
			curMap = 1;
		
		mapScreens[curMap-1].SetActive(true);
		Game.chosenMapName = (string) Game.levelNames[curMap-1];
		
		PlayerPrefs.SetInt(phpLogin.formLogin+"-prevMapSelected",curMap);
		checkLock();

		if(phaseBtns.Length >0) {
			setPrevPhase();
		}

	}


	void checkLock()
	{
		if(Game.isSinglePlayer) {
			curMapLocked = false;
			int racesDone = PlayerPrefs.GetInt(phpLogin.formLogin+"-numberOfRacesDone",0);
			// Map n needs n - 1 races done: with 2 done, maps 1 to 3 are open and map 4 is locked.
			// Outside single player, curMapLocked keeps its last value.
			if(racesDone < curMap-1) {
				curMapLocked = true;
			}

			foreach(GameObject phaseBtn in phaseBtns){
				phaseBtn.gameObject.SetActive(! curMapLocked);
				transform.FindChild("lineBG").gameObject.SetActive(! curMapLocked);
			}
				


			newRoomBtn.interactable = ! curMapLocked;
			
			lockTxt.SetActive(curMapLocked);

		}
	}


	void goClicked() {
		MainMenu.pIsHost = true;
		// Random.Range with ints excludes the upper bound, so room numbers run from 1000 to 9998.
		MainMenu.pRoomName = "Room "+UnityEngine.Random.Range(1000,9999);
		print ("goClicked() ASSIGN MainMenu.pRoomName:"+MainMenu.pRoomName);

		Game.chosenMapName =  (string) Game.levelNames[curMap-1];
		mainRef.setCPanel(mainRef.loadingMsgPanel);
		
		mainRef.queueLoadLevel("Garage",1);
	}

	void exitButtonClicked()
	{
		mainRef.setCPanel(mainRef.mainPanel);
	}
	
}
