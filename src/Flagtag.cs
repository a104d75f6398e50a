/*
 * Draws a 22-pixel icon at this object's screen position while the game is active and the object
 * sits ahead of the main camera, 300 or more units away.
 */
using UnityEngine;

class Flagtag : MonoBehaviour {

	private Game g;
	private Transform tf;
	private Vector2 screenPos;
	public Texture icon;

	void Awake () {
		g = FindObjectOfType(typeof(Game)) as Game;
		tf = transform;
	}

	void OnGUI () {
		if(!g.gameActive){return;}
		if(Vector3.Distance(tf.position, Camera.main.transform.position) < 300){return;}

		if(Camera.main.transform.InverseTransformPoint(tf.position).z > 0){
			screenPos = Camera.main.WorldToScreenPoint(tf.position);
			GUI.DrawTexture(new Rect(screenPos.x, Screen.height - screenPos.y, 22, 22), icon);
		}
	}
}
