/*
 * Lifts itself 10 local units above its parent's origin, then draws a 22-pixel icon there while
 * the game is active and the point is ahead of the main camera and 300 or more units away.
 */
using UnityEngine;

class Basetag : MonoBehaviour {

	private Game g;
	private Transform tf;
	private Vector2 screenPos;
	public Texture icon;

	void Awake () {
		g = FindObjectOfType(typeof(Game)) as Game;
		tf = transform;
		tf.localPosition = Vector3.zero;
		tf.Translate(0, 10, 0);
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
