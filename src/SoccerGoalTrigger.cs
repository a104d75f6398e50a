using UnityEngine;

public class SoccerGoalTrigger : MonoBehaviour {
    Game g;
	public GameObject soccerBallObj, fireworksObj;
	public Transform resetSoccerBallPos;

	void Awake(){
		g = FindObjectOfType (typeof(Game)) as Game;
	}

	void OnTriggerEnter(Collider col){
		// The match is by object name only, so any collider with the ball's name scores.
		if (col.name == soccerBallObj.name) {
            // The score only counts on the SoccerCow map. Fireworks and the reset still run on any
            // map.
            if (Game.title == "SoccerCow"){
                Game.soccerCowScorePlayer++;
                g.updateCowScore();//zwiekszam wartosc gola o 1
            }
			fireworksObj.SetActive (true);
			// Each goal queues its own reset, so two goals within 7 seconds reset twice.
			Invoke("resetSoccerBall", 7f);//zeruj pozycje pilki
			Invoke("stopFireworks", 7f);// wylacznie efektow ognia
		}
	}

	void stopFireworks(){
		fireworksObj.SetActive (false);//wylaczanie fajerwerkow 
	}

	void Update () {
		if (Application.isEditor) {
			if (Input.GetKeyDown(KeyCode.T)) resetSoccerBall();
		}
	}

	void resetSoccerBall(){
		soccerBallObj.transform.position = resetSoccerBallPos.position;

        Object[] players = FindObjectsOfType(typeof(Player));
        foreach (Player player in players){
			if (player.drivingCar){
				// Cars land 0 to 90 units from the reset point on the x and z axes. They are never
				// placed on the negative side.
				float dx = Random.Range(0f, 90f);//laduje krowe na losowych wspolrzednych x i z
				float dz = Random.Range(0f, 90f);
				player.drivingCar.tf.position = resetSoccerBallPos.position+new Vector3(dx, 0, dz);
			}
        }
	}


}
