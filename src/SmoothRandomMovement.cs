using UnityEngine;

/// <summary>
/// Drifts the transform around its starting local position, or its starting local Euler angles when
/// doRotation is set, by a smooth random offset each frame.
/// </summary>
public class SmoothRandomMovement : MonoBehaviour {
	// Speed of the random movement
	public float speed = 1f;
	// The multiply range
	public Vector3 range = Vector3.one;
	// Multifractal scale 1
	public float cFrac1 = 15.73f;
	// Multifractal scale 2
	public float cFrac2 = 63.94f;
	// Multifractal scale 3
	public float cFrac3 = 0.2f;
	// Multifractal scale C
	public float cFracC = 0.58f;
	
	// Custom multifractal
	public bool customMultifractal = false;
	// Turn on/off rotation
	public bool doRotation = false;
	
	// Private vars
	private Transform trans;
	/// <summary>
	/// Base value captured once in Start; each frame's offset is added to this, never to the
	/// current value, so the drift does not accumulate.
	/// </summary>
	private Vector3 position = Vector3.zero;
	
	/**
	 * MonoBehaviour method. 
	 */
	void Start() {
		trans = transform;
		
		if(doRotation) {
			// doRotation is read only here and in the update methods, so toggling it after Start
			// mixes a rotation base with position output or the reverse.
			position = trans.localRotation.eulerAngles;
		} else {
			position = trans.localPosition;
		}
	}
	
	/**
	 * MonoBehaviour method. 
	 */
	void Update() {
		if(customMultifractal) {
			CustomMultiFractal();
		} else {
			MultiFractal();
		}
	}
	
	/**
	 * Update the gameobject based on a multifractal distribution. 
	 */
	private void MultiFractal() {
		// Each axis of the random vector is multiplied by the matching axis of range, so a zero
		// component in range freezes that axis.
		Vector3 smoothRandPos = position + Vector3.Scale(SmoothRandom.GetVector3(speed), range);
		
		// Set to position
		if(doRotation) {
			trans.localRotation = Quaternion.Euler(smoothRandPos);
		} else {
			trans.localPosition = smoothRandPos;
		}
	}
	
	/**
	 * Update the gameobject based on a custom multifractal. 
	 */
	private void CustomMultiFractal() {
		// Same as MultiFractal but passes the four fractal scales through to SmoothRandom.
		Vector3 smoothRandPos = position + Vector3.Scale(
			SmoothRandom.GetVector3(speed, cFrac1, cFrac2, cFrac3, cFracC),	range);
		
		// Set to position
		if(doRotation) {
			trans.localRotation = Quaternion.Euler(smoothRandPos);
		} else {
			trans.localPosition = smoothRandPos;
		}
	}
}
