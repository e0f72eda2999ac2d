// The scripts name Button in namespaces that do not import ParkingGame.Gameplay.
global using Button = ParkingGame.Gameplay.Button;

using UnityEngine;

namespace ParkingGame.Gameplay
{
	/// <summary>
	/// Reports a click on its object's collider.
	/// </summary>
	public class Button : MonoBehaviour
	{
		void OnMouseUpAsButton()
		{
			OnButtonUp();
		}
		
		public event System.Action<Button> ButtonUp;
		
		private void OnButtonUp()
		{
			if(ButtonUp != null)
			{
				ButtonUp(this);
			}
		}
	}
}
