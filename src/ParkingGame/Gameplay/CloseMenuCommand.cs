/*
 * When its button is released, this command runs the base handler and then closes the menu named
 * by menuName with animation.
 */
using UnityEngine;
using ParkingGame.StoreMenu;

namespace ParkingGame.Gameplay
{
	public class CloseMenuCommand : ButtonCommand
	{
		public string menuName;
		
		protected override void HandlePressed(Button button)
		{
			base.HandlePressed(button);
			MenuManager.Instance.CloseMenu(menuName, true);
		}
	}
}
