/*
 * Four leg cycle phases with fixed values: Stance 0, Lift 1, Flight 2, Land 3.
 */
using UnityEngine;

public enum LegCyclePhase {

	Stance = 0,
	Lift = 1,
	Flight = 2,
	Land = 3
}
