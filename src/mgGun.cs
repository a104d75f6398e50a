/*
 * Aims a car's turret and fires its current weapon. init must run first: it finds Game and caches
 * the turret transform. Outside play levels it removes the component; otherwise it sets the fire
 * rate from the weapon and upgrades and slows bots for players with few races. Each Update calls
 * updateAim, which works out aimPos (the mouse ray for the player, a lead on the player's car for
 * race bots), turns the turret toward it and fires when the cooldown runs out. shoot also reports
 * the shot over the network in multiplayer, which showFire does not.
 */
using UnityEngine;

public class mgGun : Photon.MonoBehaviour 
{
//---
	private bool mouseAimEnabled=true;
	private Vector2 prevMouseLoc=new Vector2(0,0);
	
	internal Game g;
	
	public GameObject rotateObj;
	public Transform firePoint;
	
	public WeaponLauncher[] weapons;
	/// <summary>
	/// Shot cooldown, lowered by 60*deltaTime per frame and reset to fireRate after each shot; a
	/// fireRate of 10 is about 1/6 second.
	/// </summary>
	internal float cShootLock;
	
	[HideInInspector] private int curWeaponNum;
	
	[HideInInspector] public mgCar car;
	[HideInInspector] public NetCar netCar;
	
	private float firePower;
	
	private float speedRot=5f;
	internal float fireRate=10;
	
	private bool isPlayer;
	
	private float aimPosLimitDownY=-10f;
	
	/// <summary>
	/// Lowest random lead factor for bot aim; the highest is three times this.
	/// </summary>
	[HideInInspector] public float enemyFireAheadCoef=0.1f;
	
	[HideInInspector] internal Transform tf;
//---

//---
	float xmove=0;
	float ymove=0;

	GameObject turret;
	GameObject shaft;
	
	private bool isPanningEnabled=true;
	private GameObject gunTip;
	private float gunTipZ;
	
	[HideInInspector] public bool isFiring=false;
	[HideInInspector] private bool isPanning=false;
	
	[HideInInspector] private Vector2 mousePos=new Vector2(0,0);
	[HideInInspector] private Ray ray=new Ray();
	[HideInInspector] public Vector3 aimPos=new Vector3(0,0,0);
	
	[HideInInspector] private float damageUpgrade=0;
	
	public void init()
	{
		g=FindObjectOfType(typeof(Game)) as Game;
		
		tf=rotateObj.transform;
		
		// Outside play levels the component removes itself before car and the rest are set.
		if (!g.isPlayLevel)
		{
			print("DESTROY!");
			Destroy(this);return;
		}
		
		prevRot=tf.localRotation;
		
		car=tf.root.GetComponent<mgCar>();
		netCar=transform.root.GetComponent<NetCar>();
		
		if (car.player.isPlayer)
		{
			CarCam.viewModeCockpit=false;//= always start in 3rd person!
		}

		reset();
		
		setType(0);
		
		if (car.player.isBot)
		{
			// Bots fire slower for players with fewer races: with a weapon rate of 10 and 2 races
			// the factor is 7-2=5, giving 50; at 6 or more races the factor is 1.
			int numRacesDone = PlayerPrefs.GetInt(phpLogin.formLogin+"-numberOfRacesDone", 0);
			int firePowerLow = 7-numRacesDone;
			
			if (firePowerLow<1) firePowerLow=1;
			fireRate=fireRate*firePowerLow;
			
			if (Game.title=="SoccerCow")
			{
				fireRate+=100+Random.Range(0,50);
			}
			
			// Bots start with a full cooldown, so they do not fire at once.
			cShootLock=fireRate;
		}
	}
	
	private void applyRechargeUpgrade()
	{
		// Each recharge upgrade level cuts 0.3, for example 10 with 5 levels gives 8.5; results
		// under 3 are raised to 3.
		fireRate=weapons[curWeaponNum].GetComponent<WeaponLauncher>().FireRate-car.rechargeUpgrade*0.3f;
		if (fireRate<3) 
		{
			print("WARNING: fireRate<3 !!!  ABORT! ..."+fireRate);
			fireRate=3;
		}
	}
	
