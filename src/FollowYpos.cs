/*
 * Each LateUpdate sets this object's local y to followObj's local y plus its parent's starting
 * local y and yOffset, minus compensateCoef times followObj's height in root space. followObj must
 * have a parent.
 */
using UnityEngine;

class FollowYpos : MonoBehaviour  {
 
	public Transform followObj;
	public float yOffset;
	public float compensateCoef = 0.5f;
	private Transform tf;
	private Vector3 localPos;
	private float difY;
	
 void Start () {
	 tf =  transform;
	 localPos = tf.position;
	 difY = followObj.parent.localPosition.y;
 }
 
 void LateUpdate () {
		 
	float tgtY = tf.root.InverseTransformPoint(followObj.position).y * compensateCoef;
	tf.localPosition = new Vector3(tf.localPosition.x, followObj.localPosition.y + difY + yOffset - tgtY, tf.localPosition.z);
 }
}
