using UnityEngine;
using System.Collections;
using ParkingGame.Statistics;

namespace ParkingGame.Statistics
{
	/// <summary>
	/// Observes the <see cref="Vehicle"/> instance on which it is attached and outputs various
	/// performance stats like total distance driven, number of collisions etc.
	/// </summary>
	[RequireComponent(typeof(Vehicle))]
	public class VehicleStatsMeter : MonoBehaviour
	{
		#region public fields
		/// <summary>
		/// Total distance driven in the forwards direction when the level was loaded.
		/// </summary>
		public float startDistance;
		
		/// <summary>
		/// Total distance driven in the reverse direction when the level was loaded.
		/// </summary>
		public float startDistanceReverse;
		
		/// <summary>
		/// The total distance driven in the forward direction.
		/// </summary>
		public float distance;
		
		/// <summary>
		/// The total distance driven in the reverse direction.
		/// </summary>
		public float distanceReverse;
		
		/// <summary>
		/// The distance after the forward/reverse distance thresholds are reached the see the distance
		/// changed notifications are sent.
		/// </summary>
		public float distanceNotificationThreshold;
		#endregion
		
		#region public properties
		/// <summary>
		/// The number of times the vehicle collided with another game object.
		/// </summary>
		public int CollisionCount { get; private set; }
		#endregion
		
		#region private members
		/// <summary>
		/// Count of whole thresholds already signalled; a notification fires only when the integer
		/// quotient grows past this.
		/// </summary>
		private int lastSignaledDistanceForwards;
		private int lastSignaledDistanceReverse;
		private Vehicle vehicle;
		private bool registerStatistics;
		/// <summary>
		/// Tuning values captured in Start so the temporary wheel-spin in Wait can restore them
		/// afterwards.
		/// </summary>
		private float maxThrottleForward, maxThrottleReverse, FrontForwardGrip, RearForwardGrip;
		public bool isSlipping = false;
		public float SlipFaster;
		#endregion
		
		#region engine callbacks
		void Start()
		{
			CollisionCount = 0;
			vehicle = GetComponent<Vehicle>();
			
			maxThrottleForward = vehicle.GetComponent<TouchScreenCarController>().maxThrottleInForward;
			maxThrottleReverse = vehicle.GetComponent<TouchScreenCarController>().maxThrottleInReverse;
			FrontForwardGrip = vehicle.GetComponent<Axles> ().frontAxle.forwardGripFactor;
			RearForwardGrip = vehicle.GetComponent<Axles> ().rearAxle.forwardGripFactor;
			vehicle.VehicleCollision += HandleVehicleCollision;
			// Seeds the counters so thresholds already passed before this level are not announced
			// again on the first frame.
			lastSignaledDistanceForwards = InitNotificationsCount(distance, startDistance);
			lastSignaledDistanceReverse = InitNotificationsCount(distanceReverse, startDistanceReverse);
			// Distance is accumulated only while a StatisticsManager exists; without one, Update
			// does nothing.
			registerStatistics = StatisticsManager.Instance != null;
			if(registerStatistics) StatisticsManager.Instance.RegisterCarMeter(this);
		}
		
		void Update()
		{
			if(registerStatistics)
			{
				if(vehicle.DrivingDirection < 0)
				{
					// Velocity is added as is, so reverse distance grows by the same measure as
					// forward distance and only the direction picks the counter.
					distanceReverse += vehicle.Velocity * Time.deltaTime;
					CheckForNotification(distanceReverse + startDistanceReverse, ref lastSignaledDistanceReverse, OnReverseDistanceThresholdReached);
				}
				else
				{
					distance += vehicle.Velocity * Time.deltaTime;
					CheckForNotification(distance + startDistance, ref lastSignaledDistanceForwards, OnDistanceThresholdReached);
				}
			}

			RaiseGrip();
		}

		/// <summary>
		/// Starts a one-second wheel-spin when the car is nearly still (speed below 0.5) and
		/// throttle is above half; isSlipping blocks a second start until Wait restores grip.
		/// </summary>
		private void RaiseGrip()
		{
			if (isSlipping == false)
			{
				if(vehicle.Velocity < 0.5f && vehicle.GetComponent<TouchScreenCarController>().throttleInput > 0.5f)
				{
					isSlipping = true;
					vehicle.GetComponent<TouchScreenCarController>().maxThrottleInForward = 1;
					vehicle.GetComponent<TouchScreenCarController>().maxThrottleInReverse = 1;
					vehicle.GetComponent<Axles> ().rearAxle.forwardGripFactor = 0;
					vehicle.GetComponent<Axles> ().frontAxle.forwardGripFactor = 0.1f;
					// Only material index 1 keeps full grip during the spin; indices 0, 2 and 3
					// drop to 0.1.
					vehicle.GetComponent<CarDynamics>().physicMaterials[0].grip = 0.1f;
					vehicle.GetComponent<CarDynamics>().physicMaterials[1].grip = 1;
					vehicle.GetComponent<CarDynamics>().physicMaterials[2].grip = 0.1f;
					vehicle.GetComponent<CarDynamics>().physicMaterials[3].grip = 0.1f;
					StartCoroutine ("Wait");

				}
			}
		}

