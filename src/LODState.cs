/*
 * Assembly-internal states with fixed values: High 0, Medium 1 and Low 2.
 */
using UnityEngine;

enum LODState {

	High = 0,
	Medium = 1,
	Low = 2

}
