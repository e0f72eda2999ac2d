using UnityEngine;

/// <summary>
/// An outline frame one unit square; Size scales it to a world size.
/// </summary>
public class FrameVisualSquare : MonoBehaviour
{
	public Vector3 Size
	{
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}
}
