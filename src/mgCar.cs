/*
 * Drives one vehicle, whether a local player, a bot or a networked car is at the wheel. init
 * caches the car's child parts and must run before insertPlayer, which binds a Player and sets up
 * tags, layers, sound, camera and gun. Update reads keyboard input for the local player,
 * regenerates health and runs the turbo-juice state machine. FixedUpdate turns steer and throttle
 * into torque and an accumulated engine value, counts grounded wheels and applies jump,
 * upright-correction and sliding friction. Damage goes through addHealth; at zero health explode
 * deactivates the car and asks the game manager to respawn it, and revive later restores it at a
 * marker or spawn point.
 */
using UnityEngine;

public class mgCar : MonoBehaviour {

  /// <summary>
  /// Set by the first init call so later calls return at once and scaling such as throttleCoef *=
  /// topSpeedCoef is never compounded.
  /// </summary>
  bool inited;

  public string carName = "";
  /// <summary>
  /// Also forms the Resources material name "car"+carTypeNum+teamName that assignTeam loads when
  /// tinting fails.
  /// </summary>
  public int carTypeNum = 1;	// 1 or 2

  public bool isVehicle = true;
  [HideInInspector]
  public bool isActive = true;		// turned off at death so player can't drive it
  public bool isPickUp;		

  /// <summary>
  /// setActive switches each non-null entry off when the car dies and back on when it is revived.
  /// </summary>
  public GameObject[] deactivateOnDeathObjs;  // restored at each round

  [HideInInspector]
  public Transform spawnPos;			// restore to this position at each round
  [HideInInspector]
  public Transform startposT;	// startpos may not have a Point attached (ie, not in this round's segment)
  [HideInInspector]
  public Transform startTrans;	// first we store the start position in this Transform

  [HideInInspector]
  public float health = 100;

  /// <summary>
  /// The marker used by the last marker respawn; gotoCheckpoint skips it next time, so a car that
  /// dies near a marker is sent to a different one.
  /// </summary>
  GameObject prevRespawnObj;
  int cStuckframes;

  public int xpEarnedForDeath = 100;	// enemy players get this amount if they "dock" this car by shooting it


  /// <summary>
  /// Reset to 0 by OnCollisionStay and incremented each FixedUpdate; the large start value means
  /// the flip-recovery branch, which needs fewer than 10, stays off until a first contact.
  /// </summary>
  int cFramesSinceCol = 9999;


  [HideInInspector]
  public bool dbCar;
  [HideInInspector]
  public mgGun gun;
  [HideInInspector]
  public Vector3 aimPos;
  [HideInInspector]
  public float steer;
  /// <summary>
  /// The steer value from the last FixedUpdate in which steer was nonzero.
  /// </summary>
  float prevSteerDir;
  [HideInInspector]
  public float throttle;
  [HideInInspector]
  public bool isBraking;
  [HideInInspector]
  public int cFreezeMode;
  [HideInInspector]
  public bool isOffroad;
  [HideInInspector]
  public int pCurPathNum;
  [HideInInspector]
  public Flag flagAttached;
  [HideInInspector]
  public int netID;
  [HideInInspector]
  public bool isInFront;
  MeshRenderer[] colorRenderers;
  SkinnedMeshRenderer colorSkinnedRenderer;



  [HideInInspector]
  public bool pressingTurbo;
  [HideInInspector]
  public bool turboActive;
  [HideInInspector]
  public bool superTurboActive;
  [HideInInspector]
  public bool muTurboActive;
  [HideInInspector]
  public float curSpeedFactor;	// curSpeed/topSpeed
  [HideInInspector]
  public float currentEnginePower;
  [HideInInspector]
  public float curSpeed, recordSpeed;
  float[] engineForceValues;
  float[] gearSpeeds;
  int currentGear;



  public GameObject fx_splash;
  public GameObject fx_spark;
  public GameObject fx_collide1;
  public GameObject fx_explode;



  Rigidbody BlastTire;

  GameObject[] blastObjs;
  float blastObjRndForce = 1000;	// after all blastObjs are instantiated, they're given a random force, resulting in spinning car piece effect

  // runtime:
  GameObject antennae;
  GameObject wakeSprayL, wakeSprayR, wakeSprayLB, wakeSprayRB;	// the background sprite for the wake spray effect
  Vector3 prevWakeSegPos = Vector3.zero;

  Light tailLightL, tailLightR;

  GameObject turboFX;






  [HideInInspector]
  public Rigidbody rb;
  [HideInInspector]
  public Transform tf;
  [HideInInspector]
  public Vector3 relativeVelocity;
  [HideInInspector]
  public CarSound carSound;
  [HideInInspector]
  public Transform cockpit;	// hide when in first person
  [HideInInspector]
  public Transform cockpitCamPos;
  [HideInInspector]
  public float timeOfLastShowFire;  // 0 = not firing



  GameObject[] wheels;



  WheelCollider[] wheelCols;
  SuperWheel[] superWheels; 




  CarCam carCam;

  /// <summary>
  /// Recounted each FixedUpdate; Update uses it to let bots turbo only with at least two wheels
  /// down.
  /// </summary>
  int wheelsOnGround;
  [HideInInspector]
  public bool optimized;
  [HideInInspector]
  public bool isOnWater;
  bool isFloating;
  /// <summary>
  /// Countdown in physics steps; jump sets it to 50 and FixedUpdate allows no new jump until it
  /// reaches 0.
  /// </summary>
  int cJumpLock;
  public bool turboEnabled = true;

