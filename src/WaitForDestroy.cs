/*
 * Destroys its object lifeTime seconds after Awake. With relativeToDistance, each unit beyond 20
 * from the main camera cuts 0.01 s (at 50 units, 2 s becomes 1.5 s), and a result under 1 s means
 * the object is destroyed at once.
 */
using UnityEngine;

public class WaitForDestroy : MonoBehaviour
{
	public bool relativeToDistance = true;
	public float lifeTime = 2f;
	


	private void Awake()
	{
		if (relativeToDistance)
		{
			float distanceFromCam = Vector3.Distance(transform.position,Camera.main.transform.position);
			if(distanceFromCam>20) {
				lifeTime -= distanceFromCam*(1/100f);
			}

			if(lifeTime< 1)
				lifeTime = 0;

		}
		Destroy(gameObject,lifeTime);
		
	}
}
