/*
 * Each frame, rewrites the UVs of an 11-by-11 vertex mesh, shifted by 2.5 minus the parent
 * AnimateBelt's frame.
 */
using UnityEngine;

public class bottomBeltAnimate : MonoBehaviour {
	private float frame;
	
	void Update () {
		frame = 2.5f-transform.parent.GetComponent<AnimateBelt>().frame;
		
		Vector2[] newUVs = new Vector2[121];
		for(int i = 0; i < 121; i++) {
			newUVs[i] = new Vector2((i+frame)%11/10, Mathf.Ceil(i/11)/10);
		}
		
		GetComponent<MeshFilter>().mesh.uv = newUVs;
	}
}
