using UnityEngine;
using System.Collections.Generic;

public class Explosion : MonoBehaviour {
	
	public AudioClip[]	Sounds;
	public int		Force 	= 3000;
	public int		Radius  = 50;
	
	// Use this for initialization
	void Start () {
		Vector3 explosionPos = transform.position;
		Collider[] Colliders = Physics.OverlapSphere(explosionPos, Radius);
		
		if (Sounds.Length > 0){
			AudioSource.PlayClipAtPoint(Sounds[Random.Range(0, Sounds.Length)], transform.position );
		}
		
		// Each rigidbody is pushed once, however many of its colliders are in range.
		HashSet<Rigidbody> pushed = new HashSet<Rigidbody>();
		foreach(Collider c in Colliders){
			// At least 1, so a collider at the centre (a distance of 0) gets Force, not an infinite one.
			float d = Mathf.Max(Vector3.Distance(transform.position, c.transform.position), 1f);
			if(c.transform.root.tag == "Player"){
				// Multiplying distance by a million makes Force/d almost zero, so Player objects
				// barely move.
				d = d * 1000000;
			}else if(c.transform.root.tag == "Enemy"){
				mgCar car = c.transform.root.GetComponent<mgCar>();
				if(car){
					// With Force 3000 this is 0.006 per collider, so a car with several colliders
					// in range loses it several times.
					car.addHealth(  -(float)Force * 0.000002f);
				}
			}
			if(c.GetComponent<Rigidbody>() && pushed.Add(c.GetComponent<Rigidbody>())){
				c.GetComponent<Rigidbody>().AddExplosionForce(Force/d, explosionPos, Radius, 0);
			}
			if(c.transform.root.GetComponent<Rigidbody>() && pushed.Add(c.transform.root.GetComponent<Rigidbody>())){
				c.transform.root.GetComponent<Rigidbody>().AddExplosionForce(Force/d, explosionPos, Radius, 0);
			}
			
		}

		AudioSource[] audios = this.gameObject.GetComponents<AudioSource>();
		
		foreach(AudioSource a in audios){
			a.dopplerLevel = 0;
			a.spatialBlend = 1;
		}
	}
}
