using UnityEngine;

namespace ParkingGame
{
	/// <summary>
	/// The player's car, as its Rigidbody moves it.
	/// </summary>
	[RequireComponent(typeof(Rigidbody))]
	public class Vehicle : MonoBehaviour
	{
		/// <summary>
		/// Speed, whichever way the car moves.
		/// </summary>
		public float Velocity
		{
			get { return GetComponent<Rigidbody>().velocity.magnitude; }
		}
		
		/// <summary>
		/// -1 while moving against the car's forward axis, else 1.
		/// </summary>
		public int DrivingDirection
		{
			get { return Vector3.Dot(GetComponent<Rigidbody>().velocity, transform.forward) < 0 ? -1 : 1; }
		}
		
		void OnCollisionEnter(Collision collision)
		{
			OnVehicleCollision(collision);
		}
		
		public event System.Action<Collision> VehicleCollision;
		
		private void OnVehicleCollision(Collision collision)
		{
			if(VehicleCollision != null)
			{
				VehicleCollision(collision);
			}
		}
	}
}
