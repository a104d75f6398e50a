/*
 * Disables collisions at start for bodies farther than 150 units times qualityLevel from the main
 * camera.
 */
using UnityEngine;

public class CullRB : MonoBehaviour {
	void Start(){
		if(Vector3.Distance(transform.position, Camera.main.transform.position) > 150.0f * Game.qualityLevel)GetComponent<Rigidbody>().detectCollisions = false;
	}
}
