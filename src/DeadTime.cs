using UnityEngine;

public class DeadTime : MonoBehaviour {
	public float LifeTime = 3.0f;
	// Use this for initialization
	void Start () {
		// Removes the object LifeTime seconds after it starts.
		Destroy(this.gameObject, LifeTime);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
