/*
 * Anything entering this trigger breaks the combo and hides its display.
 */
using UnityEngine;

public class dropFruit : MonoBehaviour {
	public Transform GUICon;
	
	void OnTriggerEnter() {
		GUICon.GetComponent<GUIController>().combo = 0;
		GUICon.GetComponent<GUIController>().comboTimer = 0;
	}
}
