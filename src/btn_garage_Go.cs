/*
 * Start button of the garage. While the shared car choice is locked it shows a locked texture and
 * a reason, and otherwise it starts the chosen map. Update reads btn_garage_Arrow2's static lock
 * flags every frame and sets msg, which OnGUI draws. OnMouseUp hides both arrows and itself, then
 * loads Splash from the Profile scene or asks the Photon object to load the chosen map.
 */
using UnityEngine;


class btn_garage_Go : MonoBehaviour
{
	bool debugMode = false; // Make false for Live

  Game g;

	public Texture btnTexture;
	public Texture btnTextureOV;
  public Texture btnTextureLocked;

	//do not touch from here
	public GameObject leftArrow;
	public GameObject rightArrow;
	public GUISkin customSkin;

	string msg = string.Empty;
	// until here

	void Start()
	{
		GetComponent<Renderer>().material.mainTexture = btnTexture;
    g = FindObjectOfType(typeof(Game)) as Game;

		// In debug mode the garage is skipped: the main camera is turned off and the map load
		// starts right away.
		if(debugMode){
			Camera.main.enabled = false;
			GameObject.Find("Photon").SendMessage("loadChosenMap");
			
		}else{
			if(GameObject.Find("screen_bg")) GameObject.Find("screen_bg").GetComponent<Renderer>().enabled = false;
		}


	}

	void OnMouseEnter()
	{
		GetComponent<Renderer>().material.mainTexture = btnTextureOV;
	}
	
	void OnMouseExit()
	{
		GetComponent<Renderer>().material.mainTexture = btnTexture;
	}

  void Update()
  {
    if (btn_garage_Arrow2.curChoiceLocked)
    { //choice is LOCKED
      GetComponent<Renderer>().material.mainTexture = btnTextureLocked;
			if(btn_garage_Arrow2.curChoiceLockedRank){
				msg = "Locked Until Rank " + Game.reqRankCars[btn_garage_Arrow2.curChosenNum-1];
			}else{
				msg = "Locked Until Level " + Game.reqLevelCars[btn_garage_Arrow2.curChosenNum-1];
			}
			// Checked last, so this text replaces the rank or level message.
			if(Game.reqLevelCars[btn_garage_Arrow2.curChosenNum-1] == 999999){
				msg = "Coming Soon!";
			}

    }
    else
    {
      // choice is UNLOCKED
      if (GetComponent<Renderer>().material.mainTexture == btnTextureLocked)
      { // back to On state
        GetComponent<Renderer>().material.mainTexture = btnTexture;
        msg = null;
      }

    }

  }

	void OnMouseUp ()
	{
    if (!btn_garage_Arrow2.curChoiceLocked)
    {
      GetComponent<Renderer>().material.mainTexture = btnTexture;


        if(GameObject.Find("screen_bg")) GameObject.Find("screen_bg").GetComponent<Renderer>().enabled = true;

      // Renderers and colliders are turned off so the arrows and this button can no longer be seen
      // or clicked during the load.
      leftArrow.GetComponent<Renderer>().enabled = false;
      leftArrow.GetComponent<Collider>().enabled = false;
      rightArrow.GetComponent<Renderer>().enabled = false;
      rightArrow.GetComponent<Collider>().enabled = false;

      this.gameObject.GetComponent<Renderer>().enabled = false;
      this.gameObject.GetComponent<Collider>().enabled = false;
      
      if (Application.loadedLevelName == "Profile")
      {
        GameObject.Find("LoadingImg").GetComponent<Renderer>().enabled = true;
        Application.LoadLevel("Splash");
      }
      else
      {
        if (GameObject.Find("screen_title")) GameObject.Find("screen_title").GetComponent<Renderer>().enabled = true;
        GameObject.Find("Photon").SendMessage("loadChosenMap");
      }
    }
  }

	void OnGUI()
	{
		if (msg != null)
		{

			// Draws msg three times at two-thirds of the screen height: a dark copy offset down
			// and right, a light copy offset up and left, then the red text on top, giving a
			// shadow and a highlight edge.
			GUI.skin = customSkin;
			GUIStyle buttonOFF = GUI.skin.GetStyle("huge");
			float borderLeft = 4;
			float borderVert = Screen.height * 0.67f;
			Rect box;

			box = new Rect(borderLeft + 2, borderVert + 2, Screen.width, Screen.height);
			buttonOFF.normal.textColor = new Color(.15f, .1f, .1f);
			GUI.Label(box, msg, buttonOFF);

			box = new Rect(borderLeft - 2, borderVert - 2, Screen.width, Screen.height);
			buttonOFF.normal.textColor = new Color(1f, .6f, .6f);
			GUI.Label(box, msg, buttonOFF);
			box = new Rect(borderLeft, borderVert, Screen.width, Screen.height);
			buttonOFF.normal.textColor = new Color(1f, .2f, .2f);
			GUI.Label(box, msg, buttonOFF);
		}
	}

}
