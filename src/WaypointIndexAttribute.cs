/*
 * Empty marker attribute; Waypoint tags its index field with it.
 */
using UnityEngine;

public class WaypointIndexAttribute :	PropertyAttribute
{
	
}
