using UnityEngine;

public class Explosion : MonoBehaviour {
	
	public AudioClip[]	Sounds;
	public int		Force 	= 3000;
	public int		Radius  = 50;
	
	// Use this for initialization
	void Start () {
		Vector3 Explode = transform.position;
		Collider[] Colliders = Physics.OverlapSphere(Explode, Radius);
		
		if (Sounds.Length > 0){
			AudioSource.PlayClipAtPoint(Sounds[Random.Range(0, Sounds.Length)], transform.position );
		}
		
		foreach(Collider c in Colliders){
			float d = Vector3.Distance(transform.position, c.transform.position);
			if(c.transform.root.tag == "Player"){
				// Multiplying distance by a million makes Force/d almost zero, so Player objects
				// barely move.
				d = d * 1000000;
			}else if(c.transform.root.tag == "Enemy"){
				mgCar g = c.transform.root.GetComponent<mgCar>();
				if(g){
					// With Force 3000 this is 0.006 per collider, so a car with several colliders
					// in range loses it several times.
					g.addHealth(  -(float)Force * 0.000002f);
				}
			}
			if(c.GetComponent<Rigidbody>()){
				c.GetComponent<Rigidbody>().AddExplosionForce(Force/d, Explode, Radius, 0);
			}
			if(c.transform.root.GetComponent<Rigidbody>()){
				c.transform.root.GetComponent<Rigidbody>().AddExplosionForce(Force/d, Explode, Radius, 0);
			}
			
		}

		AudioSource[] audios = this.gameObject.GetComponents<AudioSource>();
		
		foreach(AudioSource a in audios){
			a.dopplerLevel = 0;
			a.spatialBlend = 1;
		}
	}
}
