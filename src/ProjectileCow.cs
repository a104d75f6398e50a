/*
 * A thrown cow, set up as a bot car on the local player's team, which explodes once and is
 * destroyed dieDelay seconds later. A timer from Start explodes it after explodeDelay. Once
 * startCheckingAreaEnemies runs, FixedUpdate also explodes it when mgProj.checkArea returns true,
 * and touching the ball or a soccer cow does too.
 */
using UnityEngine;

public class ProjectileCow : MonoBehaviour {

	public static int projCowID = 100;

	public AudioClip[] launchSounds;
	public GameObject[] hideOnExplodeObjs;
	public GameObject explosionObj;

	int id;

	mgProjectile mgProj;
	mgCar car;
	Player playerCow;
	bool isActive = false;
	bool exploded = false;
	Game g;

	private float explodeDelay = 5;
	private float dieDelay = 8;

	void Start () {
	    g = GameObject.FindObjectOfType( typeof(Game) ) as Game;
		Invoke("explode",explodeDelay);

		car = GetComponent<mgCar>();
		car.init();
		playerCow = GetComponent<Player>();

		// Shared static counter, so the first cow gets id 101 and each later one the next number.
		projCowID++;
		id = projCowID;

		playerCow.init(false, id, id);
		playerCow.isBot = true;
		playerCow.assignTeam(g.player.teamName);
		print("g.player.teamName=" + g.player.teamName);

		car.insertPlayer(playerCow);

		mgProj = GetComponent<mgProjectile>();

		if(launchSounds.Length > 0){
			AudioClip clip = launchSounds[Random.Range(0,launchSounds.Length)];
			GetComponent<AudioSource>().PlayOneShot(clip, 0.3f);
			GetComponent<AudioSource>().pitch = Random.Range(1.2f,2f);
		}

		AudioSource[] audios = this.gameObject.GetComponents<AudioSource>();
		
		foreach(AudioSource a in audios){
			a.dopplerLevel = 0;
			a.spatialBlend = 1;
		}
	}

	/// <summary>
	/// Called on release; until then FixedUpdate skips the area check.
	/// </summary>
	public void startCheckingAreaEnemies(){
		mgProj.fireCow(car);
		isActive = true;
	}

	void explode(){
		// Explodes once: the timer, the area check and collisions can each call this.
		if(exploded) return;
		exploded = true;
		// Clearing isActive stops further area checks.
		isActive = false;
		Instantiate(explosionObj,transform.position,Quaternion.identity);
		Invoke("die",dieDelay);

		foreach(GameObject o in hideOnExplodeObjs){
			o.SetActive(false);
		}
	}

	void die(){
		Destroy(this.gameObject);
	}

	void FixedUpdate () {
		if(!isActive){
			return;
		}
		if(mgProj.checkArea ()){
			explode();
		}
	}

	void OnCollisionEnter(Collision col) {
		if(col.collider.name == "SoccerBall" || col.transform.root.name == "SoccerCow"){
			explode();
		}
	}
}
