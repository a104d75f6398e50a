/*
 * Each physics step multiplies the light's intensity by dimCoef, fading it geometrically.
 */
using UnityEngine;

[RequireComponent(typeof(Light))]
public class FlashLight : MonoBehaviour {

	public float dimCoef = 0.9f;


	void FixedUpdate () {
		if(!GetComponent<Light>()) return;
		GetComponent<Light>().intensity *= dimCoef;



	}
}
