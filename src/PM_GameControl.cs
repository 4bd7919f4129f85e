/*
 * Holds the minigame's shared score, lives and end-of-round flags as static state read by the
 * movement scripts, and resets, ends or restarts the round by finding tagged objects.
 */
using UnityEngine;

public static class PM_GameControl{
	public static int points;
	public static int antiCheatPoints = 9999999;
	public static int lives = 3;
	public static bool gameOver, win, dead;
	
	public static void reset(){
		// With lives left, enemies return to start heading up (1) in normal state and the player
		// to its start; with none, the game ends.
		if(lives > 0){
			foreach(GameObject go in GameObject.FindGameObjectsWithTag("Enemy")){
				go.GetComponent<PM_EnemyMovement>().MoveToStart();
				go.GetComponent<PM_EnemyMovement>().SetDirection(1);
				go.GetComponent<PM_EnemyLogic>().Ohno(false);
				dead = false;
			}
			GameObject.FindGameObjectWithTag("MinigamePlayer").GetComponent<PM_PlayerMovement>().resetPos();
		}
		else{
			gameEnd();
		}
	}
	
	public static void gameEnd(){
		gameOver = true;
		foreach(GameObject go in GameObject.FindGameObjectsWithTag("Enemy")){
			go.GetComponent<PM_EnemyMovement>().SetDirection(0);
		}
	}
	
	public static void gameWin(){
		win = true;
		foreach(GameObject go in GameObject.FindGameObjectsWithTag("Enemy")){
			go.GetComponent<PM_EnemyMovement>().SetDirection(0);
		}
	}

	public static void gameRestart(){
		points = 0;
		antiCheatPoints = 9999999;
		lives = 3;
		gameOver = false;
		win = false;
		dead = false;
		reset();
		// placeDots runs after a one-frame delay through Invoke.
		GameObject.FindGameObjectWithTag("MainCamera").GetComponent<PM_GameLogic>().Invoke("placeDots", Time.deltaTime);
	}
	
}
