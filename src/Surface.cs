/*
 * Surface kinds with implicit values: None 0, Wood 1, up to Cloud 10.
 */
using UnityEngine;

public enum Surface {

	None,
	Wood,
	Concrete,
	Grass,
	Dirt,
	Snow,
	Flesh,
	Metal,
	Water,
	Mud,
	Cloud

}
