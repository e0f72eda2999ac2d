/*
 * Keeps one list of waypoints and one of waypoint groups; clients add and remove themselves. Count
 * reports waypoints only. Instance finds the manager in the scene on first use.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ParkingGame.Waypoints
{
	/// <summary>
	/// Keeps the level's waypoints and waypoint groups.
	/// </summary>
	public class WaypointManager : MonoBehaviour
	{
		private List<Waypoint> waypoints = new List<Waypoint>();
		private List<WaypointGroup> groups = new List<WaypointGroup>();
		
		private static WaypointManager instance;
		
		public static WaypointManager Instance
		{
			get
			{
				if(instance == null)
				{
					instance = FindObjectOfType(typeof(WaypointManager)) as WaypointManager;
				}
				
				return instance;
			}
		}
		
		/// <summary>
		/// Number of registered waypoints.
		/// </summary>
		public int Count
		{
			get { return waypoints.Count; }
		}
		
		public void RegisterClient(Waypoint waypoint)
		{
			// Duplicates are not checked, so a waypoint registered twice counts twice in Count.
			waypoints.Add(waypoint);
		}
		
		public void RemoveClient(Waypoint waypoint)
		{
			// Remove drops only the first matching entry and does nothing if the waypoint is
			// absent.
			waypoints.Remove(waypoint);
		}
		
		public void RegisterGroup(WaypointGroup group)
		{
			groups.Add(group);
		}
		
		public void RemoveGroup(WaypointGroup group)
		{
			groups.Remove(group);
		}
	}
}
