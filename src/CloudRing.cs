/*
 * Fades each child particle system's tint from the old target colour to a new one, then hides the
 * ring if deactivate is set. The local player touching the current race ring advances
 * CloudRingCon.
 */
using UnityEngine;

public class CloudRing : MonoBehaviour {
	float timer;
	Color toCol,lastCol;

	public bool deactivate;
	
	void Awake(){
		SetColor(new Color(0.5f,0.5f,0.5f,0.0f));
		toCol = new Color(0.5f,0.5f,0.5f,0.0f);
	}
	
	void Update(){
		if(timer > 0){

			Color c = Color.Lerp(lastCol,toCol, 1-timer);

			for(int i = 0;i<transform.GetChildCount();i++){

				transform.GetChild(i).particleSystem.renderer.material.SetColor("_TintColor", c);

			}


			// Counting down at twice real time, each SetColor fade lasts half a second.
			timer -= Time.deltaTime*2f;


		}

		else{

			timer = 0;

			if(deactivate){
				deactivate = false;
				gameObject.SetActive(false);
			}

		}
	}

	public void SetColor(Color col){
		timer = 1f;
		lastCol = toCol;
		toCol = col;
	}

	void OnTriggerEnter(Collider col){
		CloudRingCon ringCon = transform.parent.GetComponent<CloudRingCon>();

		if(col.transform == Player.local.trans && transform == ringCon.rings[CloudRingCon.count]){
			SetColor(new Color(0.5f,0.0f,0.0f,0));

			deactivate = true;
			transform.parent.GetComponent<CloudRingCon>().Next();
		}
	}
}
