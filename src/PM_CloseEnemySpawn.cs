/*
 * Each frame, checks whether anything in layerMask overlaps a 0.45-radius sphere at any of the
 * points. It lifts trans to y 0.5 when nothing does and lowers it to y -1.5 when something does.
 */
using UnityEngine;

public class PM_CloseEnemySpawn : MonoBehaviour {
	
	public Transform trans;
	
	public Vector3[] points;
	
	bool foundEnemy;
	
	public LayerMask layerMask;
	
	void Update () {
		foundEnemy = false;
		
		//Pretend the Enemies aren't enemies
		foreach(GameObject o in GameObject.FindGameObjectsWithTag("Enemy")) {
			o.layer = 0;
		}
		
		for(int i = 0; i < points.Length; i++) {
			if(Physics.CheckSphere(points[i], 0.45f, layerMask)) {
				foundEnemy = true;
				break;
			}
		}
		
		// Enemies are returned to layer 2, Unity's built-in Ignore Raycast layer, after the sphere
		// tests.
		foreach(GameObject o in GameObject.FindGameObjectsWithTag("Enemy")) {
			o.layer = 2;
		}
		
		if(!foundEnemy) {
			trans.position = new Vector3(trans.position.x, 0.5f, trans.position.z);
		} else {
			trans.position = new Vector3(trans.position.x, -1.5f, trans.position.z);
		}
	}
}
