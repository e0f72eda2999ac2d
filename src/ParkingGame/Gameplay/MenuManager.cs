/*
 * Opening a menu activates it and, if it has a defined animation, plays that animation from its
 * start. Closing a menu either plays the animation backwards, with HandleCloseFinished
 * deactivating the menu at the end, or deactivates it at once.
 */
using UnityEngine;

namespace ParkingGame.Gameplay
{
	/// <summary>
	/// Opens and closes the scene's menus by name. Animated, a menu's GameObjectAnimation plays
	/// forwards on opening and backwards on closing, and the menu is deactivated after it.
	/// </summary>
	public class MenuManager : MonoBehaviour
	{
		public GameObject[] menus;
		
		private static MenuManager instance;
		
		public static MenuManager Instance
		{
			get
			{
				if(instance == null)
				{
					instance = FindObjectOfType(typeof(MenuManager)) as MenuManager;
				}
				
				return instance;
			}
		}
		
		public void OpenMenu(string menuName, bool animated)
		{
			GameObject menu = FindMenu(menuName);
			menu.SetActive(true);
			
			GameObjectAnimation animation = menu.GetComponent<GameObjectAnimation>();
			if(animated && animation != null && animation.IsDefined)
			{
				// Removing the close handler first means reopening a menu that is still closing
				// cancels its pending deactivation.
				animation.AnimationFinished -= HandleCloseFinished;
				animation.Rewind();
				animation.Play();
			}
		}
		
		public void CloseMenu(string menuName, bool animated)
		{
			GameObject menu = FindMenu(menuName);
			
			GameObjectAnimation animation = menu.GetComponent<GameObjectAnimation>();
			// An inactive menu gets no Update, so its reverse animation would never finish; in
			// that case the menu is deactivated directly.
			if(animated && animation != null && animation.IsDefined && menu.activeInHierarchy)
			{
				animation.AnimationFinished += HandleCloseFinished;
				animation.PlayReverse();
			}
			else
			{
				menu.SetActive(false);
			}
		}
		
		private GameObject FindMenu(string menuName)
		{
			// Returns the first menu with a matching name, or null when there is none.
			return System.Array.Find(menus, (x) => x.name == menuName);
		}
		
		private void HandleCloseFinished(GameObjectAnimation animation)
		{
			// Unsubscribing here stops a later forward animation's finish from deactivating the
			// menu.
			animation.AnimationFinished -= HandleCloseFinished;
			animation.gameObject.SetActive(false);
		}
	}
}
