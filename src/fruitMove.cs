/*
 * Moves one fruit along -x at speed until it is hit. It then slerps from oldPos to one of three
 * points chosen by dest and falls under gravity on arrival. The fruit is destroyed below y 0 or on
 * touching a Smasher.
 */
using UnityEngine;

public class fruitMove : MonoBehaviour {
	public bool canMove;
	public float speed;
	public bool isHit;
	public int dest;
	private Vector3 oldPos;
	private float index;
	public Transform hitTile;
	
	void Update () {
		if(!isHit) {
			if(canMove) {
				transform.Translate(-speed*Time.deltaTime, 0, 0);
			}
		} else {
			if(index < 1) {
				// index rises by 3 per second, so the arc takes about a third of a second.
				index += Time.deltaTime*3;
				switch(dest) {
					case 1:
						transform.position = Vector3.Slerp(oldPos, new Vector3(-1.8f, .8f, -.9f), index);
						break;
					case 2:
						transform.position = Vector3.Slerp(oldPos, new Vector3(-.8f, .8f, -.9f), index);
						break;
					case 3:
						transform.position = Vector3.Slerp(oldPos, new Vector3(.2f, .8f, -.9f), index);
						break;
				}
			} else {
				rigidbody.useGravity = true;
			}
		}
		if(transform.position.y < 0) {
			Destroy(gameObject);
		}
	}
	
	void OnTriggerEnter(Collider col) {
		if(col.tag == "Finish") {
			isHit = true;
			rigidbody.useGravity = true;
			// The push is scaled by 1/deltaTime: speed 1 with a 0.02 s step gives -50 along x.
			rigidbody.AddForce(-speed*(1/Time.deltaTime), 0, 0);
		}
	}
	
	void OnCollisionEnter(Collision col) {
		if(col.gameObject.tag == "Smasher") {
			Destroy(gameObject);
		}
	}
	
	void setOldPos() {
		oldPos = transform.position;
	}
}
