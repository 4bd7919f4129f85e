/*
 * Once a body touches the belt, it is stopped, gravity and rotation are turned off, and it may
 * move; while it touches, unhit fruit takes the belt's force as speed.
 */
using UnityEngine;

public class ApplyBeltForce : MonoBehaviour {
	public float force;

	 void OnCollisionStay (Collision col) {
		if(col.gameObject.GetComponent<fruitMove>().isHit == false){
			col.gameObject.GetComponent<fruitMove>().speed = force;
			if(col.gameObject.GetComponent<fruitMove>().isHit == false){
				col.rigidbody.velocity = Vector3.zero;
			}
		}
	}

	void OnCollisionEnter (Collision col) {
		col.rigidbody.velocity = Vector3.zero;
		col.rigidbody.freezeRotation = true;
		col.transform.GetComponent<fruitMove>().canMove = true;
		col.rigidbody.useGravity = false;
	}
}
