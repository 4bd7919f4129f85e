/*
 * Key event kinds with fixed values: Down 0, Up 1, Held 2.
 */
using UnityEngine;

public enum KeyEvent {

	Down = 0,
	Up = 1,
	Held = 2

}