	private void setType (int newTypeNum)
	{
		curWeaponNum=newTypeNum;
		
		//-----RECHARGE UPGRADE
		applyRechargeUpgrade();
	}
	
	public void reset()
	{
		isFiring=false;
		
		// Only the player's car resets the cursor and camera mode.
		if (car != null && car.player.isPlayer)
		{
			isPanning=false;
			CarCam.viewModeAimed=false;
			
			if (g == null || g.player == null) 
			{
				Cursor.visible=true;
				return;
			}
			
			Screen.lockCursor=false;
			Cursor.visible=true;
		}
	}
	
	//----
	private Quaternion prevRot=Quaternion.identity;
	//---

	////////////////////////////////////////////////
	///PANNING
		private void setPanning(bool panning)
		{
			// The cursor is locked only while the player is in the car; aimed camera mode and
			// cockpit visibility always follow the flag.
			if (g.player.isInCar) 
			{
				Screen.lockCursor=panning;
				Cursor.visible=!panning;
				
				mousePos=new Vector2(Screen.width/2,Screen.height/2);
				prevMouseLoc=mousePos;
			}
			
			CarCam.viewModeAimed=panning;
			isPanning=panning;
			
			car.showChildren(car.cockpit,panning);
		}
	/////////////////////////////////////////////
	///UPDATE
		void Update() 
		{
			// Only player cars and race bots aim; bots return after aiming because input is
			// handled only for the player.
			if (!car.player.isPlayer && !car.player.isRaceBot) return;
			
			if (!g.player) return;
			
			if (Game.optionsMenuVisible) return;
			if (g.player.cFreezeMode>0) return;
			
			updateAim();
			
			if (!car.player.isPlayer) return;
			
			if (mouseAimEnabled)
			{
				if (Input.GetMouseButtonDown(0))
				{
					isFiring=true;
				}
				else if (Input.GetMouseButtonUp(0))
				{
					isFiring=false;
				}
			
				if (isPanningEnabled)
				{
					// Holding the right button pans while held; C toggles panning.
					if (Input.GetMouseButtonDown(1))
					{
						setPanning(true);
					}
					else if (Input.GetMouseButtonUp(1))
					{
						setPanning(false);
					}
					
					if (Input.GetKeyDown(KeyCode.C))
					{
						setPanning(!isPanning);
					}
				}
			}
		}