  [HideInInspector]
  public float engineThrottle;






  /// <summary>
  /// Turned on in insertPlayer for players and bots, but forced off whenever an mgPlanet exists in
  /// the scene.
  /// </summary>
  bool pushUprightIfFlipped;

  AudioSource snd;
  AudioSource sndBoost;		   // engine sound slot 
  public bool isRaceBot;
  float targetAngle;
  [HideInInspector]
  public int rankWon;
  [HideInInspector]
  public double rankWonElapsedTime;
  [HideInInspector]
  public float cHideMe;	
  [HideInInspector]
  public float damageUpgrade;
  [HideInInspector]
  public float rechargeUpgrade;
  /// <summary>
  /// Chooses SuperWheel ground checks over WheelColliders; it must be set before init, which builds
  /// only the matching array.
  /// </summary>
  [HideInInspector]
  public bool useRayCol;




  /// <summary>
  /// Update adds healthRegenRate*0.5 health per second; assignUpgrades adds 0.5 per shield-recharge
  /// level.
  /// </summary>
  public float healthRegenRate = 1;
  /// <summary>
  /// Lowered by shield upgrades; LateUpdate also widens the health bar by 0.5/armorCoef.
  /// </summary>
  public float armorCoef = 1;

  public float steerCoef = 10;		// strength of torque when steering

  GameObject healthBar;
  Transform healthBarGreenTF;
  float healthBarScaleCoef;
  /// <summary>
  /// Frames the health bar stays visible after damage, counted down in LateUpdate.
  /// </summary>
  int cShowHealth;

  /// <summary>
  /// Scaled once by g.topSpeedCoef in init.
  /// </summary>
  public float throttleCoef = 2;	// higher values accelerate the vehicle more ("engine power")
  public float turboThrottleCoef = 1.5f;	// engine power multiplier when turbo engaged
  public float airborneThrottleCoef = 40;

  public float turboJuiceBurnRate = 30;
  /// <summary>
  /// Per-second rates: burn applies while turbo runs (tripled in super turbo), recharge only while
  /// it is off.
  /// </summary>
  public float turboJuiceRechargeRate = 5;

  // TURBO:
  [HideInInspector]
  public float turboJuice = 100;

  public float topSpeed = 100f;	// to the extent that the rigidbody will accelerate with "engine power"	

  float groundFrict = 0.97f;	// slow down when on ground by multiplying xz component of relative velocity by this constant

  public float uprightSpringCoef = 10; // res torque when off center

  [HideInInspector]
  public float distToCam = 999999f;

  [HideInInspector]
  public Player player;
  [HideInInspector]
  public NetCar netcar;
  [HideInInspector]
  public mgNetPlayer netPlayer;

  Game g;


  /// <summary>
  /// Makes assignUpgrades take effect only once per car.
  /// </summary>
  bool uAssigned;



  public bool jumpEnabled = true;
  public float jumpForce = 10;




  // -----------
  public void init() {
    // Later calls return here so nothing is looked up or scaled twice.
    if (inited) return;
    inited = true;

    g = (Game) FindObjectOfType(typeof(Game));
    rb = (Rigidbody)GetComponent(typeof(Rigidbody));
    tf = transform;
    // A child named CenterOfMass, if present, moves the rigidbody's center of mass to that local
    // point.
    if (tf.FindChild("CenterOfMass")) {
      rb.centerOfMass = tf.FindChild("CenterOfMass").localPosition;
    }

    if (tf.FindChild("gun")) {
      gun = (mgGun)tf.FindChild("gun").GetComponent(typeof(mgGun));
    }


    throttleCoef *= g.topSpeedCoef;


    netPlayer = tf.root.GetComponent<mgNetPlayer>();
    netcar = tf.root.GetComponent<NetCar>();




    // A child named "Body" is required; Lights, TurboFX and the color renderers are all looked up
    // beneath it.
    if (tf.FindChild("Body").FindChild("Lights") != null) {
      // When a Lights child exists, both TailLightL and TailLightR must exist under it.
      tailLightL = (Light) tf.FindChild("Body").FindChild("Lights").FindChild("TailLightL").GetComponent(typeof(Light));
      tailLightR = (Light) tf.FindChild("Body").FindChild("Lights").FindChild("TailLightR").GetComponent(typeof(Light));
    }
    if (tf.FindChild("Body").FindChild("TurboFX") != null) {
      turboFX = tf.FindChild("Body").FindChild("TurboFX").gameObject;
    }
    // Every MeshRenderer under Body is a candidate for team tinting in assignColor.
    colorRenderers = tf.FindChild("Body").GetComponentsInChildren<MeshRenderer>();
    colorSkinnedRenderer = GetComponentInChildren<SkinnedMeshRenderer>();


    if (tf.FindChild("Antennae") != null) {
      antennae = tf.FindChild("Antennae").gameObject;
    }

    if (isPickUp) {
      gameObject.tag = "PickUpCar";
    }


    // Wheels are stored in the fixed order FL, FR, BL, BR; without a WheelFL child neither wheel
    // array is built.
    if (tf.FindChild("WheelFL") != null) {
      

      wheels = new GameObject[4];
      wheels[0] = tf.FindChild("WheelFL").gameObject;
      wheels[1] = tf.FindChild("WheelFR").gameObject;
      wheels[2] = tf.FindChild("WheelBL").gameObject;
      wheels[3] = tf.FindChild("WheelBR").gameObject;

      if (useRayCol) {
        superWheels = new SuperWheel[wheels.Length];
        int c = 0;
        foreach (GameObject w in wheels) {
          superWheels[c] = w.GetComponent<SuperWheel>();
          c++;
        }
      } else if (wheels[0].GetComponent(typeof(WheelCollider)) != null) {
        wheelCols = new WheelCollider[wheels.Length];
        int c = 0;
        foreach (GameObject w in wheels) {
          wheelCols[c] = (WheelCollider)w.GetComponent(typeof(WheelCollider));
          c++;
        }
      }
    }

    carSound = (CarSound)transform.GetComponent(typeof(CarSound));
    cockpit = tf.FindChild("cockpit");

    if (cockpit != null) {
      cockpitCamPos = cockpit.FindChild("cockpitCamPos");
    }

    if (tf.FindChild("HealthBar") != null) {
      healthBar = tf.FindChild("HealthBar").gameObject;
      healthBarGreenTF = healthBar.transform.FindChild("HealthGreen");
      healthBarScaleCoef = healthBar.GetComponent<Healthbar>().scaleCoef;
    }
    // The health bar starts hidden and appears only after damage.
    if (healthBar != null) showChildren(healthBar.transform, false);

    // A left wake spray implies a right one; the back pair is optional.
    if (tf.FindChild("wakeSprayL")) {
      wakeSprayL = tf.FindChild("wakeSprayL").gameObject;
      wakeSprayR = tf.FindChild("wakeSprayR").gameObject;
      if (tf.FindChild("wakeSprayLB")) {
        wakeSprayLB = tf.FindChild("wakeSprayLB").gameObject;
        wakeSprayRB = tf.FindChild("wakeSprayRB").gameObject;
      }
    }

    assignTopSpeed(topSpeed);
  }

