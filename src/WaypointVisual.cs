using UnityEngine;

/// <summary>
/// Draws a waypoint in the world. Size and Position are in world space.
/// </summary>
public abstract class WaypointVisual : MonoBehaviour
{
	public abstract Vector3 Size { get; set; }
	public abstract Vector3 Position { get; set; }
	public abstract float Visibility { get; set; }
	public abstract Color Color { get; set; }
	public abstract Color DefaultColor { get; }
	public abstract bool Enabled { get; set; }
}
