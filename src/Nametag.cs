/*
 * Shows a player's nickname as a screen-space UI label over their car. Awake creates the label
 * under the game canvas. Start disables the component for bots and the local player. For players
 * on another team than the local player, the label shows only while in a car or during the
 * countdown started by showEnemyTag. Otherwise it is moved off screen. Teammates' labels follow
 * the car every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class Nametag : MonoBehaviour {

    public GameObject nameTextPrefab;
    [HideInInspector] public float cShowName;
    [HideInInspector] public Text nameText;

    private float scaleCoef = 1;
    private float yPos = 10;
    private string teamName = "";

	private Transform tf;
	private Transform tfCam;
	private float sc;
	private Game g;
	private Player player;

	void Awake () {
		g = GameObject.FindObjectOfType<Game>();
		tf = transform;
		player = GetComponent<Player>();
		
		GameObject nameTextObj = (GameObject)Instantiate(nameTextPrefab);
		nameTextObj.transform.parent = g.canvasUI.transform;
		nameText = nameTextObj.GetComponent<Text>();
	}

	void Start () {
		if(Camera.main) tfCam = Camera.main.transform;

		if(player.isBot || player.isPlayer) 
			enabled = false;
			
		else 
			nameText.text = player.nickname;
	}
	
	public void assignTeam (string _teamName) {
		print ("Nametag assignTeam:"+teamName);
		teamName = _teamName;
        if(teamName == "red")
            nameText.color = new Color(1,0.3f,0.3f, 0.8f);
        else
            nameText.color = new Color(0.3f,0.3f,1, 0.8f);
	}
	
	public void showEnemyTag () {
		cShowName = 5;
	}

	void Update () {

		if(g.player && teamName != g.player.teamName) {
			// The countdown keeps running while the enemy is in a car, so it may go negative.
			if(cShowName>0 || player.isInCar) {
				cShowName -= Time.deltaTime;
			} else {
				nameText.rectTransform.position = new Vector3(0,0,-100);
				return;
			}
		}

		// Projects a point yPos units above the car along the camera's up axis.
		Vector3 v = Camera.main.WorldToScreenPoint(player.drivingCar.tf.position + g.cam.tf.up*yPos);

		// A negative z means the point is behind the camera; the label then keeps its last
		// position.
		if (v.z >= 0) {
            nameText.rectTransform.position = v;
            // Shrinks one point per 100 units of distance, e.g. 500 units gives size 17.
            nameText.fontSize = (int)(22 - player.drivingCar.distToCam * 0.01f);
		}
	}
}
