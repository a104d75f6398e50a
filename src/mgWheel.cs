/*
 * Drives a wheel's visual child from its WheelCollider on each physics step. It spins the graphic
 * by the wheel's forward ground speed, turns front wheels by the car's steering and eases the
 * graphic toward the suspension contact height. Contact force is published as groundPressure.
 * Naming decides the behaviour: names ending in L spin positively, and names ending in FL or FR
 * steer.
 */
using UnityEngine;

public class mgWheel : MonoBehaviour 
{
	bool isSteerWheel;
	mgCar car;
	
	WheelCollider wheel;
	bool isOffroad;
	
	Transform wheelGraphic;
	Transform tf;
	
	int rotDir = 1;
	
	float maxReach;
	[HideInInspector] public float groundPressure;
	
	float wheelGraphicPosLerpCoef = 20;
	
	Vector3 groundSpeed = Vector3.zero;
	Vector3 wheelVelo = Vector3.zero;
	
	bool isLeftWheel;
	public float graphicYoffset;
	
	void Start () 
	{
		tf = transform;
		wheel = GetComponent<WheelCollider>();
		wheelGraphic = transform.GetChild(0);
		
		maxReach = wheel.radius;
		
		car = tf.root.GetComponent<mgCar>();
		
		rotDir = -1;
		if (tf.name.EndsWith("L")) {
			isLeftWheel = true;
			rotDir = 1;
		}
		
		if (tf.name.EndsWith("FL") || tf.name.EndsWith("FR")) 
		{
			isSteerWheel = true;
		}
	}
	
	void FixedUpdate () 
	{
		WheelHit hit = new WheelHit();
		
		Vector3 graphicPosGoal;
		
		if (wheel.GetGroundHit(out hit)) 
		{	
			groundPressure = hit.force;
			
			// Contact height plus radius, clamped to [-radius, 0]. With radius 0.4, contact at
			// local y -0.6 gives -0.2, and contact at -0.3 gives 0.1, clamped to 0.
			graphicPosGoal = wheel.transform.up * Mathf.Clamp((wheel.radius + wheel.transform.InverseTransformPoint(hit.point).y), -maxReach, 0);
		}
		else 
		{
			graphicPosGoal = Vector3.zero;
			hit.point = tf.position;	// no ground contact: the wheel's own velocity
		}
		
		
		// Uses the previous step's groundSpeed: v / r radians per second, converted to degrees.
		wheelGraphic.Rotate(rotDir * Vector3.right * (groundSpeed.z / wheel.radius) * Time.deltaTime * 180f / Mathf.PI);
		
		if (isSteerWheel) 
		{
			Vector3 gWheelEuler = wheelGraphic.parent.localEulerAngles;
			// Full steer of 1 turns the wheel 30 degrees.
			gWheelEuler.y = car.steer * 30f;
			wheelGraphic.parent.localEulerAngles = gWheelEuler;
		}
		
		graphicPosGoal.y += graphicYoffset;
		
		wheelGraphic.localPosition = Vector3.Lerp(wheelGraphic.localPosition, graphicPosGoal, Time.deltaTime * wheelGraphicPosLerpCoef);
		
		// Velocity at the contact point, expressed in the wheel's axes so z is its forward speed.
		wheelVelo = car.rb.GetPointVelocity(hit.point);
		groundSpeed = tf.InverseTransformDirection(wheelVelo);
	}
}
