/*
 * Flag component recording the mgCar that owns it, kept out of the Inspector.
 */
using UnityEngine;


public class Flag : MonoBehaviour {

	[HideInInspector]
	public mgCar ownerCar;
	
	public void updateStartPos(){
	}
	
	public void attachTo(GameObject _base){
	}
	
	public void attachTo(mgCar car){
	}
	
	public void drop(bool removeOwner){
	}
	
	
}
