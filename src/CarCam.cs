/*
 * Smoothed chase camera for the car it is attached to. init must run first to cache the main
 * camera and the car and to pick the up-axis mode. init picks car-relative up when an mgPlanet
 * exists and world up otherwise. FixedUpdate widens the field of view with forward speed. It then
 * eases the camera toward a point behind and above the car, aims it ahead of the car and blends
 * the result with the previous step's rotation.
 */
using UnityEngine;
public class CarCam : MonoBehaviour
{
    public float lookUp = 2f;
    public float dist = 2f;
    public float height = 6f;
    public float approachSpeed = 5f;
    public float fovSensitivity = .07f;
    public float lookAhead = 2f;
    public float verticalAimSpeed = .2f;
    public float verticalPosSpeed = .5f;
    public float rotateSpeed = .2f;
    public static bool viewModeCockpit = false;
    public static bool viewModeAimed = false;
    public Transform relativeYObj;
    [HideInInspector]
    public Transform bossT;
    /// <summary>
    /// Static flag shared with Bullet, which skips its water splash while it is true.
    /// </summary>
    public static bool insideUnderwaterTunnel = false;
    float fov;
    Camera cam;
    Transform camT;
    Vector3 goalPos;
    mgCar car;
    [HideInInspector]
    public Transform tf;
    Vector3 newTargetPosition;
    bool usePlanetY;
    bool useLocalY;
    float prevZrot;
    float prevXrot;
    float prevY;
    Quaternion prevRot;
    /// <summary>
    /// FixedUpdate only returns early while car is unset, so this must run before the first physics
    /// step.
    /// </summary>
    public void init()
    {
        cam = Camera.main;
        fov = cam.fieldOfView;
        camT = cam.transform;
        tf = transform;
        car = GetComponent<mgCar>();
        usePlanetY = (FindObjectOfType<mgPlanet>() != null);
        if (usePlanetY)
        {
            // useLocalY is only ever turned on together with usePlanetY here.
            useLocalY = true;
        }
        prevY = camT.position.y;
        prevRot = camT.rotation;
    }
    void FixedUpdate()
    {
        if (!car)
        {
            return;
        }
        // The field of view grows with forward speed: base 60, relative z 50 and sensitivity .07
        // give 63.5.
        cam.fieldOfView = fov + car.relativeVelocity.z * fovSensitivity;
        if (useLocalY)
        {
            goalPos = tf.position - tf.forward * dist + tf.up * height;
        }
        else
        {
            goalPos = tf.position - tf.forward * dist + Vector3.up * height;
            // Half-way blend toward the goal height each step, measured from the last camera
            // height.
            goalPos.y = Mathf.Lerp(prevY, goalPos.y, verticalPosSpeed);
        }
        // At approachSpeed 5 and a 0.02-second step, the camera covers 10% of the remaining gap
        // each step.
        camT.position = Vector3.Lerp(camT.position, goalPos, approachSpeed * Time.deltaTime);
        if (useLocalY)
        {
            newTargetPosition = tf.position + tf.up * lookUp + tf.forward * lookAhead;
        }
        else
        {
            newTargetPosition = tf.position + Vector3.up * lookUp + tf.forward * lookAhead;
        }
        if (usePlanetY)
        {
            Vector3 norm = camT.position.normalized;
            // On a planet the up vector is the camera's direction from the world origin.
            camT.LookAt(newTargetPosition, norm);
        }
        else if (useLocalY)
        {
            camT.position = new Vector3(camT.position.x, Mathf.Lerp(prevY, newTargetPosition.y, verticalPosSpeed), camT.position.z);
            camT.LookAt(newTargetPosition, tf.up);
        }
        else
        {
            newTargetPosition.y = Mathf.Lerp(prevY, newTargetPosition.y, Time.deltaTime * verticalAimSpeed);
            camT.LookAt(newTargetPosition);
        }
        // Keeps only rotateSpeed (20%) of the new aim per step, which damps sudden turns.
        camT.rotation = Quaternion.Lerp(prevRot, camT.rotation, rotateSpeed);
        prevY = camT.position.y;
        // These stored values feed next step's height and rotation blends.
        prevRot = camT.rotation;
    }
}
