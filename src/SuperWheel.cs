/*
 * Per-wheel physics and visuals for the car on the root object. Each FixedUpdate finds ground
 * through a WheelCollider hit or, when car.useRayCol is set, a raycast against the Ground layer,
 * and derives springPressure from it. It then applies sideways friction, spring and throttle
 * forces to the car's rigidbody, adds skid marks through the Skidmarks component on this object,
 * and computes dirtForce, which Skidsmoke reads. That value also drives terrain deformation and
 * debris chunks, and the child wheel graphic is then updated. Start must cache its references
 * before the first physics step.
 */
using UnityEngine;

public class SuperWheel : MonoBehaviour {
    Game g;
    public float damper = 1, spring = 10;
    public float radius = 0.5f;
    public float springPressureCoef = 1;
    public float sidewaysFrictMag = 20;
    float curTraction;
    bool isSteerWheel;
    mgCar car;
    /// <summary>
    /// Used only when car.useRayCol is false, and radius is then replaced by the collider's radius.
    /// </summary>
    WheelCollider wheelCol; // used if the RayCol option is disabled
    Skidmarks skidmarks;
    bool isOffroad;
    Vector3 addForce = Vector3.zero;
    Vector3 wheelPosGoal = Vector3.zero;
    float wheelGraphicPosLerpCoef = 18f;
    Transform wheelGraphic;
    int rotDir = 1;
    Transform tf;
    Vector3 groundSpeed = Vector3.zero, wheelVelo = Vector3.zero;
    float maxReach, springPressure;
    [HideInInspector]
    public float groundPressure;
    [HideInInspector]
    public bool isGrounded;
    bool isLeftWheel;
    float skidGroundSpeed;
    [HideInInspector]
    public float dirtForce;
    public float skidThresh;
    mgTerrainDeform terrainDeform;
    /// <summary>
    /// Not reset each step, so it keeps the last surface value while the wheel is airborne.
    /// </summary>
    bool isTouchingGround;
    public bool skidChunksEnabled = true;
    Vector3 lastEmitPosition = Vector3.zero;
    /// <summary>
    /// Holds the index returned by Skidmarks.AddSkidMark; -1 makes the next mark start a new strip.
    /// </summary>
    int lastSkidmark = -1;
    float LOD1 = 200;

    void Start() {
        g = (Game)(FindObjectOfType(typeof(Game)));
        tf = transform;
        terrainDeform = (mgTerrainDeform)FindObjectOfType(typeof(mgTerrainDeform));
        car = tf.root.gameObject.GetComponent("mgCar") as mgCar;

        if (!car.useRayCol) {
            wheelCol = GetComponent("WheelCollider") as WheelCollider;
            if (wheelCol != null) radius = wheelCol.radius;
        }

        maxReach = radius;
        skidmarks = GetComponent("Skidmarks") as Skidmarks;
        if (!g.isPlayLevel) {
            skidChunksEnabled = false;
        }

        // The first child is the rolling graphic, and its parent is what steering rotates.
        wheelGraphic = transform.GetChild(0);
        rotDir = 1;

        // Only names ending in FL or FR are treated as steering wheels.
        if (tf.name.EndsWith("FL") || tf.name.EndsWith("FR"))
            isSteerWheel = true;
    }

