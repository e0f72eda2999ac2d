using UnityEngine;
using ParkingGame.Gameplay;

namespace ParkingGame.StoreMenu
{
	/// <summary>
	/// Runs HandlePressed when the Button on the same object is released.
	/// </summary>
	[RequireComponent(typeof(Button))]
	public class ButtonCommand : MonoBehaviour
	{
		private Button button;
		
		void Awake()
		{
			button = GetComponent<Button>();
			button.ButtonUp += HandlePressed;
		}
		
		void OnDestroy()
		{
			if(button != null)
			{
				button.ButtonUp -= HandlePressed;
			}
		}
		
		protected virtual void HandlePressed(Button button)
		{
		}
	}
}
