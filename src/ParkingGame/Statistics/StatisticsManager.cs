/*
 * Holds the VehicleStatsMeter registered most recently; each new registration replaces the old
 * one. Instance is found by scanning the scene on first use.
 */
using UnityEngine;

namespace ParkingGame.Statistics
{
	/// <summary>
	/// Keeps the meter of the car being driven.
	/// </summary>
	public class StatisticsManager : MonoBehaviour
	{
		private static StatisticsManager instance;
		
		public static StatisticsManager Instance
		{
			get
			{
				if(instance == null)
				{
					instance = FindObjectOfType(typeof(StatisticsManager)) as StatisticsManager;
				}
				
				return instance;
			}
		}
		
		public VehicleStatsMeter CarMeter { get; private set; }
		
		public void RegisterCarMeter(VehicleStatsMeter meter)
		{
			CarMeter = meter;
		}
	}
}