  // -------
  public void showFireAim(Vector3 _aimPos) {
    this.timeOfLastShowFire = Time.time;
    netcar.GunShowFireAim(_aimPos);
  }

  // -------
  public void showChildren(GameObject obj, bool visible) {
    if (obj == null) return;
    showChildren(obj.transform, visible);
  }

  // -------
  public void showChildren(Transform obj, bool visible) {
    if (obj == null) return;
    if (obj.GetComponent<Renderer>()) {
      obj.GetComponent<Renderer>().enabled = visible;
    }
    for (int i=0; i<obj.GetChildCount(); i++) {
      Transform child = obj.GetChild(i);
      if (child.GetComponent<Renderer>()) {
        child.GetComponent<Renderer>().enabled = visible;
      }
      for (int j=0; j<child.GetChildCount(); j++) {
        Transform child2 = child.GetChild(j);
        if (child2.GetComponent<Renderer>()) {
          child2.GetComponent<Renderer>().enabled = visible;
        }
        for (int k=0; k<child2.GetChildCount(); k++) {
          Transform child3 = child2.GetChild(k);
          if (child3.GetComponent<Renderer>()) {
            child3.GetComponent<Renderer>().enabled = visible;
          }
        }
      }
    }
  }
  
  // -------
  void assignTopSpeed (float newTopSpeed) {
    topSpeed = newTopSpeed;
  }

  // -------
  void jump() {
    // Blocks another jump for the next 50 physics steps.
    cJumpLock = 50;

    carSound.jump();

    // Force scales with mass, so jump height is independent of the car's weight; e.g. jumpForce 10
    // and mass 1000 give 1,000,000 along the car's up axis.
    rb.AddForce(tf.up * jumpForce * rb.mass * 100);
    // Zeroing spin at take-off stops the car from tumbling as it leaves the ground.
    rb.angularVelocity = new Vector3(0,0,0);
  }

  // ------------
  public void initPos() {
    spawnPos = new GameObject("spawnPos"+tf.name).transform;
    // Arena cars spawn at their team's "spawnPos_<team>" object; if it is missing the method
    // returns without moving the car or setting startTrans.
    if (Game.multiplayerMode == "arena") {
      if (!GameObject.Find("spawnPos_"+player.teamName)) {
        print("initPos:WARNING:  no spawnPos_"+player.teamName+" found!  (ABORT)");
        return;
      }
      spawnPos = GameObject.Find("spawnPos_"+player.teamName).transform;
    }
    else if (Game.multiplayerMode == "arena") {
      Point p = (Point) Game.paths.points[0];
      startposT = GameObject.Find("startpos").transform;
      if (startposT != null) {
        startposT.position = new Vector3(startposT.position.x, p.position.y, startposT.position.z);
        spawnPos = startposT;
      }
      else {
        spawnPos.position = p.position;
        spawnPos.rotation = p.rotation;
      }
    } else {
      // Non-arena cars spawn at the single object named "spawnPos_", which must exist.
      spawnPos = GameObject.Find("spawnPos_").transform;	// default path
    }



    // The car itself is moved onto the chosen spawn pose.
    tf.position = spawnPos.position;
    tf.rotation = spawnPos.rotation;

    startTrans = Game.dupTrans(tf);
  }

