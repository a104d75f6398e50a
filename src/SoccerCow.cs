using UnityEngine;

public class SoccerCow : MonoBehaviour {
	public float speed = 10.0f;
	public static int cowID = 1;
	
	GameObject target;
	Transform targetTF;
	
	Transform tf;
	Rigidbody rb;
	int id;
	mgCar car;
	Player playerCow;
	
	void Start () {
		tf = transform;
		rb = GetComponent<Rigidbody>();
		
		car = GetComponent<mgCar>();
		car.init();
		playerCow = GetComponent<Player>();
		
		// Shared counter; the first cow gets id 2. A destroyed cow gives its id back, so the
		// cows of a map loaded again count from 2 too.
		cowID++;
		id = cowID;
		
		playerCow.init(false, cowID, cowID);
		playerCow.isBot = true;
		playerCow.assignTeam("red");
		car.insertPlayer(playerCow);
		
		car.spawnPos = new GameObject().transform;
		car.spawnPos.position = car.tf.position;
		car.spawnPos.rotation = car.tf.rotation;
		
		// Each later cow is 2 slower: id 2 gives 6, id 3 gives 4, id 5 gives 0.
		speed -= id*2;
		
		// Even ids chase the player (found in FixedUpdate), odd ids chase the ball.
		if(id%2!=0){
			target = GameObject.Find("SoccerBall");
			targetTF = target.transform;
		}
	}
	
	void OnDestroy () {
		cowID--;
	}
	
	void FixedUpdate () {
		// Online the player's car is instantiated only once the room is joined, after the cows start.
		if(targetTF == null){
			target = GameObject.FindGameObjectWithTag("Player");
			if(target == null) return;
			targetTF = target.transform;
		}
		Quaternion lastRotation = tf.rotation;
		
		tf.LookAt(targetTF.position);
		// Slerp clamps t to 1, so this turns fully toward the target every step.
		tf.rotation = Quaternion.Slerp(lastRotation,tf.rotation,5.0f);
		
		rb.AddRelativeForce(0,0,rb.mass * speed);
		
		if(rb.velocity.y > 0){
			rb.AddForce(0,-rb.mass * speed * 0.8f,0);
		}
	}
}
