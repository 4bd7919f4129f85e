/*
 * Spawns a fruit of a random enabled colour every timerMax seconds, using the pause and colour
 * flags of GUIController on the same object.
 */
using UnityEngine;

public class spawnFruit : MonoBehaviour {
	public Transform fruit;
	
	float timer;
	public float timerMax = 1;
	
	void Update () {
		if(!GetComponent<GUIController>().pause && timerMax <= 2) {
			timer -= Time.deltaTime;
		}
		// Going past either end restarts the countdown and spawns a fruit; with timerMax 1, that
		// is one fruit per second of play.
		if(timer < 0 || timer > 2) {
			timer = timerMax;
			createFruit();
		}
	}
	
	void createFruit() {
		Color color = Color.black;
		// Each pass gives each enabled colour, in order, about a one-third chance until one is
		// picked. With no colour enabled, the loop exits and nothing spawns.
		while(color == Color.black && (GetComponent<GUIController>().useRed || GetComponent<GUIController>().useBlue || GetComponent<GUIController>().useGreen)) {
			if(GetComponent<GUIController>().useRed && Random.value < 0.33f) {
				color = Color.red;
			} else if(GetComponent<GUIController>().useBlue && Random.value < 0.33f) {
				color = Color.blue;
			} else if(GetComponent<GUIController>().useGreen && Random.value < 0.33f) {
				color = Color.green;
			}
		}
			
		if(color != Color.black) {
			// New fruit appear at x 2, z jittered by up to 0.01, at rest with movement off.
			Transform t = Instantiate(fruit, new Vector3(2f, 0.76f, 0.01f - Random.value*0.02f), Quaternion.identity) as Transform;
			t.GetComponent<fruitMove>().speed = 0;
			t.rigidbody.freezeRotation = false;
			t.rigidbody.useGravity = true;
			t.renderer.material.color = color;
			t.GetComponent<fruitMove>().canMove = false;
		}
	}
}
