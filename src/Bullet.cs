/*
 * Moves a projectile by hand each physics step and finds hits by raycasting the path it has
 * covered since the last check. Awake caches the Game, the attached mgProjectile and the
 * transform. Start fixes the velocity and the lifetime. FixedUpdate advances the position and ends
 * the flight on water entry. On a hit against a car or a surface whose tag matches an impact
 * prefab, it spawns holes, pushes rigidbodies and lets mgProjectile play the impact. It then
 * applies damage, subject to spawn and teammate protection. It also reads the static
 * CarCam.insideUnderwaterTunnel flag.
 */
using UnityEngine;
using System.Collections.Generic;
public class Bullet : MonoBehaviour
{
    [HideInInspector]
    public bool doDamage;
    public int speed = 500;
    public float life = 3f;
    public int damage = 20;
    public int impactForce = 10;
    public bool impactHoles = true;
    public List<GameObject> impactObjects = new List<GameObject>();
    /// <summary>
    /// Set once in Start and not changed afterwards by the code shown here.
    /// </summary>
    Vector3 velocity;
    /// <summary>
    /// Integrated position that is written to the transform at the end of every active step.
    /// </summary>
    Vector3 newPos;
    /// <summary>
    /// Start of the next raycast segment; it only moves forward when a raycast actually runs.
    /// </summary>
    Vector3 oldPos;
    /// <summary>
    /// Once set by a splash or a hit, FixedUpdate returns at once, so the bullet freezes until one
    /// of the Destroy calls removes it.
    /// </summary>
    bool hasHit;
    [HideInInspector]
    public mgProjectile mgProj;
    Transform tf;
    /// <summary>
    /// Recomputed every step as 30% of the distance to the game camera, so a bullet 100 units away
    /// is only raycast once its unchecked path exceeds 30 units.
    /// </summary>
    float rayUpdateDistance = 40f;
    Game g;
    void Awake()
    {
        g = FindObjectOfType(typeof(Game)) as Game;
        mgProj = GetComponent<mgProjectile>();
        tf = transform;
    }
    void Start()
    {
        newPos = transform.position;
        oldPos = newPos;
        // The shooter's speed is added along the bullet's own forward, whatever direction the car
        // moves in: speed 500 with a car moving at 40 gives 540 units per second.
        velocity = speed * transform.forward;
        if (mgProj.car != null && mgProj.car.rb != null)
        {
            velocity += mgProj.car.rb.velocity.magnitude * transform.forward;
        }
        // Ensures removal after life seconds even if nothing is ever hit.
        Destroy(gameObject, life);
    }
    void removeFX()
    {
        mgProj.blueFX.SetActive(false);
        mgProj.redFX.SetActive(false);
    }
    void FixedUpdate()
    {
        if (hasHit) return;
        newPos += velocity * Time.deltaTime;
        // The splash is skipped while the camera flag says the scene is inside an underwater
        // tunnel.
        if (g.water && newPos.y < Game.waterY && !CarCam.insideUnderwaterTunnel)
        {
            mgProj.splash();
            removeFX();
            hasHit = true;
            return;
        }
        // proximity explode
        if (mgProj.car != null && mgProj.explodeDistThresh > 0f && mgProj.checkArea())
        {
            // hasHit is not set here, so the movement and the raycast below still run in this same
            // step.
            removeFX();
            mgProj.impact();
        }
        // Ray detection optimization
        Vector3 delta = newPos - oldPos;
        float deltaDist = delta.magnitude;
        rayUpdateDistance = Vector3.Distance(tf.position, g.cam.tf.position) * .3f;
        // Below the threshold no ray is cast and oldPos stays put, so the unchecked segment keeps
        // growing across steps until it is long enough.
        if (deltaDist > rayUpdateDistance)
        {
            RaycastHit hit;
            int ignoreRaycast = 1 << LayerMask.NameToLayer("Ignore Raycast");
            int lTrackWall = 1 << LayerMask.NameToLayer("TrackWall");
            int lPlayer = 1 << LayerMask.NameToLayer("Player");
            // Bot bullets skip the Player layer; the branch below puts it back in the mask for
            // bullets with no car or a non-bot car.
            int mask = ~(ignoreRaycast | lTrackWall | lPlayer);
            if (mgProj.car == null || !mgProj.car.isRaceBot)
            {
                mask = ~(ignoreRaycast | lTrackWall);
            }
            
            // The ray runs from oldPos along the whole accumulated segment, with the segment's
            // length as its maximum distance.
            if (Physics.Raycast(oldPos, delta, out hit, deltaDist, mask))
            {
                bool didHit = false;
                // Turns an impact prefab so that its up axis follows the surface normal.
                Quaternion localRot = Quaternion.FromToRotation(Vector3.up, hit.normal);
                // Looking at the root means that a hit on any child collider of a car counts as
                // that car.
                mgCar carHit = hit.transform.root.GetComponent<mgCar>();
                if (carHit != null)
                {
                    if (carHit.isActive)
                        didHit = true;
                    else
                    {
                        // A dead car alone does not stop the bullet, but a matching impact prefab
                        // below can still set didHit.
                        didHit = false;
                        print("WARNING: hitting " + carHit + " which is already killed!");
                    }
                }
                if (carHit != null && carHit == mgProj.car)
                { // hitting your own car!  - DontDamage
                    // Hits on the shooter's own car skip the impact holes and leave didHit false,
                    // so the bullet flies on.
                    didHit = false;
                }
                else if (impactHoles)
                { // Other-Planet aware impact holes
                    for (int o = 0; o < impactObjects.Count; o++)
                    {
                        if (impactObjects[o] == null)
                        {
                            continue;
                        }
                        // A collider's tag is matched against prefab names; each matching entry
                        // spawns one instance and counts as a hit.
                        if (hit.collider.tag == impactObjects[o].name)
                        {
                            didHit = true;
                            GameObject impact = Instantiate(impactObjects[o], hit.point, localRot) as GameObject;
                            // hide planet-tiled bullet impact holes
                            if ((impact.GetComponent<Renderer>() != null) && !hit.collider.gameObject.isStatic)
                            {
                                // Holes on non-static colliders are spawned but kept invisible.
                                impact.GetComponent<Renderer>().enabled = false;
                            }
                        }
                    }
                }
                if (didHit)
                {
                    // Snaps to the hit point so that the final write to the transform lands on the
                    // surface.
                    newPos = hit.point;
                    hasHit = true;
                    // some effects
                    Vector3 force = impactForce * 2f * tf.forward;
                    // The push is impactForce times 2 along the bullet's forward, so 10 gives 20;
                    // objects whose root is tagged Player are never pushed.
                    if (hit.rigidbody && hit.transform.root.tag != "Player")
                    {
                        hit.rigidbody.AddForceAtPosition(force, hit.point);
                    }
                    Collider collider = hit.collider;
                    if (collider.tag == "bmBug")
                    {
                        // bmBug damage is 25 plus an integer from 0 to 9, so 25 to 34.
                        collider.gameObject.GetComponent<bmStatus>().bmApplyDamage(25 + Random.Range(0, 10), tf.forward * 50);
                    }
                    else if (collider.tag.Length >= 10
                     && collider.tag.Substring(0, 10) == "ForceField"
                    )
                    {
                        // The length check keeps Substring from throwing on tags shorter than 10
                        // characters.
                        collider.gameObject.GetComponent<FadeShader>().setAlpha(.5f);
                    }
                    removeFX();
                    // Impact effects play before any damage rule is checked, so protected targets
                    // still show the hit.
                    mgProj.impact();
                    // Deal Damage
                    if ((mgProj.player != null && mgProj.player.isRaceBot) ||
                    (g.player != null && mgProj.player == g.player))
                    { // bullets cause damage only if the player is "in the zone"
                        if (carHit != null)
                        {
                            // A car whose player was killed less than spawnProtectionSecs ago
                            // takes no damage and only shows a notice.
                            if (carHit.player.secsSinceKilled < g.spawnProtectionSecs)
                            {
                                g.inform("(Spawn Protected)");
                            }
                            else if (!carHit.player.isEnemy && !carHit.isPickUp)
                            { // Direct Fire on Friends not allowed
                                g.inform("(TeamMate Protected)");
                                g.informDmg(-999999, tf.position);
                            }
                            else
                            {
                                // Negative means damage: dmgCoef 20 with damageUpgrade 5 passes
                                // -15.
                                mgProj.causeDamage(carHit, -mgProj.dmgCoef + mgProj.car.damageUpgrade);
                            }
                        }
                        else if (hit.transform.tag == "Blood" && doDamage)
                        {
                            // Damage sent up the hit hierarchy only reaches objects tagged Blood
                            // when doDamage is set, and a missing receiver is not an error.
                            hit.transform.SendMessageUpwards("ApplyDamageHitBox", damage, SendMessageOptions.DontRequireReceiver);
                            print("ApplyDamage:" + damage);
                        }
                    }
                    // After a hit the object lingers for one second before removal.
                    Destroy(gameObject, 1f);
                }
            }
            // The next segment starts from the position written in the previous step, not from
            // newPos.
            oldPos = tf.position;
        }
        tf.position = newPos;
    }
}
