/*
 * Outside play mode, draws a small red sphere at each child's position.
 */
using UnityEngine;
public class DrawCloudsInEditor : MonoBehaviour {

	void OnDrawGizmos(){

		Gizmos.color = Color.red;

		if(!Application.isPlaying){

			for(int i = 0; i < transform.GetChildCount(); i++){

				Gizmos.DrawSphere(transform.GetChild(i).position,0.1f);

			}
		}
	}
}