    void FixedUpdate() {
        // Reset each step so an airborne wheel contributes no pressure, traction or dirt.
        wheelPosGoal = Vector3.zero;					// wheel position target
        isGrounded = false;									// if this wheel is grounded
        curTraction = 0f;										// current traction (0 - 1)
        springPressure = 0;
        dirtForce = 0;
        wheelVelo = car.rb.GetPointVelocity(wheelGraphic.transform.position);

        groundSpeed = tf.InverseTransformDirection(wheelVelo);
        // Sideways speed in the wheel's local x drives skids, skid sound and dirt.
        skidGroundSpeed = Mathf.Abs(groundSpeed.x);
        Vector3 groundPoint = Vector3.zero, groundNormal = Vector3.zero;
        float groundAmount = 0; // ray/spring pressure

        if (!car.useRayCol) {
            WheelHit wheelCheck = new WheelHit();
            if (wheelCol.GetGroundHit(out wheelCheck)) {
                isGrounded = true;
                groundPoint = wheelCheck.point;
                groundAmount = wheelCheck.force;
                groundNormal = wheelCheck.normal;
                isTouchingGround = isGroundTag(wheelCheck.collider.tag);
                // Target is the wheel centre one radius above the contact, in local space, with y
                // clamped to [-maxReach, 0] so the graphic never rises above its mount.
                wheelPosGoal = tf.InverseTransformPoint(groundPoint + tf.up * wheelCol.radius);
                wheelPosGoal.y = Mathf.Clamp(wheelPosGoal.y, -maxReach, 0);

                if (wheelCheck.force > 0) {
                    // E.g. a hit force of 2000 with coef 1 gives 1 + 2 = 3.
                    springPressure = 1f + wheelCheck.force * 0.001f * springPressureCoef;
                }
                else {
                    springPressure = 1f;
                }
            }
        }
        else {
            RaycastHit rayCheck;
            // The ray starts one radius above the wheel and reaches 2 × radius, so it hits ground
            // up to one radius below.
            int terrainMask = (1 << LayerMask.NameToLayer("Ground"));
            LayerMask checkMask = terrainMask;

            if (Physics.Raycast(tf.position + tf.up * radius, -tf.up, out rayCheck, radius * 2, checkMask)) {
                isGrounded = true;
                groundPoint = rayCheck.point;
                groundAmount = 10;
                groundNormal = rayCheck.normal;
                isTouchingGround = isGroundLayer(rayCheck.collider.gameObject.layer);
                wheelPosGoal = tf.InverseTransformPoint(groundPoint + tf.up * radius);

                // This pressure can be zero or negative, in which case the traction block below is
                // skipped; the spring force scales with mass, spring and this pressure.
                springPressure = (tf.InverseTransformPoint(groundPoint).y - tf.localPosition.y) * springPressureCoef;
                Vector3 fakeSpring = car.tf.up * car.rb.mass * spring * springPressure;

                car.rb.AddForceAtPosition(fakeSpring, tf.position);
            }
        }

        if (isGrounded) {

            // sideways friction
            
            if (car.rb.velocity.magnitude > 0) {
                // fric = clamp01(1/speed) × pressure: at 10 m/s with pressure 1 it is 0.1, so 2
                // m/s of sideways velocity gives 0.1 × 2 × 20 = 4 units of opposing force.
                float fric = Mathf.Clamp01(1f / car.rb.velocity.magnitude) * springPressure;

                Vector3 frictVec = car.tf.right * car.tf.InverseTransformVector(car.rb.velocity).x * fric * sidewaysFrictMag;
                car.rb.AddForce(-frictVec);

                // skids

                if (skidGroundSpeed >= skidThresh || (car.isBraking && Mathf.Abs(car.relativeVelocity.z) > 1)) {
                    if (car.player != null && car.player.isPlayer) {
                        // Skid volume: a sideways speed of 100 gives 0.3.
                        car.carSound.Skid(Mathf.Clamp01(skidGroundSpeed * 0.003f));
                    }

                    // Marks are added only off water, on non-optimized cars, within 300 units of
                    // the camera.
                    if (!car.isOnWater && !car.optimized && car.distToCam < 300) {
                        float distEmit = Vector3.Distance(groundPoint, lastEmitPosition);
                        // A jump of over 30 units breaks the strip; otherwise a mark is added
                        // every minDistance.
                        if (distEmit > 30) { // too far away? new skidmark
                            lastSkidmark = -1;
                        }
                        if (distEmit > skidmarks.minDistance) {
                            lastEmitPosition = groundPoint;
                            float skidBase = 0.1f * (skidGroundSpeed);
                            if (wheelCol != null)
                            {
                                Mathf.Clamp01(groundAmount / wheelCol.suspensionSpring.spring);
                            }
                            // Intensity is 0.1 × sideways speed, so 10 m/s already reaches
                            // AddSkidMark's cap of 1; the mark sits one radius ahead along the
                            // car.
                            lastSkidmark = skidmarks.AddSkidMark(groundPoint + car.tf.forward * radius, groundNormal, skidBase, lastSkidmark);
                        }
                    }
                }
            }
        }

        if (springPressure > 0) {
            curTraction = springPressure;
            dirtForce += springPressure * 1.2f;

            if (car.engineThrottle != 0) {
                Vector3 addForce = car.tf.forward * (car.rb.mass + curTraction);
                // Surfaces other than Mud, Ground or Dirt tags, or the Ground or Collider_Road
                // layers on the ray path, get 10% less drive.
                if (!isTouchingGround) addForce *= 0.9f;
                car.rb.AddForce(addForce * car.engineThrottle);
            }
        }

        // dirtForce = 1.2 × pressure + 0.03 × sideways − 0.03 × |forward| − 7: pressure 12,
        // sideways 20, forward 10 gives 14.4 + 0.6 − 0.3 − 7 = 7.7, just above the effect
        // threshold of 7.
        dirtForce += skidGroundSpeed * 0.03f;
        dirtForce -= Mathf.Abs(groundSpeed.z) * 0.03f;
        dirtForce -= 7;

        if (terrainDeform != null && dirtForce > 7) {
            // Depth is −0.002 × dirtForce × radius; radius is truncated to an int for the last
            // argument, so 0.5 becomes 0.
            terrainDeform.push(tf.position, -0.002f * dirtForce * radius, (int)radius);
        }

        if (isTouchingGround && skidChunksEnabled && groundSpeed.magnitude > 2 && dirtForce > 7) {
            // Random.Range(1, 100) returns 1–99, so dirtForce 20 spawns a chunk on 19 of 99 steps.
            if (Random.Range(1, 100) < (int)dirtForce) {
                Vector3 source = Game.getRndVector(radius * 0.5f, 0.4f) + wheelGraphic.transform.position - tf.up * radius * 0.5f - car.tf.forward * radius;
                float height = Random.Range(0.01f, 0.1f);
                height += dirtForce * car.rb.mass * 0.00001f;
                Vector3 vel = wheelVelo * 0.9f + wheelVelo * skidGroundSpeed * 0.005f;
                vel += car.tf.up * springPressure * 0.1f;
                g.debriManager.createSkidChunk(source, height, vel);
            }
        }

        updateWheelGraphic();
    }

