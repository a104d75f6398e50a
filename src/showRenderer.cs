/*
 * Shows the renderer for the given seconds, then hides it; calls on inactive objects do nothing.
 */
using UnityEngine;
using System.Collections;

public class showRenderer : MonoBehaviour {
	public void show(float _time){
		if(gameObject.GetActive())StartCoroutine ( showTime(_time) );
	}
	IEnumerator showTime(float _time){
		GetComponent<Renderer>().enabled = true;
		yield return new WaitForSeconds(_time);
		GetComponent<Renderer>().enabled = false;
	}
}
