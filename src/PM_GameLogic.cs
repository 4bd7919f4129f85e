/*
 * Fills every free integer cell within outsideBoundary with a dot at startup, then starts the
 * round; placeDots later restores eaten dots.
 */
using UnityEngine;
using System.Collections;

public class PM_GameLogic : MonoBehaviour {
	public Transform pacDot;
	public Transform pacDotParent;
	public float outsideBoundary;

	IEnumerator Start () {
		// Layer 2 is Unity's Ignore Raycast, skipped by default physics queries; moving these
		// objects to layer 0 makes the CheckSphere below treat their cells as taken, and they
		// return to 2 afterwards.
		foreach(GameObject go in GameObject.FindGameObjectsWithTag("superDot")){
			go.layer = 0;
		}
		foreach(GameObject go in GameObject.FindGameObjectsWithTag("Enemy")){
			go.layer = 0;
		}
		foreach(GameObject go in GameObject.FindGameObjectsWithTag("MinigamePlayer")){
			go.layer = 0;
		}
		// Steps one unit per cell, e.g. boundary 10 tests 21 by 21 positions.
		for(float x = -outsideBoundary; x <= outsideBoundary; x++){
			for(float z = -outsideBoundary; z <= outsideBoundary; z++){
				if(!Physics.CheckSphere(new Vector3(x, 0.5f, z), 0.49f)){
					Transform dot = Instantiate(pacDot, new Vector3(x,0.5f,z), Quaternion.Euler(0,180,0)) as Transform;
					dot.parent = pacDotParent;
				}
			}
		}
		foreach(GameObject go in GameObject.FindGameObjectsWithTag("superDot")){
			go.layer = 2;
		}
		foreach(GameObject go in GameObject.FindGameObjectsWithTag("Enemy")){
			go.layer = 2;
		}
		foreach(GameObject go in GameObject.FindGameObjectsWithTag("MinigamePlayer")){
			go.layer = 2;
		}
		yield return new WaitForSeconds(0.1f);
		PM_GameControl.gameRestart();
	}
    
	public void placeDots(){
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("dot"))
		{
			// Eaten dots are lowered by 2, so y under 0 marks them for raising back.
			if (go.transform.position.y < 0)
			{
				go.transform.Translate(0, 2, 0);
			}
		}
		
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("superDot"))
		{
			if (go.transform.position.y < 0)
			{
				go.transform.Translate(0, 2, 0);
			}
		}
	}
}
