namespace ParkingGame.Waypoints
{
	/// <summary>
	/// Default, then one per entry of Waypoint.waypointVisualPathTab, in its order.
	/// </summary>
	public enum WaypointVisualType
	{
		Default,
		Waypoint,
		RoundNew,
		Letter,
		Column
	}
}