  // ------------
  void initLayers() {
      // Colliders on the local player's car move from Default to the Player layer, and other cars
      // move back from Player to Default; any other layer is left as is, so a car can change
      // drivers.
      foreach (Collider col in tf.GetComponentsInChildren(typeof(Collider))) {
        if (player.isPlayer) {
          if (col.gameObject.layer == LayerMask.NameToLayer("Default")) {
            col.gameObject.layer = LayerMask.NameToLayer("Player");
          }
        } else {
          if (col.gameObject.layer == LayerMask.NameToLayer("Player")) {
            col.gameObject.layer = LayerMask.NameToLayer("Default");
          }
        }
      }
  }

  // --------------
  public void insertPlayer(Player _player) {
    // The link runs both ways: the player knows its car and the car its player.
    player = _player;
    player.drivingCar = this;

    if (player.isPlayer || player.isBot) {
      pushUprightIfFlipped = true;
    }

	// The planet check comes last, so it overrides the player/bot setting.
	if (FindObjectOfType(typeof(mgPlanet)) != null) {
		pushUprightIfFlipped = false;
	}

    carCam = (CarCam) GetComponent(typeof(CarCam));
    // The local player's CarCam becomes the game camera, which moveCamToCar later moves.
    if (player.isPlayer) {
      g.cam = carCam;
    }

    if (player.isPlayer) {
      gameObject.tag = "Player";
    } else {
      gameObject.tag = "Enemy";
    }

    // Must come after player is assigned, since initLayers reads player.isPlayer.
    initLayers();

    if (carSound != null) {

      carSound.enabled = true;
      carSound.init();

      // Each call adds two new AudioSource components to the car.
      snd = gameObject.AddComponent<AudioSource>();

      sndBoost = gameObject.AddComponent<AudioSource>();

    }

    // Continuous collision detection applies only to the local player's car.
    if (player.isPlayer) if (rb != null) {
      rb.collisionDetectionMode = CollisionDetectionMode.Continuous;
    }

    if (netcar) {
      netcar.insertPlayer(player);
    }
    // Only the local player's car keeps an active CarCam; other cars have theirs disabled.
    if (carCam != null) {
      if (player.isPlayer) {
        carCam.init();
      } else {
        carCam.enabled = false;
      }
    }

    if (gun) {
      gun.init();
    }
  }

  // ------------
  public void ejectPlayer() {
    // Drivers flagged as unable to leave the car are kept in, and nothing changes.
    if (!player.canExitCar) {
      print("WARNING: ejectPlayer() called but player.canExitCar==false!  (ABORT)");
      return;
    }
    print("ejectPlayer");
    player = null;
    carCam = null;
    // Switched off, not destroyed: insertPlayer switches it on again for the next driver.
    if (carSound != null) carSound.enabled = false;
  }

  // ----------------
  public void turnOffEngine () {
    // Clears both turbo flags and stops the turbo sound; carSound must be present.
    turboActive = false;
    superTurboActive = false;
    carSound.stopTurbo();
    if (turboFX != null) turboFX.SetActive(false);
  }

  // ----------------
  public void finishLine() {
  }

  // ----------------
  public void addHealth(float amount) {
    // Gains are ignored at 100 or more, but a gain is not clamped, so regeneration can leave
    // health slightly above 100.
    if (amount > 0 && health >= 100) return;

    // Dead, inactive, finished or frozen cars take no damage or healing; after explode this also
    // makes further calls do nothing.
    if (!this.isActive || health <= 0 || player.enemyIsFinished || cFreezeMode != 0) return;

    if (player.nametag != null) {
      // Damage to an enemy makes its nametag show.
      if (player.isEnemy && amount < 0) {
        player.nametag.showEnemyTag();
      }
    }

    health += amount;
    // Only damage reveals the bar: 100 frames for non-player cars, 40 for the player.
    if (healthBar != null && amount < 0) {
      if (!player.isPlayer) {
        cShowHealth = 100;
      } else {
        cShowHealth = 40;
      }
      if (cShowHealth > 0) {
        showChildren(healthBar, true);
        // Uniform scale health/100, e.g. 75 health gives 0.75; LateUpdate then overwrites it each
        // frame while the bar is shown.
        float scaleCoef = health * 0.01f;
        healthBarGreenTF.localScale = new Vector3(scaleCoef, scaleCoef, scaleCoef);
      }
    }
    // Reaching zero or below hides the bar and explodes the car.
    if (health <= 0) {
      cShowHealth = 0;
      showChildren(healthBar, false);
      explode();
    }
  }

  // ---------------
  public void updateHealth(float newHealth) {
    // Turns an absolute value into a delta so the same rules apply, e.g. health 80 and newHealth
    // 50 call addHealth(-30).
    if (newHealth != health) {
      addHealth(newHealth-health);
    }
  }
  