		/// <summary>
		/// Restores grip and throttle limits after one scaled second; all four materials go back to
		/// 1, not to any values they had before the spin.
		/// </summary>
		IEnumerator Wait() {
			yield return new WaitForSeconds (1);

			vehicle.GetComponent<CarDynamics> ().physicMaterials [0].grip = 1f;
			vehicle.GetComponent<CarDynamics> ().physicMaterials [1].grip = 1;
			vehicle.GetComponent<CarDynamics> ().physicMaterials [2].grip = 1f;
			vehicle.GetComponent<CarDynamics> ().physicMaterials [3].grip = 1f;
			vehicle.GetComponent<TouchScreenCarController>().maxThrottleInForward = maxThrottleForward;
			vehicle.GetComponent<TouchScreenCarController>().maxThrottleInReverse = maxThrottleReverse;
			vehicle.GetComponent<Axles> ().rearAxle.forwardGripFactor = RearForwardGrip;
			vehicle.GetComponent<Axles> ().frontAxle.forwardGripFactor = FrontForwardGrip;
			isSlipping = false;

		}
		/// <summary>
		/// Raises both axle grip factors by SlipFaster per second while throttle is above half,
		/// stopping once the rear factor reaches 1.
		/// </summary>
		IEnumerator RaiseGripCoro()
		{
			while (vehicle.GetComponent<Axles>().rearAxle.forwardGripFactor < 1)
			{
				if (vehicle.GetComponent<TouchScreenCarController>().throttleInput > 0.5)
				{
					vehicle.GetComponent<Axles> ().rearAxle.forwardGripFactor += SlipFaster *Time.deltaTime;
					vehicle.GetComponent<Axles> ().frontAxle.forwardGripFactor += SlipFaster *Time.deltaTime;
				}
				yield return new WaitForFixedUpdate();
			}
			isSlipping = false;
		}
		#endregion
		
		#region event handling
		/// <summary>
		/// Occurs when the distance driven in the forwards direction crosses one of the thresholds
		/// specified by the <see cref="distanceNotificationThreshold"/> member.
		/// </summary>
		public event System.Action<float> DistanceThresholdReached;
		
		/// <summary>
		/// Occurs when the distance driven in the reverse direction crosses one of the thresholds
		/// specified by the <see cref="distanceNotificationThreshold"/> member.
		/// </summary>
		public event System.Action<float> ReverseDistanceThresholdReached;

		/// <summary>
		/// Occurs when the vehicle collides with something.
		/// </summary>
		public event System.Action<Collision> ObstacleCollision;
		
		private void OnDistanceThresholdReached(float distance)
		{
			if(DistanceThresholdReached != null)
			{
				DistanceThresholdReached(distance);
			}
		}
		
		private void OnReverseDistanceThresholdReached(float distance)
		{
			if(ReverseDistanceThresholdReached != null)
			{
				ReverseDistanceThresholdReached(distance);
			}
		}
		
		private void OnObstacleCollision(Collision collision)
		{
			if(ObstacleCollision != null)
			{
				ObstacleCollision(collision);
			}
		}
		#endregion
		
		#region private methods
		/// <summary>
		/// Number of thresholds already covered; e.g. current 25 plus start 130 with threshold 50
		/// gives 3. A zero threshold makes the float division infinite or NaN before the int cast.
		/// </summary>
		private int InitNotificationsCount(float distanceCurrent, float distanceStart)
		{
			return (int)((distanceCurrent + distanceStart) / distanceNotificationThreshold);
		}
		
		/// <summary>
		/// Fires at most once per call even if several thresholds were crossed in one frame,
		/// reporting the total distance rather than the threshold value.
		/// </summary>
		private void CheckForNotification(float currentDistance, ref int lastNotificationValue, System.Action<float> notify)
		{
			int currentValue = (int)(currentDistance / distanceNotificationThreshold);
			if(currentValue > lastNotificationValue)
			{
				lastNotificationValue = currentValue;
				notify(currentDistance);
			}
		}
		#endregion
		
		#region event handlers
		private void HandleVehicleCollision(Collision collision)
		{
			++CollisionCount;
			
			OnObstacleCollision(collision);
		}
		#endregion
	}
}
