using UnityEngine;

public class gamePieceLogic : MonoBehaviour {
	public Color col;
	public bool king;
	private Vector3 now;
	private Vector3 then;
	/// <summary>
	/// 0 means idle; values above 0 are the progress of a move.
	/// </summary>
	private float index;
	public Transform deathParticles, crown;
	// Use this for initialization
	void Start () {
		king = false;
		renderer.material.color = col;	
	}
	
	// Update is called once per frame
	void Update () {
		if(index > 0){
			rigidbody.isKinematic = false;
			transform.position = Vector3.Lerp(now,then,index);
			// At 4 per second a move lasts about a quarter second.
			index += Time.deltaTime*4;
		}
		if(index > 1){
			rigidbody.isKinematic = true;
			transform.rotation = Quaternion.identity;
			index = 0;
			transform.position = then;
			// Red is crowned on the z = 4.375 row and black on the z = -4.375 row, once.
			if(!king && ((then.z == 4.375 && transform.tag == "red") || (then.z == -4.375 && transform.tag == "black"))){
				king = true;
				Transform newCrown = Instantiate(crown) as Transform;
				newCrown.position = transform.position;
				newCrown.parent = transform;
				print (newCrown);
			}
		}
	}

	void OnCollisionStay (Collision col) {
		// Only a resting piece dies on contact, so a moving piece passes through the one it jumps.
		if (index == 0 && col.transform.tag != "Untagged") {
			Destroy (gameObject);
			Instantiate (deathParticles, transform.position, Quaternion.identity);
		}
	}

	void move (Vector3 loc) {
		// Starts above 0 because 0 means idle and would never animate.
		index = Time.deltaTime;
		now = transform.position;
		then = loc;
	}
}
