/*
 * Arrow button that steps through the garage cars in arrayOrder and shows the chosen one on a
 * display spot. The chosen number, the position in arrayOrder, the displayed car and the lock
 * flags are static, so the left and right arrows share one selection and one car. Awake restores
 * the saved choice, OnMouseUp steps it, and checkIfLocked sets the flags that btn_garage_Go reads.
 */
using UnityEngine;

class btn_garage_Arrow2 : MonoBehaviour
{
	static public int curChosenNum = 1;
  static public bool curChoiceLocked = false;
  static public bool curChoiceLockedRank = false;
	static int arrayNum = 1;
	public int arrowDir = 1;
	Game g;

	public Texture btnTexture;
	public Texture btnTextureOV;

	public Texture[] statsTextures;
	public Renderer statsRenderer;

	int totalTypes;

	Transform carpos;
	static public GameObject garageCar;
	static GameObject uniqueCarpos;
	public GameObject[] cars;

	public int[] arrayOrder;


	void Awake ()
	{
		curChosenNum = 1;

		totalTypes = arrayOrder.Length;

		if (PlayerPrefs.GetInt ("CarChoiceNum", 0) > 0) {
			curChosenNum = PlayerPrefs.GetInt ("CarChoiceNum");
		}

		if (Game.chosenMapName == "RingLake") {
			curChosenNum = 10;
		}

		if (Game.title == "AirWars") {
			curChosenNum = 3;
		}

		// arrayNum is 1-based; a car missing from arrayOrder leaves it at 1.
		arrayNum = 1;
		for (int i = 0; i < arrayOrder.Length; i++) {
			if (arrayOrder [i] == curChosenNum) {
				arrayNum = i+1;
				break;
			}
		}

		curChoiceLocked = false;
		checkIfLocked ();



		GetComponent<Renderer>().material.mainTexture = btnTexture;
		g = FindObjectOfType(typeof(Game)) as Game;
    carpos = GameObject.Find ("carpos").transform;

		// Only the first arrow to wake builds the car, since garageCar is shared.
		if (!garageCar) {
			createGarageCar ();
		}
		
    g.setChosenCarNum(curChosenNum);
	}

	void setPos ()
	{
    

		if (GameObject.Find ("carpos" + garageCar.GetComponent<mgCar>().carTypeNum)) {
			uniqueCarpos = GameObject.Find ("carpos" + garageCar.GetComponent<mgCar>().carTypeNum);

      if(uniqueCarpos != null) {
        garageCar.transform.position = uniqueCarpos.transform.position;
        garageCar.transform.rotation = uniqueCarpos.transform.rotation;
      }

		}
  }

	void OnMouseUp ()
	{
		GetComponent<Renderer>().material.mainTexture = btnTexture;

		arrayNum += arrowDir;

		// Wraps around: with 5 entries, stepping left from 1 gives 5 and stepping right from 5
		// gives 1.
		if (arrayNum < 1) {
			arrayNum = totalTypes;
		} else if (arrayNum > totalTypes) {
			arrayNum = 1;
		}

		curChosenNum = arrayOrder [arrayNum-1];

		Destroy (garageCar);
		createGarageCar ();
    checkIfLocked();
    
    // Locked cars are displayed but not handed to Game.
    if(!curChoiceLocked){
      g.setChosenCarNum(curChosenNum);
    }
    
	}

  void checkIfLocked()
  {
    curChoiceLockedRank = false;
    curChoiceLocked = false;

    print("curChosenNum=" + curChosenNum);
    print("Game.reqRankCars.Length=" + Game.reqRankCars.Length);

    if (Game.reqRankCars[curChosenNum-1] > 0)
    { //does it require Rank >0?
      // Example with a required rank of 3: a rank of 0 or 5 locks the car, and a rank of 2 does
      // not.
      if (Game.curRank == 0 || Game.curRank > Game.reqRankCars[curChosenNum - 1])
      { //player's rank is 0, or larger than required
        curChoiceLockedRank = true;
        curChoiceLocked = true;
      }
    }

    if (Game.curPlayerLevel < Game.reqLevelCars[curChosenNum - 1])
    {
      curChoiceLocked = true;
    }

    // This level value marks a car that btn_garage_Go labels Coming Soon, and it locks the car
    // whatever the player's level.
    if (Game.reqLevelCars[curChosenNum - 1] == 999999)
    {
      curChoiceLocked = true;
    }

    // One specific login clears both locks.
    if (Game.login == "devtester")
    {
      curChoiceLocked = false;
      curChoiceLockedRank = false;
    }

    Game.curChoiceLocked = curChoiceLocked;
  }

	void createGarageCar ()
	{
		// cars is indexed by car number minus one; setPos then moves the car to a spot named
		// carpos plus its type number, if one exists.
		garageCar = Instantiate(cars[curChosenNum-1], carpos.position, carpos.localRotation) as GameObject;
		garageCar.GetComponent <mgCar> ().init ();
		setPos ();
	}

	void OnMouseEnter ()
	{
		GetComponent<Renderer>().material.mainTexture = btnTextureOV;
	}

	void OnMouseExit ()
	{
		GetComponent<Renderer>().material.mainTexture = btnTexture;
	}

}
