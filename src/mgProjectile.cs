/*
 * A car-fired projectile that damages enemy players near where it explodes. fire records the
 * shooter's car, player and network car, turns on the team-coloured effect and caches the opposing
 * players. checkArea can be polled to find when the projectile passes its closest point to an
 * enemy. A collision or an impact call spawns an impact effect and runs explode, which damages
 * enemies in range according to distance. A human shooter's hits go through causeDamage to the car
 * manager or network car, while a bot shooter's hits lower enemy health directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class mgProjectile : MonoBehaviour 
{
	public GameObject impactPrefab;
	public GameObject[] impactPrefabs;
	public GameObject hitBlastFX;
	public GameObject damageBlast;
	public GameObject damageBlastBIG;
	public GameObject DestroyAfterObject;
	
	private Game g;
	private Transform tf;
	private Rigidbody rb;
	
	[HideInInspector] public mgCar car;
	[HideInInspector] public Player player;
	[HideInInspector] public NetCar netcar;
	private bool alive;
	
	/// <summary>
	/// Lifetime in seconds: fire and fireCow destroy the projectile 5 seconds after it, and
	/// OnCollisionEnter destroys the detached trail object after it.
	/// </summary>
	public float DestryAfterDuration = 10;
	public float explodeDistThresh;
	public float additionalDamageArea = 20;
	private bool forShowOnly;
	private Player closestEnemy;
	public float dmgCoef = 4;
	/// <summary>
	/// Smallest enemy distance seen by checkArea so far; it starts high so that the first enemy
	/// inside the threshold qualifies.
	/// </summary>
	private float prevDist = 999999;
	
	public GameObject fx_splash;
	public GameObject blueFX;
	public GameObject redFX;
	
	[HideInInspector] public mgCar enemyTargetForShowOnly;
	
	public string collisionType = "rb";
	
	private List<Player> teamEnemies;
	private Vector3 closestPos;
	
	void Awake ()
	{
		g = FindObjectOfType<Game>();
		tf = transform;
		rb = GetComponent<Rigidbody>();
		if (blueFX != null) 
		{
			blueFX.SetActive(false);
			redFX.SetActive(false);
		}
		
		if (Game.dbNetOff) 
		{
			assignTeamName("blue");
		}
	}
	
	
	
	/// <summary>
	/// Marks the shot as display-only before fire, so explode still shows effects but never calls
	/// causeDamage. With a forced target, turning off collision detection stops OnCollisionEnter
	/// from firing.
	/// </summary>
	public void showFire(mgCar _car, mgCar forceTarget) 
	{	
		print("showFire="+_car + "  |  forceTarget="+forceTarget);
		
		if (forceTarget != null) 
		{
			print("\n FORCE TARGET !!!!!!!!!!!!!");
			
			enemyTargetForShowOnly = forceTarget;
			
			if (GetComponent<Rigidbody>() != null) 
			{
				GetComponent<Rigidbody>().detectCollisions = false;
			}
		}
		
		forShowOnly = true;
		
		fire(_car);
	}
	
	/// <summary>
	/// Same setup as fire, but alive is left unchanged, and explode only proceeds once alive is
	/// true.
	/// </summary>
	public void fireCow(mgCar _car) 
	{
		Destroy(gameObject, DestryAfterDuration+5);
		
		if (_car == null) 
		{
			print("WARNING: mgProjectile.car is null!  (ABORT) fire()");
			return;
		}
		
		car = _car;
		
		assignTeamName(car.player.teamName);
		
		player = car.player;
				
		netcar = car.netcar;
		
		
		
		updateTeamEnemies();
	}
	
	public void fire(mgCar _car) 
	{
		// Destruction is scheduled before the null check, so even an aborted shot is removed.
		Destroy(gameObject, DestryAfterDuration+5);
		
		if (_car == null) 
		{
			print("WARNING: mgProjectile.car is null!  (ABORT) fire()");
			return;
		}
		
		alive = true;
		
		car = _car;
		
		assignTeamName(car.player.teamName);
		
		player = car.player;
		
		netcar = car.netcar;
		
		
		
		updateTeamEnemies();
	}
	
	
	public void assignTeamName(string teamName) 
	{
		// A null blueFX skips both colours. Any name other than blue or red changes nothing, and
		// Awake hides both colours first.
		if (blueFX == null) { return; }
		
		if (teamName == "blue") 
		{
			blueFX.SetActive(true);
		}
		else if (teamName == "red") 
		{
			redFX.SetActive(true);
		}
	}
	
	public void splash() 
	{
		Instantiate(fx_splash, transform.position + Vector3.up * 0.05f
		, Quaternion.Euler(-90, 0, 0));
	}
	
	public void updateTeamEnemies() 
	{
		// A snapshot: players whose cars appear later are not included until this runs again.
		teamEnemies = getTeamEnemies();
	}
	
	/// <summary>
	/// Returns true once the projectile moves away from its closest enemy. For example, with a
	/// threshold of 10 and enemy distances of 8, 6 and then 7 on successive calls, the first two
	/// lower prevDist and closestPos records the position at 6. On the third call 7 is greater than
	/// 6, so the projectile snaps back to that position and the method returns true.
	/// </summary>
	public bool checkArea() 
	{
		if (teamEnemies == null) 
		{
			updateTeamEnemies();
		}
		
		float dist;
		
		foreach (Player e in teamEnemies) 
		{
			if (e != null && e.tf != null && e.isActive) 
			{
				if (e.drivingCar != null && !e.drivingCar.isActive) { continue; }
				
				dist = Vector3.Distance(tf.position, e.tf.position);
				
				if (dist < explodeDistThresh) 
				{
					if (dist <= prevDist) 
					{					
						closestEnemy = e;
						prevDist = dist;
						break;
					}
				}
			}
		}
		
		if (closestEnemy != null) 
		{
			dist = Vector3.Distance(tf.position, closestEnemy.tf.position);
			
			if (dist > prevDist) 
			{
				tf.position = closestPos;
				return true;
			}
			
			closestPos = tf.position;
		}
		
		return false;
	}
	
	public void impact() 
	{	
		// With two or more prefabs, the first is used for a blue shooter and the second otherwise;
		// car must already be set by fire.
		if (impactPrefabs.Length > 1) 
		{
			if (car.player.teamName == "blue") 
			{
				impactPrefab = impactPrefabs[0];
			}
			else 
			{
				impactPrefab = impactPrefabs[1];
			}
		}
		
		if (impactPrefab) 
		{
			GameObject imp = Instantiate(impactPrefab, transform.position, transform.rotation) as GameObject;
			Destroy(imp, 2);
		}
		explode();
	}
	
	void OnCollisionEnter (Collision collision) 
	{
		GameObject hit = collision.gameObject;
		impact();
		
		// The trail is unparented so it outlives the projectile, and zero emission lets existing
		// particles fade before it is destroyed.
		if (DestroyAfterObject) 
		{
			DestroyAfterObject.transform.parent = null;
			
			if (DestroyAfterObject.GetComponent<ParticleSystem>()) 
			{
				DestroyAfterObject.GetComponent<ParticleSystem>().emissionRate = 0;
			}
			
			Destroy(DestroyAfterObject, DestryAfterDuration);
		}
	}
	
	public void explode() 
	{
		// alive makes explode one-shot: later collisions or impact calls do nothing.
		if (!alive) 
		{
			print("explode:Not Alive!  (ABORT)");
			return;
		}
		alive = false;
		
		// Without a Game the projectile is removed at once and deals no damage.
		if (g == null) 
		{
			Destroy(gameObject);
			return;
		}
		
		float dist;
		float damageRadius = explodeDistThresh + additionalDamageArea;
		
		if (teamEnemies != null) 
		{
			foreach (Player e in teamEnemies) 
			{
				if (e == null || !e.isActive) continue;
				
				if (e.drivingCar != null && !e.drivingCar.isActive) continue;
				
				dist = Vector3.Distance(tf.position, e.tf.position);
				
				if (dist < damageRadius) 
				{
					float dmg = 0;
					
					// Damage is a negative health change that falls off with distance: -(dmgCoef +
					// damageUpgrade) / (dist / 4). For example, with dmgCoef 4 and no upgrade,
					// dist 8 gives -2 and dist 2 gives -8, while at dist 0 the base -4 is kept.
					dmg = -(dmgCoef + car.damageUpgrade);
					
					if (dist > 0) 
					{
						dmg /= (dist * 0.25f);
					}
					
					// The clamp keeps damage from ever healing.
					if (dmg > 0) 
					{
						dmg = 0;
					}
					
					if (!car.player.isBot)
					{
						// An empty team name on the shooter disables the friendly-fire zeroing.
						if (car.player.teamName != string.Empty  &&  e.teamName == car.player.teamName) 
						{
							dmg = 0;
						}
						
						// Hit effect only for hits stronger than 2 points; damage is applied only
						// when the shooter's player is flagged isPlayer and the shot is not
						// display-only.
						if (dmg < -2 && hitBlastFX) 
						{
							GameObject hb = Instantiate(hitBlastFX, transform.position, transform.rotation) as GameObject;
							Destroy(hb, 2);
						}
						
						
						bool isContentPlayer = car.player != null && car.player.isPlayer;
						
						
						if (isContentPlayer) 
						{
							if (dmg < 0) 
							{
								if (!forShowOnly) 
								{
									causeDamage(e.drivingCar, dmg);
								}
							}
						}
					}
					else 
					{
						// Bot shooters change health directly once spawn protection has passed,
						// scaled by the victim car's armorCoef. A kill is counted when this hit
						// takes health from above zero to zero or below.
						if (e.secsSinceKilled > g.spawnProtectionSecs) 
						{
							dmg *= e.drivingCar.armorCoef;
							if (e.health > 0) 
							{
								e.addHealth(dmg);
								if (e.health <= 0) 
								{
									car.player.killsWon++;
									print(car.player.photonID + " : car.killsWon=" + car.player.killsWon);
								}
							}
						}
					}
					
					if (dist < explodeDistThresh/2f) 
					{
						dist = explodeDistThresh/2f;
					}
					
				}//dist
				
				
			}//foreach
			
		}//if teamEnemies != null
		
		
		// Hides the projectile so that effects can finish before removal after 1.5 s. If the first
		// child has no renderer, the object is destroyed at once.
		if (GetComponent<Renderer>()) 
		{
			GetComponent<Renderer>().enabled = false;
		}
		
		if (tf.childCount > 0) 
		{
			if (tf.GetChild(0).GetComponent<Renderer>() != null) 
			{
				tf.GetChild(0).GetComponent<Renderer>().enabled = false;
			} else {
				Destroy(tf.gameObject);
			}
		}
		Destroy(gameObject, 1.5f);
	}
	
	/// <summary>
	/// Human victims still inside spawn protection get a notice and no damage. The large blast
	/// appears at the victim when this hit would bring health to zero or below. Pickups go to the
	/// CarManager: offline through the object named dbcarpos, online through the shooter's network
	/// car. Other cars whose player is not flagged isPlayer are damaged through the network car and
	/// get a floating number.
	/// </summary>
	public void causeDamage(mgCar _damagedCar, float _dmg) 
	{
		if (!_damagedCar.player.isBot) 
		{
			if (_damagedCar.player.secsSinceKilled < g.spawnProtectionSecs) 
			{
				g.inform("(Spawn Protected)");
				return;
			}
		}
		
		if (damageBlast != null) 
		{
			GameObject blast;
			if (_damagedCar.health + _dmg <= 0) 
			{
				blast = Instantiate(damageBlastBIG, _damagedCar.tf.position, transform.rotation) as GameObject;
			}
			else 
			{
				blast = Instantiate(damageBlast, transform.position, transform.rotation) as GameObject;
			}
			
			Destroy(blast, 2);
		}
		
		if (_damagedCar.isPickUp) 
		{
			if (Game.dbNetOff) 
			{
				GameObject.Find("dbcarpos").GetComponent<CarManager>().causeDamage(_damagedCar, _dmg);
			}
			else 
			{
				netcar.carManager.causeDamage(_damagedCar, _dmg);
			}
		}
		else if (!_damagedCar.player.isPlayer)
		{
			if (netcar != null) 
			{
				netcar.doDamage(_damagedCar.player, _dmg);
			}
			
			// Flooring negative damage rounds away from zero: -2.5 shows as -3.
			g.informDmg(Mathf.FloorToInt(_dmg), tf.position + Vector3.up);
		}
	}
	
	
	/// <summary>
	/// Collects the player of every car on a different team. On the neutral team every car counts,
	/// the shooter's own included. Returns an empty list when car is null.
	/// </summary>
	List<Player> getTeamEnemies() 
	{
		List<Player> ls = new List<Player>();
		
		if (car != null) 
		{
			mgCar[] cs = FindObjectsOfType<mgCar>();
			
			foreach (mgCar c in cs) 
			{
				if (c != null  &&  c.player != null  &&  car.player != null) 
				{
					if ((c.player.teamName != car.player.teamName) || car.player.teamName == "neutral") 
					{
						ls.Add(c.player);
					}
				}
			}
		}
		else 
		{
			print("WARNING: car is null!");
		}
		
		return ls;
	}
}