  // ---------------
  void explode() {
    // Only an active car can explode; setActive(false) below prevents a second explosion.
    if (!isActive) return;
    // For the local player the network car is told first, and a player still seated is killed.
    if (player.isPlayer) {
      netcar.explodePlayer();
      if (player.isInCar) {
        print("Car.explode:g.exitCar()");
        player.die();
      }
    }


    if (carSound != null) {
      carSound.explode();
    }

    if (fx_explode) {
      GameObject fx = (GameObject)Instantiate(fx_explode, tf.position, Quaternion.identity);

      Rigidbody[] rbs = fx.transform.GetComponentsInChildren<Rigidbody>();
      foreach (Rigidbody r in rbs) {
        // Debris from the effect inherits the car's velocity so it flies along with the wreck.
        r.velocity += rb.velocity;
      }
    }

    if (blastObjs != null && blastObjs.Length > 0) {
      foreach (GameObject blastObj in blastObjs) {
        // Each piece spawns within 2 units of a point 1 unit above the car.
        GameObject blastPiece = (GameObject)Instantiate(blastObj, tf.position + new Vector3(0,1,0) + Random.onUnitSphere*2, Quaternion.identity);
        if (blastObjRndForce != 0) {
          // The outward push grows with the piece's offset from the car (900 per unit), plus a
          // random shove; with blastObjRndForce at 0 pieces get neither.
          blastPiece.GetComponent<Rigidbody>().AddForce((blastPiece.transform.position - transform.position)*900);	// push outward, so spin is added
          blastPiece.GetComponent<Rigidbody>().AddForce(Random.onUnitSphere*blastObjRndForce);
          blastPiece.GetComponent<Rigidbody>().velocity += rb.velocity;
        }
      }
    }

    // In arena mode a carried flag is dropped and the player marked as killed while holding it.
    if (Game.multiplayerMode == "arena" && flagAttached) {
      flagAttached.drop(true);
      flagAttached = null;
      player.killedHoldingFlag = true;
    }

    // Deactivating makes the car's rigidbodies kinematic, so the wreck stops moving until revive.
    setActive(false);

    // Respawn waits g.respawnDelay seconds, or a fixed 4 in SoccerCow.
    float delay = g.respawnDelay;
    if (Game.title == "SoccerCow") {	// force longer delay since players don't keep their powerups
      delay = 4;
    }
    g.gameManager.respawnCarIn(this, delay);
  }

  // --------
  public void setActive(bool active) {
    isActive = active;
    if (antennae != null) {
      showChildren(antennae, active);
    }

    // Only rigidbodies on this object are affected, not those on children.
    Rigidbody[] rbs = transform.GetComponents<Rigidbody>();
    foreach (Rigidbody r in rbs) {
      r.isKinematic = !active;
    }

    foreach (GameObject obj in deactivateOnDeathObjs) {
      if (obj != null) obj.SetActive(active);
    }
  }

  // -------------
  public void revive() {
    // Race bots stay dead from the kill-all phase onward.
    if (isRaceBot && Game.chosenPhase >= Game.kPhaseKillAll) {
      print("Game.chosenPhase="+Game.chosenPhase+" so, ignoring revive()");
      return;
    }
    setActive(true);
    // Health is set to 100 first, so the following addHealth(100) returns at its full-health check
    // and health stays 100.
    health = 100;
    addHealth(100);

    if (healthBar != null) {
      showChildren(healthBar, false);
    }

    // Turbo is refilled and the car moved to a respawn point before the player is revived.
    turboJuice = 100;
    gotoCheckpoint();

    player.revive();
  }

  // -------------
  void gotoCheckpoint() {
    if (isRaceBot && Game.chosenPhase >= Game.kPhaseKillAll) {
      print("Game.chosenPhase="+Game.chosenPhase+" so, ignoring gotoCheckpoint()");
      return;
    }


    // Clearing both velocities keeps the respawned car from carrying the wreck's momentum.
    if (rb != null) {
      rb.velocity = Vector3.zero;
      rb.angularVelocity = Vector3.zero;
    }


    GameObject obj = null;
    GameObject bestScoreObj = null;
    float bestScore = 999999f;
    // Respawn markers are used only by the player, and only when more than 500 units from spawn;
    // otherwise, or when no marker qualifies, the race or spawn branches run.
    if (player.isPlayer && GameObject.Find("respawn1") != null && Vector3.Distance(tf.position,spawnPos.position) > 500) {

      // Markers are named respawn1, respawn2 and so on, and the search stops at the first missing
      // number.
      for (int o=1; o<999; o++) {	// 999 is a random large number, search for all respawn location markers until they end
        obj = GameObject.Find("respawn"+o);
        if (!obj) break;
        if (obj != prevRespawnObj) {	// avoid getting indefinitely stuck
          float score = Vector3.Distance(tf.position, obj.transform.position);
          // Picks the nearest marker more than 100 units away; e.g. with markers 50, 150 and 300
          // units off, the 150 one wins.
          if (score > 100 && score < bestScore) {	// avoid cases where obj is so close, we continually respawn at it
            bestScore = score;
            bestScoreObj = obj;
          }
        }
      }









      if (bestScoreObj != null) {
        cStuckframes = 0;
        tf.position = bestScoreObj.transform.position + Vector3.up*15 + tf.right*Random.Range(-10f,10f);	// a bit of randomness keeps us from getting stuck in obstacles
        tf.rotation = bestScoreObj.transform.rotation;
        prevRespawnObj = bestScoreObj;



        // The camera is snapped behind the car at once rather than following it across the jump.
        moveCamToCar();


        tf.rotation = bestScoreObj.transform.rotation;

        return;
      }
    }
    // Race mode goes to resetToTrack; other modes respawn at spawnPos with up to 5 units of
    // sideways offset.
    if (g.mode == "race") {
      resetToTrack();
    } else if (spawnPos != null) {	// default, don't reference respawn cameras
          tf.position = spawnPos.position + transform.right*Random.Range(-5f,5f);	// a bit of randomness keeps us from getting stuck in obstacles
          tf.rotation = spawnPos.rotation;
    }

  }

  // ---------------
  void moveCamToCar() {
    // Puts the camera 10 units behind and 2 above the car, looking at it; g.cam must have been set
    // by insertPlayer.
    g.cam.tf.position = tf.position - tf.forward*10 + tf.up*2;
    g.cam.tf.LookAt(tf.position);

  }





