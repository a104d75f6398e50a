/*
 * Right-click on an active car starts a launch: a projectile spawns at launchPos, the animation
 * plays, and its release is scheduled releaseTimeProjectile seconds later. Until then Update holds
 * the projectile on launchPos with zero velocity, and ReleaseProjectile then throws it. Once the
 * animation stops, both flags clear so the next click can launch.
 */
using UnityEngine;

public class Catapult : MonoBehaviour {

	private bool isLaunching = false;
	private bool projectileReleased = false;
	private bool isLookAtCamProjectile = false;
	public GameObject projectileObj = null;
	private GameObject launchingProjectile = null;
	public Transform launchPos;
	public float releaseTimeProjectile = 3.0f;
	public float launchForce = 10.0f; 
	public Animation anim;
	public Vector3 launchForceDirect = Vector3.zero; //direction that projectile flies up
	private mgCar car;

	void Start () {
		car = transform.root.GetComponent<mgCar>();
	}

	void Update () {
		if (!car.isActive) return;

		if (!isLaunching && Input.GetMouseButtonDown (1)) {
			beginLaunch ();
		} else if (!anim.isPlaying) {
			isLaunching = false;
			projectileReleased = false;
		} 

		
		if (isLaunching && !projectileReleased && launchingProjectile != null) {
			launchingProjectile.transform.position = launchPos.position;
			launchingProjectile.transform.rotation = launchPos.rotation;

			if (isLookAtCamProjectile) {
				launchingProjectile.transform.LookAt (Camera.main.transform.position);
			}

			// Zeroed each frame so gravity builds no speed while the projectile rides along.
			launchingProjectile.GetComponent<Rigidbody>().velocity = new Vector3(0,0,0);

		}
	}

	void beginLaunch(){
		projectileReleased = false;
		isLaunching = true;

		anim.Stop ();
		anim.Play ();

		launchingProjectile = Instantiate (projectileObj, launchPos.position, launchPos.rotation) as GameObject;

		Invoke("ReleaseProjectile",releaseTimeProjectile);

		// These rotations build up on launchPos for later launches: half the time it faces the
		// camera, tilted -90 on x; otherwise it yaws 5 to 59 degrees.
		if (Random.Range (0, 1.0f) > 0.5f) {
			launchPos.LookAt (Camera.main.transform.position,Vector3.up);
			launchPos.Rotate (-90, 0, 0);

			//launch again while looking towards player
		}else {
			launchPos.Rotate (0, Random.Range (5, 60), 0);
			//launch again while looking different direction
		}
	}

	void ReleaseProjectile(){
		if (launchingProjectile != null) {

			//projectile flies up in the sky with some direction
			launchingProjectile.GetComponent<Rigidbody>().velocity =  transform.root.GetComponent<Rigidbody>().velocity; 
			// Scaled by mass and launchForce: direction (0,1,0), forward (0,0,1), mass 2 and force
			// 10 give (0,20,20).
			launchingProjectile.GetComponent<Rigidbody>().AddForce((launchForceDirect + transform.root.forward) * launchingProjectile.GetComponent<Rigidbody>().mass * launchForce);
			launchingProjectile.GetComponent<Rigidbody>().AddTorque(new Vector3(Random.Range(0f,1000f),0,0));
			//apply spin for drop to happen randomly at some point

			if(launchingProjectile.GetComponent<ProjectileCow>()){
				print("startCheckingAreaEnemies");
				launchingProjectile.GetComponent<ProjectileCow>().startCheckingAreaEnemies();
			}
		}
		projectileReleased = true;
	}
}
