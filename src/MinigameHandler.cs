using Lidgren.Network;
using PNetU;
using UnityEngine;

/// <summary>
/// Leaving a minigame: its scores start over, and the player goes back to the room that its door
/// stands in (loaded as a room change is, which tells the server), or to the main menu when not connected.
/// </summary>
[StartupHook("TrackRoom")]
public static class MinigameHandler
{
	/// <summary>The level that the server's last room change left: the room of the minigame's door.</summary>
	static string room;

	static void TrackRoom()
	{
		Net.OnRoomChange += level => room = Application.loadedLevelName;
	}

	public static void ExitMinigame()
	{
		PM_GameControl.points = 0;
		PM_GameControl.antiCheatPoints = 9999999;
		PM_GameControl.lives = 3;
		PM_GameControl.gameOver = PM_GameControl.win = PM_GameControl.dead = false;

		if (Net.Status == NetConnectionStatus.Connected && !string.IsNullOrEmpty(room))
			NetworkLoadLevel.LoadLevel(room);
		else
			NetworkLoadLevel.GoToMainMenu();
	}
}
