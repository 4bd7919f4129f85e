/*
 * Moves forward along its own z axis at the speed given by Set, spawning a fireball copy at its
 * position every frame, until its timer runs out or it collides with something other than its
 * sender.
 */
using UnityEngine;

public class spawnFireball : MonoBehaviour {
	[SerializeField]
	private Transform fireball;
	private float speed;
	private float timer = 1;
	private Transform sender;
	// Use this for initialization
	void Start () {
	
	}

	public void Set(float Speed, float Time, Transform Sender){
		speed = Speed;
		timer = Time;
		sender = Sender;
	}
	// Update is called once per frame
	void Update () {
		timer -= Time.deltaTime;
		if(timer <= 0){
			Destroy(gameObject);
		}else{
			Instantiate(fireball, transform.position,transform.rotation);
			transform.Translate(0,0,speed*Time.deltaTime,Space.Self);
		}
	}

	void OnCollisionEnter (Collision col) {
		if(col.transform != sender) {
			Destroy(gameObject);
		}
	}
}
