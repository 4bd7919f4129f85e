/*
 * Scores fruit that lands in a bucket. A colour matching the bucket's name raises the combo and
 * adds it to the score, so three matches in a row give 1+2+3 = 6 points. A wrong colour zeroes the
 * combo, and the fruit is destroyed either way.
 */
using UnityEngine;

public class bucketHandler : MonoBehaviour {
	public Transform GUICon;
	
	void OnCollisionEnter(Collision col) {
		if(col.gameObject.tag == "Fruit") {
			if((col.gameObject.renderer.material.color == Color.red && name == "redBucket") ||
				(col.gameObject.renderer.material.color == Color.blue && name == "blueBucket") ||
				(col.gameObject.renderer.material.color == Color.green && name == "greenBucket")) {
				GUICon.GetComponent<GUIController>().combo++;
				GUICon.GetComponent<GUIController>().comboTimer = 1;
				GUICon.GetComponent<GUIController>().score += GUICon.GetComponent<GUIController>().combo;
			} else {
				GUICon.GetComponent<GUIController>().combo = 0;
				GUICon.GetComponent<GUIController>().comboTimer = 0;
			}
			
			Destroy(col.gameObject);
		}
	}
}
