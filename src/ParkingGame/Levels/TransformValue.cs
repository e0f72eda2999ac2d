using UnityEngine;

namespace ParkingGame.Levels
{
	/// <summary>
	/// A saved local pose; the rotation is kept as Euler angles.
	/// </summary>
	[System.Serializable]
	public class TransformValue
	{
		public Vector3 Position { get; set; }
		public Vector3 Rotation { get; set; }
		public Vector3 Scale { get; set; }
		
		public TransformValue(Vector3 position, Quaternion rotation, Vector3 scale)
		{
			Position = position;
			Rotation = rotation.eulerAngles;
			Scale = scale;
		}
	}
}