	////////////////////////////////////////////////
	///AIM UPDATE
		void updateAim()
		{
			if (car==null || g==null || netCar==null) return;
			
			if (!car.isActive) return;
			
			ray=new Ray(tf.position,tf.forward);
			
			var hit=new RaycastHit();
			
			//////////////////////////////////////////////////////////////////
			int mask=0;
			//////////////////////////////////////////////////////////////////
			
			if (car.isRaceBot)
			{
				if (car.player.enemyIsFinished) return;
				
				// Player path index minus this bot's index; a negative value means the bot is
				// ahead.
				int myDistToPlayerPathPos=g.player.drivingCar.pCurPathNum-car.pCurPathNum;
				int distToPlayer=Mathf.Abs(myDistToPlayerPathPos);
				
				float distBetweenPos=Vector3.Distance(tf.position,g.player.tf.position);
				


				float enemyFireForwardLong=10f;
				float enemyFireForwardShort=0.5f;
				
				if (myDistToPlayerPathPos<0)//slow down
				{
					// For example a gap of -100 gives 0.97 per frame; gaps past about -167 are
					// clamped to 0.95.
					float coef = (1f+myDistToPlayerPathPos*0.0003f);
					if (coef<0.95f) coef=0.95f;
					car.rb.velocity*=coef;
				}
				
				//AHEAD_AIM				
				if ((myDistToPlayerPathPos>5 || car.health<100) && distToPlayer>enemyFireForwardShort && distToPlayer<enemyFireForwardLong && Random.Range(0,distBetweenPos*car.health)<90)
				{
					// Reached when the player is more than 5 path points ahead or the bot is
					// damaged, the gap is 1 to 9 points, and a random roll up to distance times
					// health lands under 90. Close or damaged bots therefore fire more often.
					isFiring=true;
					Vector3 playerVelocity=g.player.drivingCar.rb.velocity;
					
					float aheadCoef=Random.Range(enemyFireAheadCoef,enemyFireAheadCoef*3);
					// No lead against a player moving slower than 2.
					if (g.player.drivingCar.rb.velocity.magnitude<2) aheadCoef=0;
					
					aimPos=g.player.tf.position+playerVelocity*aheadCoef+g.player.tf.forward*distBetweenPos*aheadCoef;
					aimPos.y=g.player.tf.position.y+1;
				}
				
				else
				{
					isFiring=false;
					
					// When not firing, a bot points its turret straight along its own forward.
					aimPos=ray.GetPoint(100);
				}
			}
			else
			{
				var playerMask = 1 << LayerMask.NameToLayer("Player"); var ignoreRaycastMask = 1 << LayerMask.NameToLayer("Ignore Raycast"); var projectileMask = 1 << LayerMask.NameToLayer("Projectile"); var trackWallMask = 1 << LayerMask.NameToLayer("TrackWall");
				// The hit test below ignores the Player, Ignore Raycast, Projectile and TrackWall
				// layers.
				mask=~(playerMask | ignoreRaycastMask | projectileMask | trackWallMask);
				
				if (Game.optionsMenuVisible) return;
				
				if (mouseAimEnabled)
				{
					if (isPanning)
					{
						mousePos=mousePos-prevMouseLoc;
						prevMouseLoc=new Vector2(Input.GetAxis("Mouse X"),Input.GetAxis("Mouse Y"));
						
						ray=Camera.main.ScreenPointToRay(Input.mousePosition);
						aimPos=ray.GetPoint(10000);
					}
					else
					{
						ray=Camera.main.ScreenPointToRay(Input.mousePosition);
						aimPos=ray.GetPoint(10000);
					}
				}
				else
				{
					aimPos=ray.GetPoint(10000);
				}
			}
			
			////-----ROTATION
				tf.LookAt(aimPos, tf.root.up);
				// Turns part of the way each frame, for example 5 * 0.016 = 0.08 of the gap.
				tf.localRotation=Quaternion.Slerp(prevRot,tf.localRotation,speedRot*Time.deltaTime);
				prevRot=tf.localRotation;
			
			//-----SHOOT
			if (cShootLock>0) cShootLock-=(60*Time.deltaTime);
			
			// For the player, the shot point moves to the first surface the ray hits; bots keep
			// the computed point.
			if (isFiring && cShootLock<=0)
			{
				if (car.player.isPlayer)
				if (Physics.Raycast(ray, out hit, Mathf.Infinity, mask))
				{
					aimPos=hit.point;
				}
				
				shoot();
				cShootLock=fireRate;
			}
			
			// The car keeps the latest aim point whether or not a shot was fired.
			car.aimPos=aimPos;
		}
	
	public void shootAim(Vector3 _aimPos)
	{
		// Fires at a given point at once, without checking or resetting the cooldown.
		if (!car.isActive) return;
		
		aimPos=_aimPos;
		
		shoot();
	}

	public void shoot()
	{
		// In multiplayer the aim goes to other clients and the player's activity time is
		// refreshed.
		if (!Game.isSinglePlayer)
		{
			netCar.showFireAim(aimPos);
			
			//stop Teleportation
			g.player.timeOfLastActivity=Time.time;
		}
		
		
		weapons[curWeaponNum].Shoot(this, aimPos);
	}

	/// <summary>
	/// Does not call netCar.showFireAim, so this shot is not sent on over the network.
	/// </summary>
	public void showFire(Vector3 _aimPos)
	{
		aimPos=_aimPos;
		if (car!=null) car.aimPos=aimPos;
		
		weapons[curWeaponNum].Shoot(this, aimPos);
	}
}
