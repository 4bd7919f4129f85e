/*
 * Motion kinds WalkCycle 0 and Grounded 1, marked Serializable.
 */
using UnityEngine;
using System;

[Serializable]
public enum MotionType {
	WalkCycle = 0, Grounded = 1

}
