/*
 * Applies the configured colour to this object's material once, at start.
 */
using UnityEngine;

public class addColor : MonoBehaviour {
	public Color color;
	
	void Start () {
		renderer.material.color = color;
	}
}
