using UnityEngine;

/// <summary>
/// Rotate adds degrees every frame, so the spin rate depends on frame rate.
/// </summary>
public class rotateBeltRoller : MonoBehaviour {
	private float speed;
	
	//This script depends on component AnimateBelt to check the speed of the game
	void Update () {
		speed = transform.parent.GetComponent<AnimateBelt>().speed*3.33334f;
		//this value is 3.3(repeat) to bring the speed of the conveyor belt very close to the speed at which the circular belt rotates.
		transform.Rotate(0, speed, 0);
	}
}
