/*
 * Runs the base button handling, then ends the current story dialog through
 * StoryManager.SkipDialog.
 */
using UnityEngine;
using ParkingGame.StoreMenu;

namespace ParkingGame.Story
{
	public class StorySkipButtonCommand : ButtonCommand 
	{
		override protected void HandlePressed(Button button)
		{
			base.HandlePressed(button);
			
			StoryManager.Instance.SkipDialog();
		}
	}
}
