using UnityEngine;

public class colorCrown : MonoBehaviour {
	public Color col;
	// Use this for initialization
	void Start () {
		// Reading material gives this renderer its own copy, so other crowns keep their colour.
		renderer.material.color = col;	
	}
	
	// Update is called once per frame
	void Update () {
	}
}
