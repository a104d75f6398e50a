/*
 * A cow bot's gun picks the player or the soccer ball each frame, fires only when facing it, then
 * waits out a cooldown.
 */
using UnityEngine;

public class mgGunCow : mgGun {
	SoccerCow cow;
	
	Transform soccerBallT;
	
	void Start () {
		cow = GetComponent<SoccerCow>();

		soccerBallT = GameObject.Find("SoccerBall").transform;
	}

	void Update () {

		if(g.player == null){
			return;
		}

		if (car.player.isBot) {
			if(!car.isActive || car.player.secsSinceKilled < g.spawnProtectionSecs){
				return; //don't shoot until killed player sits out
			}
		}

		float dist = Vector3.Distance(tf.position,g.player.tf.position);

		isFiring = false;
		// The player is chosen with chance 90/(dist*health): dist 200 and health 1 give 45%, and
		// below 90 it is certain.
		if (Random.Range(0,dist * car.health)<90) {
			Vector3 normPToTarget = (g.player.tf.position - car.tf.position).normalized;
			float dot = Vector3.Dot (tf.forward, normPToTarget);
			// A dot above 0.7 means within about 45 degrees of the gun's forward.
			if (dot > 0.7){
				isFiring = true;
				Vector3 playerVelocity = g.player.drivingCar.rb.velocity;
				float coef = Random.Range(enemyFireAheadCoef, enemyFireAheadCoef*3);
				aimPos = g.player.tf.position + playerVelocity*coef + g.player.tf.forward*dist*coef;
				aimPos.y = g.player.tf.position.y + 1;
			}

		}else{
			Vector3 normPToTarget = (soccerBallT.position - car.tf.position).normalized;
			float dot = Vector3.Dot (tf.forward, normPToTarget);
			if (dot > 0.7){
				isFiring = true;
				aimPos = soccerBallT.position;
			}
		}
		
		if (cShootLock > 0){
			// Counts down 60 per second, so fireRate is in frames at 60 fps.
			cShootLock -= 60.0f*Time.deltaTime;
		}
		
		if (isFiring && cShootLock<=0) {

			shoot();
			
			cShootLock = fireRate;
		}
	}

}