  // ------------
  void resetToTrack() {
    print("TODO:resetToTrack");
  }





  // -------
  void LateUpdate()
  {
    if (cShowHealth > 0) {
      float scaleCoef = health * 0.01f;
      // The green part's z scale follows health, e.g. 60 health gives 0.6 at a fixed 0.25
      // thickness.
      healthBarGreenTF.localScale = new Vector3(0.25f, 0.25f, scaleCoef);

      // Distance is scaled so the bar grows as the car gets farther away; e.g. 100 units gives
      // 1.6, and with healthBarScaleCoef 0.5 the scale is 0.2 + 0.8 = 1.0.
      float scaledDistFromCam = Vector3.Distance(Camera.main.transform.position, tf.position) * 0.016f;
      scaleCoef = 0.2f + scaledDistFromCam * healthBarScaleCoef;

      Vector3 healthBarScale = new Vector3(scaleCoef, scaleCoef*0.7f, scaleCoef);
      // Lower armor widens the bar: armorCoef 0.5 adds 1.0 to its z scale.
      healthBarScale.z += (1/armorCoef) * 0.5f;
      healthBar.transform.localScale = healthBarScale;

      // The bar hides on the frame the countdown reaches zero.
      if (--cShowHealth == 0 && healthBar != null) {
        showChildren(healthBar, false);
      }
    }
  }



  // ---------------
  public void assignTeam(string newTeamName) {



    // When the local player joins, the enemy team's force field moves to the ForceField-on layer
    // and is told to use 0.2 alpha.
    if (player.isPlayer && GameObject.FindGameObjectWithTag("ForceField-"+player.enemyTeamName) != null) {  // remove enemy force field when we join a team
      GameObject ff = GameObject.FindGameObjectWithTag("ForceField-"+player.enemyTeamName);
      ff.layer = LayerMask.NameToLayer("ForceField-on");
      ff.SendMessage("setOrigAlpha", 0.2f);
    }


    // Both the car and its skinned mesh get setNameColor; DontRequireReceiver means objects
    // without a handler are skipped silently.
    SendMessage("setNameColor", player.teamName, SendMessageOptions.DontRequireReceiver);
    if (colorSkinnedRenderer != null) {
      colorSkinnedRenderer.gameObject.SendMessage("setNameColor", player.teamName, SendMessageOptions.DontRequireReceiver);
    }



    bool colorApplied = false;

    // Blue and red teams get a tint and any other team plain white.
    if (player.teamName == "blue") {
      colorApplied = assignColor(new Color(0.5f,0.5f,0.9f));
    }
    else if (player.teamName == "red") {
      colorApplied = assignColor(new Color(0.9f,0.5f,0.5f));
    }
    else {
      colorApplied = assignColor(new Color(1,1,1));
    }




    // When tinting reports no success, every color renderer gets the material loaded from
    // Resources as "car"+carTypeNum+newTeamName.
    if (!colorApplied && colorRenderers != null) {
      print("Applying Color Texture..");
      foreach (MeshRenderer colorRenderer in colorRenderers) {
        print("colorRenderer="+colorRenderer + " LOAD: car"+carTypeNum+newTeamName);
        colorRenderer.material = Resources.Load("car"+carTypeNum+newTeamName) as Material;
      }

    }




    // Non-player cars decide whether they are enemies only once the local player exists.
    if (!player.isPlayer && g.player != null) {
      player.assignIsEnemy();
    }

  }

  // ------
  public bool assignColor(Color newColor) {

    bool colorApplied = false;
    int matCount = 0;
    if (colorRenderers == null) {
      return false;
    }

    // Renderer.materials gives this renderer's own material instances, so tinting does not change
    // shared materials.
    foreach (Renderer colorRenderer in colorRenderers) {

      foreach (Material mat in colorRenderer.materials) {
        matCount++;
        if (mat.name.StartsWith("ColorMe")) {

          // matCount runs across all renderers, so success is reported only when the very first
          // material is a ColorMe one; e.g. [Paint, ColorMe] is tinted but returns false.
          if (matCount == 1) colorApplied = true;

          mat.color = newColor;
          print("assignColor "+mat.name+": mat.color="+mat.color);
        }
      }
    }


    return colorApplied;

  }

  // ---------------
  public void assignUpgrades(int[] upgrades) {
    if (uAssigned) {
      print("WARNING: uAssigned!!!");
      return;
    }
    uAssigned = true;

    // Each speed level adds g.speedUpgradeInfluence to topSpeed.
    if (upgrades[Game.kSpeed] > 0) {
      assignTopSpeed(topSpeed + upgrades[Game.kSpeed] * g.speedUpgradeInfluence);
    }
    if (upgrades[Game.kGunDamage] > 0) {
      damageUpgrade = upgrades[Game.kGunDamage];
    }
    if (upgrades[Game.kGunRecharge] > 0) {
      rechargeUpgrade = upgrades[Game.kGunRecharge];
    }
    // Shields cut armorCoef by 0.06 per level in RoadRage with no floor, or else by 0.035 per
    // level floored at 0.4; e.g. level 10 gives 0.65, level 20 gives 0.4.
    if (upgrades[Game.kShield] > 0) {
      if (Game.title == "RoadRage") {
        armorCoef = armorCoef - (0.06f*upgrades[Game.kShield]);
      } else {
        armorCoef = armorCoef - (0.035f*upgrades[Game.kShield]);
        if (armorCoef < 0.4f) {
          print("WARNING:  armorCoef<0.4  ABORT!!");
          armorCoef = 0.4f;
        }
      }
    }
    if (upgrades[Game.kShieldRecharge] > 0) {
      // Each level adds 0.5 to healthRegenRate, i.e. 0.25 health per second in Update.
      healthRegenRate += upgrades[Game.kShieldRecharge]*0.5f;
    }
    if (upgrades[Game.kTurbo] > 0) {
      // Each turbo level adds 0.1 (RoadRage) or 0.065 to the turbo engine multiplier.
      if (Game.title == "RoadRage") turboThrottleCoef += upgrades[Game.kTurbo]*0.1f;
      else turboThrottleCoef += upgrades[Game.kTurbo]*0.065f;
    }
    if (upgrades[Game.kTurboRecharge] > 0) {
      turboJuiceRechargeRate += upgrades[Game.kTurboRecharge];
    }
  }



