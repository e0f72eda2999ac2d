/*
 * Component holding a base name string, also active in edit mode.
 */
using UnityEngine;

namespace ParkingGame.Waypoints
{
	[ExecuteInEditMode]
	public class WaypointEditor : MonoBehaviour
	{
		public string baseName = "Waypoint";
	}
}
