/*
 * Keeps this light on the selected fruit, tinted to its colour, and parks it at the origin when
 * nothing is selected.
 */
using UnityEngine;

public class haloFollow : MonoBehaviour {
	public Transform GUICon;
	
	void LateUpdate () {
		if(GUICon.GetComponent<GUIController>().selected != null) {
			transform.position = GUICon.GetComponent<GUIController>().selected.transform.position;
			light.color = GUICon.GetComponent<GUIController>().selected.renderer.material.color;
		} else {
			transform.position = Vector3.zero;
		}
	}
}
