/*
 * Drives a smoke particle emitter under a wheel from SuperWheel.dirtForce. Awake instantiates the
 * prefab as a child placed at the bottom of the tire. Update feeds dirtForce above the threshold
 * into a decaying dustiness, floored at 1, and maps that value to the particles' energy and size.
 */
using UnityEngine;

public class Skidsmoke : MonoBehaviour {
    public float smokeThresh = 9f, dustinessCoef = 0.1f, maxSize = 4;
    public GameObject smokePrefab;
    GameObject smoke;
    ParticleEmitter smokeEmitter;
    ParticleSystem pSys;
    Transform tf;
    float tireRadius;
    mgCar car;
    void Awake() {
        tf = transform;
        car = tf.root.GetComponent("mgCar") as mgCar;
        tireRadius = GetComponent<WheelCollider>().radius;
        superWheel = GetComponent("SuperWheel") as SuperWheel;

        smoke = Instantiate(smokePrefab);
        smoke.transform.parent = tf;
        smoke.transform.localPosition = new Vector3(0, -tireRadius, 0);
        smokeEmitter = smoke.GetComponent<ParticleEmitter>();
        pSys = smoke.GetComponent<ParticleSystem>();
    }

    float dustiness;
    SuperWheel superWheel;
    void Update() {
        // E.g. dirtForce 19 adds (19 − 9) × 0.1 = 1 per frame; below 9 the addition is negative,
        // and the 0.95 decay pulls dustiness back to the floor of 1.
        float dustinessAdd = (superWheel.dirtForce - smokeThresh) * dustinessCoef;
        dustiness += dustinessAdd;
        dustiness *= 0.95f;

        if (dustiness < 1) dustiness = 1;

        smokeEmitter.minEnergy = dustiness;
        smokeEmitter.maxEnergy = dustiness * 1.2f;

        // Dustiness 5 gives sizes 2–2.4 and energy 5–6.
        smokeEmitter.minSize = dustiness * 0.4f;
        smokeEmitter.maxSize = smokeEmitter.minSize * 1.2f;
    }
}
