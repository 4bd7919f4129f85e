/*
 * Holds a controller reference and a number; its trigger handler has an empty body.
 */
using UnityEngine;

public class addLostCount : MonoBehaviour {
	public Transform GUICon;
	public int num;
	
	void OnTriggerEnter() {
	}
}