    void updateWheelGraphic() {
        // Spin in degrees comes from forward speed over radius; while braking, only steering
        // wheels keep rolling visually.
        if (!car.isBraking || isSteerWheel) wheelGraphic.Rotate(rotDir * Vector3.right * (groundSpeed.z / radius) * Time.deltaTime * Mathf.Rad2Deg);

        if (isSteerWheel) {
            Vector3 euler = wheelGraphic.parent.localEulerAngles;
            // Target steer is steer × 40 degrees, approached by slerp at rate deltaTime × 5.
            euler.y = car.steer * 40;
            wheelGraphic.parent.localRotation = Quaternion.Slerp(Quaternion.Euler(wheelGraphic.parent.localEulerAngles), Quaternion.Euler(euler), Time.deltaTime * 5);
        }

        // Only y follows the suspension target; x and z keep their current values.
        wheelPosGoal.x = wheelGraphic.localPosition.x;
        wheelPosGoal.z = wheelGraphic.localPosition.z;
        wheelGraphic.localPosition = Vector3.Lerp(wheelGraphic.localPosition, wheelPosGoal, Time.deltaTime * wheelGraphicPosLerpCoef);
    }

    bool isGroundTag(string _tag) {
        return (_tag == "Mud" || _tag == "Ground" || _tag == "Dirt");
    }

    bool isGroundLayer(int _layer) {
        return (LayerMask.LayerToName(_layer) == "Ground" || LayerMask.LayerToName(_layer) == "Collider_Road");
    }


}
