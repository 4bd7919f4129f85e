/*
 * Moves the player on an integer grid from arrow keys, eats dots and enemies on contact and
 * reports deaths, scores and the win to PM_GameControl. Update turns only toward directions a
 * sphere cast shows open, stops on overlapping a collider and wraps at the boundary;
 * OnCollisionStay and eatPacDot handle pickups, and reset with resetPos restore the player after a
 * death.
 */
using UnityEngine;

public class PM_PlayerMovement : MonoBehaviour
{
	float speed = 4.5f;
    enum dir { still = 0, up, down, left, right }
    dir direction;
    Vector3 startPos;
	public Transform dotParent;
	public float outsideBoundary;
	
	/// <summary>
	/// Regular dots eaten since the last new game, compared with dotParent's child count to detect
	/// a win.
	/// </summary>
	int dots;

    void Start()
    {
        startPos = transform.position;
    }

    void Update()
    {

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			PM_GameControl.dead = true;
			PM_GameControl.gameEnd();
		}
		
        if (PM_GameControl.win || PM_GameControl.gameOver || PM_GameControl.dead)
        {
            return;
        }

        RaycastHit hit;
        // Keys are checked in order, so a later free direction wins, e.g. Up and Right held with
        // both open moves right.
        if (Input.GetKey(KeyCode.UpArrow))
        {
            if (!Physics.SphereCast(transform.position, 0.4f, Vector3.forward, out hit, 1f))
            {
                direction = dir.up;
            }
        }

        if (Input.GetKey(KeyCode.DownArrow))
        {
			if (!Physics.SphereCast(transform.position, 0.4f, Vector3.back, out hit, 1f))
            {
                direction = dir.down;
            }
        }

        if (Input.GetKey(KeyCode.LeftArrow))
        {
			if (!Physics.SphereCast(transform.position, 0.4f, Vector3.left, out hit, 1f))
			{
                direction = dir.left;
            }
        }

        if (Input.GetKey(KeyCode.RightArrow))
        {
			if (!Physics.SphereCast(transform.position, 0.4f, Vector3.right, out hit, 1f))
			{
                direction = dir.right;
            }
        }

        switch (direction)
        {
            case dir.up:
				transform.Translate(new Vector3(0, 0, Time.deltaTime * speed));
				transform.position = new Vector3(Mathf.Round(transform.position.x / 1f), 0.51f, transform.position.z);
                break;
            case dir.down:
				transform.Translate(new Vector3(0, 0, -Time.deltaTime * speed));
				transform.position = new Vector3(Mathf.Round(transform.position.x / 1f), 0.51f, transform.position.z);
                break;
            case dir.left:
				transform.localScale = new Vector3(-0.1f, 0.1f, 0.1f);
                transform.Translate(new Vector3(-Time.deltaTime * speed, 0, 0));
				transform.position = new Vector3(transform.position.x, 0.51f, Mathf.Round(transform.position.z / 1f));
                break;
            case dir.right:
				transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
                transform.Translate(new Vector3(Time.deltaTime * speed,0,0));
				transform.position = new Vector3(transform.position.x, 0.51f, Mathf.Round(transform.position.z / 1f));
                break;
        }
        // Overlapping anything stops the player and snaps it to the nearest whole cell.
        if (Physics.CheckSphere(transform.position, 0.49f))
        {
            direction = dir.still;
			transform.position = new Vector3(Mathf.Round(transform.position.x / 1f), 0.51f, Mathf.Round(transform.position.z / 1f));
        }

		if(Mathf.Abs(transform.position.x) >= outsideBoundary){
			transform.position = new Vector3((transform.position.x > 0 ? -outsideBoundary + 0.01f : outsideBoundary - 0.01f), 0.51f, transform.position.z);
		}
		if(Mathf.Abs(transform.position.z) >= outsideBoundary){
			transform.position = new Vector3(transform.position.x, 0.51f, (transform.position.z > 0 ? -outsideBoundary + 0.01f : outsideBoundary - 0.01f));
		}
    }
	
	void eatPacDot(bool super, Transform trans){
        // Eaten only within 0.2 units of its centre; lowering it by 2 puts it far outside that
        // range, so repeated collision calls count it once.
        if (Vector3.Distance(transform.position, trans.position) < 0.2f)
		{
			trans.Translate(0f, -2f, 0f);
			if(super){
				SoundFXManager.playSound(PonyMuncherSoundFX.eatBigDot);
				PM_GameControl.points += 100;
				// antiCheatPoints falls by the same amount points rises, so their sum stays
				// 9999999 until restart.
				PM_GameControl.antiCheatPoints -= 100;
				foreach(GameObject go in GameObject.FindGameObjectsWithTag("Enemy")){
					go.GetComponent<PM_EnemyLogic>().Ohno(true);
				}
			}
			else{
				dots++;
				SoundFXManager.playSound(PonyMuncherSoundFX.eatDot);
				PM_GameControl.points += 10;
				PM_GameControl.antiCheatPoints -= 10;
				// Wins when eaten dots equal the dots under dotParent, e.g. 150 children and the
				// 150th dot eaten.
				if(dotParent.childCount - dots == 0){
					PM_GameControl.gameWin();
				}
			}
		}
	}
	
	void OnCollisionStay(Collision col){
		if(PM_GameControl.win || PM_GameControl.gameOver || PM_GameControl.dead){
			return;
		}
		// Dot colliders are children of objects tagged dot or superDot, so the tag is read from
		// the parent.
		if(col.transform.parent != null && col.transform.parent.tag != "wall"){
			if(col.transform.parent.tag == "dot"){
				eatPacDot(false, col.transform);
			}
			else if(col.transform.parent.tag == "superDot"){
				eatPacDot(true, col.transform);
			}
		}
		else if(col.transform.tag == "Enemy"){
			if(!col.transform.GetComponent<PM_EnemyLogic>().ohno){
				SoundFXManager.playSound(PonyMuncherSoundFX.death);
				PM_GameControl.dead = true;
				// Setting dead makes later calls return early, so reset is scheduled once, two
				// seconds later.
				Invoke("reset", 2);
			}
			else{
				SoundFXManager.playSound(PonyMuncherSoundFX.eatParasprite);
				col.gameObject.GetComponent<PM_EnemyMovement>().MoveToStart();
				col.gameObject.GetComponent<PM_EnemyLogic>().Ohno(false);
				PM_GameControl.points += 250;
				PM_GameControl.antiCheatPoints -= 250;
			}
		}
	}
	
	void reset(){
		// PM_GameControl.reset ends the game once lives reach 0 instead of respawning.
		PM_GameControl.lives--;
		if(PM_GameControl.lives == 0){
			dots = 0;
		}
		PM_GameControl.reset();
	}
	
	public void resetPos(){
		// Lives are 3 only when called from gameRestart, so the dot count clears on a new game but
		// not after a lost life.
		if(PM_GameControl.lives == 3){
			dots = 0;
		}
		transform.position = startPos;
		direction = dir.still;
	}
}
