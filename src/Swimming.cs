/*
 * Water transition states with fixed values: WaterIn 0, WaterOut 1, DiveIn 2.
 */
using UnityEngine;

public enum Swimming {

	WaterIn = 0, 
	WaterOut = 1,
	DiveIn = 2

}
