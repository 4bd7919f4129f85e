/*
 * Gives an enemy a timed frightened state. Ohno(true) shows ohnotex, calls switchSpeed(false) and
 * starts a 10 s timer, and Update ends the state through Ohno(false) when the timer runs out.
 * Nothing advances after a win, game over or death.
 */
using UnityEngine;

public class PM_EnemyLogic : MonoBehaviour {
	Texture tex;
	public Texture ohnotex;
	
	public bool ohno { get; private set; }
	float timerFlash;
	float timer;
	int timerMax = 10;
	int timerFlashStart = 3;
	
	PM_EnemyMovement moveLogic;
	
	void Start () {
		tex = renderer.material.mainTexture;
		moveLogic = GetComponent<PM_EnemyMovement>();
	}
	
	void Update () {
		if(PM_GameControl.win || PM_GameControl.gameOver || PM_GameControl.dead) {
			return;
		}
		
		if(timer > 0) {
			timer -= Time.deltaTime;
			
			// In the last 3 s, timerFlash swings between 0.25 and -0.25, so the texture alternates
			// every quarter second.
			if(timer <= timerFlashStart) {
				if(timerFlash == 0) {
					timerFlash = 0.25f;
				} else if(timerFlash > 0) {
					timerFlash -= Time.deltaTime;
					
					if(timerFlash < 0) {
						timerFlash = -0.25f;
					}
					
					renderer.material.mainTexture = (timerFlash < 0) ? ohnotex : tex;
				} else {
					timerFlash += Time.deltaTime;
					
					if(timerFlash > 0) {
						timerFlash = 0.25f;
					}
					
					renderer.material.mainTexture = (timerFlash < 0) ? ohnotex : tex;
				}
			}
		}
		else
		{
			timer = 0;
			if(ohno) { Ohno(false); }
		}
	}
	
	public void Ohno(bool run) {
		if(run) {
			// A repeat call while frightened only restarts the 10 s.
			if(timer <= 0) {
				moveLogic.switchSpeed(false);
			}
			
			ohno = true;
			renderer.material.mainTexture = ohnotex;
			timer = timerMax;
		} else {
			moveLogic.switchSpeed(true);
			
			ohno = false;
			renderer.material.mainTexture = tex;
			timer = 0;
		}
	}
}
