/*
 * Draws the HUD from PM_GameControl's static state: score, lives and a hint during play, or a
 * full-screen end panel once the game is over or won. Update recomputes font sizes from the screen
 * height each frame, so text scales with rows, the number of bands the screen is split into.
 */
using UnityEngine;

public class PM_DrawGUI : MonoBehaviour {
	
	public int rows;
	
	public GUIStyle textStyle;
	public GUIStyle endTextStyle;
	public GUIStyle buttonStyle;
	
    void OnGUI() {
		if(PM_GameControl.gameOver || PM_GameControl.win) {
			GUI.Box(new Rect(0, 0, Screen.width, Screen.height), string.Empty);
			
			// A score that does not match the value derived from antiCheatPoints gets a panel
			// whose only buttons quit. Otherwise the end panel offers a restart or leaving the
			// minigame.
			if(PM_GameControl.points != 9999999-PM_GameControl.antiCheatPoints) {
				GUI.Label(new Rect(0, 0, Screen.width, Screen.height*0.4f), "Pff. Hackers...", endTextStyle);
				GUI.Label(new Rect(0, 0, Screen.width, Screen.height*0.8f), "YOU ARE VERY BAD PONY!\nYou shall now get banned!!!", textStyle);
				GUI.Label(new Rect(0, 0, Screen.width, Screen.height*1.2f), "No. You don't get to try again.", textStyle);
				if(GUI.Button(new Rect(Screen.width*0.2f, Screen.height*0.8f, Screen.width*0.2f, Screen.height*0.1f), "Bye", buttonStyle)) {
					Application.Quit();
				}
				if(GUI.Button(new Rect(Screen.width*0.6f, Screen.height*0.8f, Screen.width*0.2f, Screen.height*0.1f), "Bye", buttonStyle)) {
					Application.Quit();
				}
			} else {
				// If both flags are set, the title reads "Game Over!".
				GUI.Label(new Rect(0, 0, Screen.width, Screen.height*0.4f), (PM_GameControl.gameOver) ? "Game Over!" : "You Win!", endTextStyle);
				GUI.Label(new Rect(0, 0, Screen.width, Screen.height*0.8f), "Score:"+PM_GameControl.points, endTextStyle);
				GUI.Label(new Rect(0, 0, Screen.width, Screen.height*1.2f), "Do you want to try again?", textStyle);
				if(GUI.Button(new Rect(Screen.width*0.25f, Screen.height*0.8f, Screen.width*0.2f, Screen.height*0.1f), "Yes", buttonStyle)) {
					PM_GameControl.gameRestart();
				}
				if(GUI.Button(new Rect(Screen.width*0.55f, Screen.height*0.8f, Screen.width*0.2f, Screen.height*0.1f), "No", buttonStyle)) {
                    MinigameHandler.ExitMinigame();
				}
			}
		} else {
			// Each band is Screen.height/rows tall. With rows 20 on a 600 px screen, the box is 30
			// px high and starts 27 px above the bottom edge.
			GUI.Box(new Rect(Screen.width*0.1f, Screen.height-Screen.height*(1f/rows)*0.9f, Screen.width*0.8f, Screen.height*(1f/rows)), string.Empty);
			
			GUI.Box(new Rect(Screen.width*0.1f, Screen.height-Screen.height*(1f/rows)*0.9f, Screen.width*0.8f, Screen.height*(1f/rows)), string.Empty);
			GUI.Label(new Rect(Screen.width*0.1f, Screen.height-Screen.height*(1f/rows), Screen.width*0.5f, Screen.height*(1f/rows)), "Score: "+PM_GameControl.points, textStyle);
			GUI.Label(new Rect(Screen.width*0.5f, Screen.height-Screen.height*(1f/rows), Screen.width*0.5f, Screen.height*(1f/rows)), "Lives: "+PM_GameControl.lives, textStyle);
			
			GUI.Label(new Rect(Screen.width*0.1f, 0, Screen.width*0.5f, Screen.height*(1f/rows)), "Move with arrow keys", textStyle);
		}
    }
	
	void Update() {
		if (PM_GameControl.gameOver || PM_GameControl.win) {
			// With rows 20 on a 600 px screen, text is 30 px in play and 60 px on the end panel,
			// the end title is 120 px, and buttons are 54 px with their text lifted by 10.8 px.
			textStyle.fontSize = (int)(Screen.height*(2f/rows));
		} else {
			textStyle.fontSize = (int)(Screen.height*(1f/rows));
		}
		textStyle.alignment = TextAnchor.MiddleCenter;
		endTextStyle.fontSize = (int)(Screen.height*(4f/rows));
		buttonStyle.fontSize = (int)(Screen.height*(1.8f/rows));
		buttonStyle.contentOffset = new Vector2(buttonStyle.contentOffset.x, -buttonStyle.fontSize/5f);
	}
}