  // --------------
  void Update () {
    // Distance to the camera is kept up to date even for cars without a driver.
    distToCam = Vector3.Distance(tf.position, Camera.main.transform.position);

    // Driverless cars skip input, regeneration and turbo entirely.
    if (!player) {
      return;
    }

    if (player.isPlayer) {
      steer = Input.GetAxis("Horizontal");
      // Keyboard keys override the axis; with no key held steer is the unsmoothed axis, so a
      // gamepad's analog value still steers and a released key stops at once.
      if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow)) {
        steer = 1f;
      } else if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow)) {
        steer = -1f;
      } else {
        steer = Input.GetAxisRaw("Horizontal");
      }

      // Throttle follows the same key-over-axis rule as steering.
      throttle = Input.GetAxis("Vertical");
      if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow)) {
        throttle = 1;
      } else if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow)) {
        throttle = -1;
      } else {
        throttle = Input.GetAxisRaw("Vertical");
      }
    }





    // Regenerates healthRegenRate*0.5 per second, e.g. rate 1 gives 0.5 health per second;
    // addHealth's checks stop it at full health or when dead or frozen.
    addHealth(healthRegenRate*0.5f*Time.deltaTime);






    // show brake glow
    if (tailLightL != null) {
      // Brake lights glow while throttle is negative, and the right light copies the left.
      tailLightL.gameObject.SetActive(throttle < 0);
      tailLightR.gameObject.SetActive(tailLightL.gameObject.GetActive());
    }





    // determine turboActive...
    bool active = false;
    // The local player requests turbo with Shift; single-player opponents and race bots request it
    // with two or more wheels down and |targetAngle| below 0.005; networked cars use
    // muTurboActive.
    if (player.isPlayer) {
      if (turboEnabled) {
        if (Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.LeftShift)) {
          active = true;
        }
      }
    }
    else if (Game.isSinglePlayer || isRaceBot) {
      if (wheelsOnGround >= 2 && Mathf.Abs(targetAngle) < 0.005f) {
        active = true;
      }
    } else {
      active = muTurboActive;
    }



    // Super turbo always requests turbo, but a freeze cancels every request.
    if (superTurboActive) active = true;

    if (cFreezeMode > 0) {
      active = false;
    }

    if (active) {
      if (turboJuice > 0) {
        if (turboActive) {
          // Juice burns burnRate per second, and super turbo adds twice that; at 30 that is 30/s
          // normally and 90/s in super turbo.
          turboJuice -= Time.deltaTime * turboJuiceBurnRate;
          if (superTurboActive) {
            turboJuice -= Time.deltaTime * turboJuiceBurnRate * 2;
          }

        }

        // Super turbo ends once juice drops under 20, leaving ordinary turbo running.
        if (superTurboActive && turboJuice < 20) superTurboActive = false;
        if (turboJuice < 0) {
          turboJuice = 0;
          if (turboActive) carSound.stopTurbo();
        }
      }
      // Starting needs more than 20 juice, so an emptied tank has to recharge past 20 before turbo
      // can come back.
      if (!turboActive && turboJuice > 20) {
        carSound.startTurbo();

        pressingTurbo = true;

        turboActive = true;
      }

      pressingTurbo = true;

    } else {
      // Releasing the request stops the turbo sound only if turbo was actually running.
      if (pressingTurbo && turboActive) {
        turboActive = false;
        superTurboActive = false;
        carSound.stopTurbo();
      }
      turboActive = false;
      superTurboActive = false;
    }




    // Recharge runs only while turbo is off; at 5 per second refilling from 0 to the 20 start
    // threshold takes 4 s.
    if (!turboActive && turboJuice < 100) {
      turboJuice += Time.deltaTime * turboJuiceRechargeRate;
    }
    if (turboJuice <= 0) {
      turboActive = false;
      superTurboActive = false;
    }
    // Running turbo forces full throttle regardless of input.
    if (turboActive) throttle = 1;




    // show turboFX
    if (turboFX != null) {
      turboFX.SetActive(turboActive);
    }
  }

  // ---------------
  void OnCollisionStay(Collision col) {
    // Called each physics step while touching something, so cFramesSinceCol counts steps since the
    // last contact.
    cFramesSinceCol = 0;
  }

  // FixedUpdate
  // ------------
  void FixedUpdate () {

    cFramesSinceCol++;


    // A positive camera-space z means the car is in front of the camera.
    Vector3 relativePos = Camera.main.transform.InverseTransformPoint(tf.position);
    // local z position:
    if (relativePos.z > 0) {
      isInFront = true;
    } else {
      isInFront = false;
    }


    // Local velocity: x is sideways, y is up and z is forward relative to the car.
    relativeVelocity = tf.InverseTransformDirection(rb.velocity);
    curSpeed = new Vector3(relativeVelocity.x, 0, relativeVelocity.z).magnitude;
    if (curSpeed > recordSpeed) recordSpeed = curSpeed;



    curSpeedFactor = relativeVelocity.z / topSpeed;

    // Non-vehicles get speed stats only, with no driving forces.
    if (!isVehicle) return;

    // Braking means reverse input while moving forward or standing still.
    if (throttle < 0 && relativeVelocity.z >= 0) {
      isBraking = true;
    } else {
      isBraking = false;
    }

    wheelsOnGround = 0;

    if (useRayCol) {
      foreach (SuperWheel w in superWheels) {
        if (w.isGrounded) wheelsOnGround++;
      }
    } else {
      foreach (WheelCollider wc in wheelCols) {
        if (wc.isGrounded) {
          wheelsOnGround++;
        }
      }
    }

    // A jump needs the lock to be at zero and at least two wheels down or the car floating.
    if (cJumpLock == 0) {
      if (wheelsOnGround >= 2 || isFloating) {
        // Jump input is read straight from the keyboard, so only the local player's car reacts to it.
        if (player && player.isPlayer && Input.GetKey(KeyCode.Space) && jumpEnabled) {
          jump();
        }
      }

    } else {
      cJumpLock--;
    }



    if (steer != 0) {

      float curSteer = steer;
      float curSteerMult = 1;
      // Reverse throttle flips the torque sign, so the car turns like a vehicle backing up.
      if (throttle == 0 && Mathf.Sign(prevSteerDir) == Mathf.Sign(steer)) {
        curSteer = prevSteerDir;
      } else if (throttle >= 0) { 
        curSteerMult = 1;

      } else if (throttle < 0) {
        curSteerMult = -1;
      }
      prevSteerDir = steer;

      // Airborne cars get 40% steering; e.g. mass 1000, steerCoef 10 and full steer give 10,000
      // yaw torque on the ground and 4,000 in the air.
      if (wheelsOnGround > 0) {
        rb.AddRelativeTorque(0, curSteerMult * steer * rb.mass * steerCoef, 0);
      } else {
        rb.AddRelativeTorque(0, curSteerMult * steer * rb.mass * steerCoef * 0.4f, 0);
      }
    }




    // With a held throttle of 1 and throttleCoef 2, x = (x + 2) * 0.97 settles near 64.7.
    engineThrottle += throttle * throttleCoef;
    engineThrottle *= 0.97f;	// apply slowdown to engineThrottle


    if (turboActive) {
      engineThrottle += throttle * turboThrottleCoef;

      if (superTurboActive) {
        engineThrottle += throttle * g.superTurboCoef;
      }

      // With no wheels down, turbo pushes the car forward directly, e.g. mass 1000 * 1.5 * 40 =
      // 60,000.
      if (wheelsOnGround == 0) {
        Vector3 forwardForce = tf.forward * rb.mass * turboThrottleCoef * airborneThrottleCoef;
        rb.AddForce(forwardForce);
      }
    }

    // correction force:
    if (pushUprightIfFlipped) {



      // upness is the nose's pitch (forward.y) and rightness the roll (negative right.y); both are
      // zero when level.
      float upness = tf.forward.y;
      float rightness = -tf.right.y;



      // if bumping and upside down...
      if (cFramesSinceCol < 10 && tf.localEulerAngles.z > 80 && tf.localEulerAngles.z < 280) {

          float angularVelMag = rb.angularVelocity.magnitude;
          if (angularVelMag < 4.0f) angularVelMag = 4.0f;
          // Roll spin is kept at least 0.1 and torque is applied along it, strengthening the roll
          // so the car flips over; a tiny negative spin becomes +0.1.
          float localAngVel = tf.InverseTransformVector(rb.angularVelocity).z;
          if (Mathf.Abs(localAngVel) < 0.1f) localAngVel = 0.1f;
          rb.AddRelativeTorque(new Vector3(0, 0, localAngVel * Mathf.Abs(rightness) * rb.mass * 1000));

      } else {
        // Otherwise a spring torque pitches and rolls the car toward level, cut to 20% (1.2 to
        // 0.24) with no wheels or all four wheels down.
        float uprightStrength = 1.2f;
        if (wheelsOnGround <= 0 || wheelsOnGround >= 4) {
          uprightStrength *= 0.2f;
        }
        rb.AddRelativeTorque(new Vector3(upness * rb.mass * uprightSpringCoef * uprightStrength, 0, rightness * rb.mass * uprightSpringCoef * uprightStrength));
      }

    } // end pushUprightIfFlipped

    // Damps spin by 8% each physics step.
    rb.angularVelocity *= 0.92f;

    // reduce sliding
    if (wheelsOnGround > 0) { //very high drift on no wheels on ground
      // With any wheel down, local sideways and forward velocity shrink by 3% per step while
      // vertical velocity is left unchanged.
      Vector3 relVel = tf.InverseTransformVector(rb.velocity);
      relVel.x *= groundFrict;
      relVel.z *= groundFrict;
      rb.velocity = tf.TransformVector(relVel);
    }
    
  }

}
