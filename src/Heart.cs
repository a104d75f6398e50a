/*
 * Floating target that respawns ahead of the local player. When a projectile fired by the local
 * player hits it, it triggers a kill effect on the player's car, spawns a detonator and respawns.
 * It also respawns once it is over six seconds old and more than 1000 units from the player.
 */
using UnityEngine;

class Heart : MonoBehaviour {

	public GameObject detonator;
	float lifeTime;
	Game g;

	void Start () {
		g = GameObject.FindObjectOfType<Game>();
	}

    void OnCollisionEnter ( Collision col ) {
     if (col.gameObject.tag == "projectile") {
        print("ROCKET HIT!");
        if(col.gameObject.GetComponent<mgProjectile>().car.player.isPlayer) 
           explode();
     }
    }

	void FixedUpdate () {
		lifeTime += Time.deltaTime;
		if (g.player && lifeTime > 6 && Vector3.Distance(transform.position, g.player.tf.position) > 1000) die();
	}

	void explode () {
		//show explosion
		print("EXPLODE!");
		g.player.drivingCar.netcar.valentineKill();
		Instantiate(detonator, transform.position, Quaternion.identity);
		die();
	}

	void die () {
		// The clone lands 700–1099 units ahead, 300–499 up and up to 200 units to either side.
		Instantiate(gameObject, g.player.tf.position + g.player.tf.forward * (700 + Random.Range(0,400)) + new Vector3(Random.Range(-200,200),350 + Random.Range(-50,150), Random.Range(-200,200)), Quaternion.identity);
        Destroy(gameObject);
	}
}
