/*
 * Drives one enemy around a half-unit grid, moving along its current axis each frame and using
 * short sphere casts to find blocked and open directions. Update moves, snaps the other axis and
 * sometimes turns into an open side passage. On overlapping a collider it snaps back and turns
 * through changeDirection, returning to the start if the overlap lasts. It halts while
 * PM_GameControl reports a win, game over or death.
 */
using UnityEngine;

public class PM_EnemyMovement : MonoBehaviour {
	public float normalSpeed;
	float slowSpeed;
	float speed;
	
	enum dir{still = 0, up, down, left, right}
	dir direction = dir.up;
	
	Vector3 startPos;
	/// <summary>
	/// Set by changeDirection and cleared at the end of the next Update, so a random side turn is
	/// skipped for exactly one frame after a forced turn.
	/// </summary>
	bool turnedLastFrame;
	/// <summary>
	/// Seconds of continuous overlap with a collider.
	/// </summary>
	float resetTimer;
	
	public float outsideBoundary;
	
	void Start () {
		startPos = transform.position;
		speed = normalSpeed;
		slowSpeed = normalSpeed / 3f;
	}
	
	void Update () {
		
		// Frames longer than 0.2 s are skipped, e.g. deltaTime 0.25 gives 4 fps, under 5, so the
		// enemy does not take one large step.
		if(PM_GameControl.win || PM_GameControl.gameOver || PM_GameControl.dead || 1f / Time.deltaTime < 5f){
			return;
		}
		
		switch(direction){
			case dir.up:
				transform.Translate(new Vector3(0,0,Time.deltaTime * speed));
				// Snaps x to the nearest half unit, e.g. 1.3 becomes Round(2.6) * 0.5 = 1.5, and
				// fixes the height.
				transform.position = new Vector3(Mathf.Round(transform.position.x / 0.5f) * 0.5f, 0.51f, transform.position.z);
				// With a 25% chance per frame, when the corridor is open both ahead and behind,
				// turn right if that side is free, otherwise left.
				if(!turnedLastFrame && Random.value < 0.25f){
					if(!checkDir(dir.up) && !checkDir(dir.down)){
						if(!checkDir(new Vector3(transform.position.x, 0.5f, transform.position.z), dir.right)){
							direction = dir.right;
						}
						else if(!checkDir(new Vector3(transform.position.x, 0.5f, transform.position.z), dir.left)){
							direction = dir.left;
						}
					}
				}
				break;
			case dir.down:
				transform.Translate(new Vector3(0,0,-Time.deltaTime * speed));
				transform.position = new Vector3(Mathf.Round(transform.position.x / 0.5f) * 0.5f, 0.51f, transform.position.z);
				if(!turnedLastFrame && Random.value < 0.25f){
					if(!checkDir(dir.up) && !checkDir(dir.down)){
						if(!checkDir(new Vector3(transform.position.x, 0.5f, transform.position.z), dir.left)){
							direction = dir.left;
						}
						else if(!checkDir(new Vector3(transform.position.x, 0.5f, transform.position.z), dir.right)){
							direction = dir.right;
						}
					}
				}
				break;
			case dir.left:
				if(!checkDir(dir.left)){
					transform.localScale = new Vector3(0.1f,0.1f,0.1f);
				}
				transform.Translate(new Vector3(-Time.deltaTime * speed,0,0));
				transform.position = new Vector3(transform.position.x, 0.51f, Mathf.Round(transform.position.z / 0.5f) * 0.5f);
				if(!turnedLastFrame && Random.value < 0.25f){
					if(!checkDir(dir.left) && !checkDir(dir.right)){
						if(!checkDir(new Vector3(transform.position.x, 0.5f, transform.position.z), dir.up)){
							direction = dir.up;
						}
						else if(!checkDir(new Vector3(transform.position.x, 0.5f, transform.position.z), dir.down)){
							direction = dir.down;
						}
					}
				}
				break;
			case dir.right:
				if(!checkDir(dir.right)){
					transform.localScale = new Vector3(-0.1f,0.1f,0.1f);
				}
				transform.Translate(new Vector3(Time.deltaTime * speed,0,0));
				transform.position = new Vector3(transform.position.x, 0.51f, Mathf.Round(transform.position.z / 0.5f) * 0.5f);
				if(!turnedLastFrame && Random.value < 0.25f){
					if(!checkDir(dir.left) && !checkDir(dir.right)){
						if(!checkDir(new Vector3(transform.position.x, 0.5f, transform.position.z), dir.down)){
							direction = dir.down;
						}
						else if(!checkDir(new Vector3(transform.position.x, 0.5f, transform.position.z), dir.up)){
							direction = dir.up;
						}
					}
				}
				break;
		}
		turnedLastFrame = false;
		
		// Overlapping anything means the enemy moved into a wall: snap both axes to the half grid
		// and turn.
		if(checkDir(dir.still)){
			resetTimer += Time.deltaTime;
			transform.position = new Vector3(Mathf.Round(transform.position.x / 0.5f) * 0.5f, 0.51f, Mathf.Round(transform.position.z / 0.5f) * 0.5f);
			changeDirection();
		}
		else{
			resetTimer = 0;
		}
		
		// More than 0.1 s of unbroken overlap sends the enemy back to its start position.
		if(resetTimer > 0.1f){
			MoveToStart();
		}
		
		// Wraps to the opposite side just inside the edge, e.g. boundary 10 and x 10.02 puts x at
		// -9.99.
		if(Mathf.Abs(transform.position.x) >= outsideBoundary){
			transform.position = new Vector3((transform.position.x > 0 ? -outsideBoundary + 0.01f : outsideBoundary - 0.01f), 0.51f, transform.position.z);
		}
		if(Mathf.Abs(transform.position.z) >= outsideBoundary){
			transform.position = new Vector3(transform.position.x, 0.51f, (transform.position.z > 0 ? -outsideBoundary + 0.01f : outsideBoundary - 0.01f));
		}
	}
	
