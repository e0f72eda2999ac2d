/*
 * Raises the mission-description closed event, runs the base close handling, then unpauses the
 * level.
 */
using UnityEngine;
using ParkingGame.Gameplay;

public class CloseMenuMissionDescription : CloseMenuCommand {
	
	protected override void HandlePressed (Button button)
	{
		StoryMissionDecription.Instance.OnMissionDescriptionClosed();	
		base.HandlePressed (button);
		ParkingGame.Gameplay.GameManager.Instance.PauseLevel (false);
	}

}
