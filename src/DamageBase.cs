/*
 * Holds a hit's damage amount, its owner, effect prefabs with their lifetime, and a list of target
 * tags.
 */
using UnityEngine;

public class DamageBase : MonoBehaviour {


	public GameObject Effect, fx_splash;
	public float LifeTimeEffect = 3.0f; 

	[HideInInspector]
	public GameObject Owner;
	public int Damage = 20;
	
	
	public string[] TargetTag = new string[]{"Enemy"};
	
}