	public void SetDirection(int moveDirection){
		direction = (dir)moveDirection;
	}
	
	/// <summary>
	/// Picks a perpendicular direction: a random one when both sides are free, else the free side;
	/// when both are blocked the left or up check is true, so it goes right or down.
	/// </summary>
	void changeDirection(){
		if(direction == dir.up || direction == dir.down){
			if(!checkDir(dir.left) && !checkDir(dir.right)){
				// Random.Range with ints excludes the upper bound, giving 3 or 4, left or right.
				direction = (dir)Random.Range(3,5);
			}
			else{
				direction = checkDir(dir.left) ? dir.right : dir.left;
			}
		}
		else{
			if(!checkDir(dir.up) && !checkDir(dir.down)){
				direction = (dir)Random.Range(1,3);
			}
			else{
				direction = checkDir(dir.up) ? dir.down : dir.up;
			}
		}
		turnedLastFrame = true;
	}
	
	public void switchSpeed(bool normal){
		speed = normal ? normalSpeed : slowSpeed;
	}
	
	public void MoveToStart(){
		transform.position = startPos;
	}
	
	/// <summary>
	/// True when a 0.475-radius sphere cast one unit toward direc hits something; for still, true
	/// when the sphere overlaps any collider at pos.
	/// </summary>
	bool checkDir(dir direc){
		return checkDir(transform.position, direc);
	}
	
	bool checkDir(Vector3 pos, dir direc){
		RaycastHit hit;
		switch(direc){
			case dir.up:
				return Physics.SphereCast(pos, 0.475f, Vector3.forward, out hit, 1f);
			case dir.down:
				return Physics.SphereCast(pos, 0.475f, Vector3.back, out hit, 1f);
			case dir.left:
				return Physics.SphereCast(pos, 0.475f, Vector3.left, out hit, 1f);
			case dir.right:
				return Physics.SphereCast(pos, 0.475f, Vector3.right, out hit, 1f);
			case dir.still:
				return Physics.CheckSphere(pos, 0.475f);
			default:
				return true;
		}
	}
}
