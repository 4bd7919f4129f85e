/*
 * Three flight states: Grounded, Flying and Liftoff, numbered 0 to 2.
 */
using UnityEngine;

public enum FlightMode {

	Grounded, 
	Flying, 
	Liftoff

}
