/*
 * Tracks health for a body on an mgCar, sending damage either to the local player's health or to
 * its own Hp. Non-player bodies regenerate Hpregen once a second, are capped at Hpmax and die when
 * LifeTime runs out. At zero Hp the body is replaced by an explosion or a dead-body copy posed
 * like the old one, and RootBody is destroyed.
 */
using UnityEngine;

public class bmStatus : MonoBehaviour {
	public GameObject Deadbody;
	public GameObject DeadbodyExplosion;
	public GameObject Oldbody;
	public GameObject RootBody;
	public int Hpregen = 0;
	public int LifeTime = 0;
	public int Hp = 100;
	public int Hpmax = 100;
	public AudioClip[] Hitsound;
	public bool isPlayer = false;
	float starttime;
	Vector3 velositydamage;
	AudioSource audioSource;
	float lastRegenTime;
	bool isLocalPlayer = false;
	Game g;
	Player player;
	
	void Awake(){
		g = FindObjectOfType(typeof(Game)) as Game;
		// Needs an mgCar on the root object; its player decides in Start whether this is the local
		// player.
		player = transform.root.GetComponent<mgCar>().player;
	}
	
	void Start(){
		if(g.player != null && player!=null && isPlayer && player == g.player){
			isLocalPlayer=true;
		}
		// An Hpmax of zero or below, or one under the starting Hp, is raised to Hp.
		if( Hpmax <= 0 || Hpmax < Hp ){
			Hpmax = Hp;
		}
		lastRegenTime = Time.time;
		// The added source plays hit sounds; every source on the object is then made fully 3D with
		// no doppler.
		audioSource = gameObject.AddComponent<AudioSource> ();
		audioSource.rolloffMode = AudioRolloffMode.Linear;
		starttime = Time.time;
		foreach(var audio in gameObject.GetComponents<AudioSource>() ){
			audio.dopplerLevel = 0.0f;
			audio.spatialBlend = 1.0f;
		}
	}
	
	void FixedUpdate(){
		if( isPlayer ){
			return;
		}
		if( LifeTime>0 && Time.time > starttime + LifeTime ){
			// Stops here: Dead's destroy takes effect only at the end of the frame.
			enabled = false;
			Dead();
		}
		if(Time.time>lastRegenTime + 1.0f ){
			Hp+=Hpregen;
			lastRegenTime = Time.time;
		}
		if( Hp > Hpmax ){
			Hp = Hpmax;
		}
	}
	
	public void ApplyBugDamage(Vector3 vel){
		if(player!=null && player.isActive){
			bmApplyDamage(25,vel);
		}
	}
	
	public void bmApplyDamage(float damage,Vector3 vel){
		if(isLocalPlayer){
			g.player.addHealth( -damage );
		}else{
			// Already dead bodies ignore further hits, including the hit sound.
			if( Hp <= 0 ){
				return;
			}
			// Damage is floored after subtracting, so 100 minus 2.5 gives 97.
			Hp = Mathf.FloorToInt( Hp - damage);
			velositydamage = vel;
			if( Hp <= 0 ){
				// Range(0,10) yields 0 to 9, so about 4 in 10 deaths explode.
				if(Random.Range(0,10)>5){
					ExplosionBody();
				}else {
					Dead();
				}
			}
		}
		hitSound();
	}
	
	public void hitSound(){
		if(Hitsound.Length>0){
			audioSource.clip = Hitsound[Random.Range(0,Hitsound.Length)];
			audioSource.Play();
		}
	}
	
	void ExplosionBody(){
		if(DeadbodyExplosion != null){
			GameObject	explosion = (GameObject)Instantiate(DeadbodyExplosion,Oldbody.transform.position,Oldbody.transform.rotation);
			Destroy(explosion, 9);
		}
		Destroy(RootBody);
	}
	
	void Dead(){
		g.player.SendMessage("bugKill");
		if(Hitsound.Length>0)AudioSource.PlayClipAtPoint(Hitsound[Random.Range(0,Hitsound.Length)],transform.position);
		if(Deadbody != null){
			GameObject	deadBody = (GameObject)Instantiate(Deadbody,Oldbody.transform.position,Oldbody.transform.rotation);
			CopyTransformsRecurse(Oldbody.transform, deadBody );
			Destroy(deadBody, 9);
		}
		Destroy(RootBody);
	}

	/// <summary>
	/// Matches each child of the copy to a same-named child of the source; unmatched children keep
	/// their prefab pose.
	/// </summary>
	void CopyTransformsRecurse(Transform src, GameObject dst ){
		dst.transform.position = src.position;
		dst.transform.rotation = src.rotation;
		if(dst.GetComponent<Rigidbody>()){
			dst.GetComponent<Rigidbody>().velocity = velositydamage;
		}
		foreach(Transform child in dst.transform ){
			Transform curChild = src.Find(child.name);
			if(curChild ){
				CopyTransformsRecurse( curChild, child.gameObject );
			}
		}
	}
}
