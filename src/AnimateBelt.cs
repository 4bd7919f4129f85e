/*
 * Scrolls a belt texture by shifting the U coordinates of an 11-by-11 vertex grid, the offset
 * wrapping after passing 2.5.
 */
using UnityEngine;

public class AnimateBelt : MonoBehaviour {
	public float frame, speed;
	void Update () {
		frame += speed* Time.deltaTime;
		if(frame > 2.5){ 
			if(speed >= 1.5){
				frame = Time.deltaTime;
			}else{
				frame = 0;
			}
		}
		Vector2[] newUV = new Vector2[121];
		for (int u = 0; u < 121; u++) {
			newUV[u] = new Vector2((u + frame)%11/10, Mathf.Ceil(u/11)/10);
		}
		GetComponent<MeshFilter>().mesh.uv = newUV;
	}
}
