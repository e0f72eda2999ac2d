/*
 * Holds the level index, the vehicle and the pause state. LoadLevel, LoadVehicle, StartGame and
 * FinishGame each raise LevelLoaded, VehicleLoaded, GameStarted or GameFinished in turn. The load
 * methods store their value before raising the event, so handlers can read LevelIndex or Vehicle.
 * No order between these calls is enforced.
 */
using UnityEngine;

namespace ParkingGame.Gameplay
{
	/// <summary>
	/// Holds the level being played and tells the scene when it is loaded, started and finished.
	/// </summary>
	public class GameManager : MonoBehaviour
	{
		#region private members
		private static GameManager instance;
		#endregion
		
		#region public properties
		/// <summary>
		/// The first access scans the scene and caches the result; while no GameManager exists,
		/// every access scans again and returns null.
		/// </summary>
		public static GameManager Instance
		{
			get
			{
				if(instance == null)
				{
					instance = FindObjectOfType(typeof(GameManager)) as GameManager;
				}
				
				return instance;
			}
		}
		
		public int LevelIndex { get; private set; }
		public Vehicle Vehicle { get; private set; }
		public bool IsPaused { get; private set; }
		#endregion
		
		#region public methods
		/// <summary>
		/// Pausing stops scaled time; real time goes on.
		/// </summary>
		public void PauseLevel(bool pause)
		{
			IsPaused = pause;
			// A timeScale of 0 makes scaled deltaTime zero, while unscaled and real-time timers
			// keep running.
			Time.timeScale = pause ? 0 : 1;
		}
		
		public void LoadLevel(int levelIndex)
		{
			LevelIndex = levelIndex;
			OnLevelLoaded();
		}
		
		public void LoadVehicle(Vehicle vehicle)
		{
			Vehicle = vehicle;
			OnVehicleLoaded();
		}
		
		public void StartGame()
		{
			OnGameStarted();
		}
		
		public void FinishGame()
		{
			OnGameFinished();
		}
		#endregion
		
		#region event handling
		public event System.Action LevelLoaded;
		public event System.Action VehicleLoaded;
		public event System.Action GameStarted;
		public event System.Action GameFinished;
		
		private void OnLevelLoaded()
		{
			if(LevelLoaded != null)
			{
				LevelLoaded();
			}
		}
		
		private void OnVehicleLoaded()
		{
			if(VehicleLoaded != null)
			{
				VehicleLoaded();
			}
		}
		
		private void OnGameStarted()
		{
			if(GameStarted != null)
			{
				GameStarted();
			}
		}
		
		private void OnGameFinished()
		{
			if(GameFinished != null)
			{
				GameFinished();
			}
		}
		#endregion
	}
}
