/*
 * Each physics step the camera faces the origin and moves sideways and forward. It speeds up while
 * z is negative, then sets readyForLogo and slows by 2% per step.
 */
using UnityEngine;

class mgMarsCamOrbit : MonoBehaviour
{
	public GameObject mars;
	public GameObject flare;

  [HideInInspector]
	public bool readyForLogo = false;

	Transform tf;
	float vel = 0;

	void Start ()
	{
		tf = transform;
	}

	void FixedUpdate ()
	{

		if (tf.position.z < 0) {
			vel += 0.0004f;
		} else {
			readyForLogo = true;
			vel *= 0.98f;
		}
		tf.LookAt (Vector3.zero);
		tf.Translate (vel * 4, 0, vel * 4);

		mars.transform.RotateAroundLocal (new Vector3 (0, 1f, 0), 0.1f * Time.deltaTime);
	}
}
