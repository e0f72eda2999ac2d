/*
 * Tests VehicleStatsMeter on a car. It counts distance and reverse distance from the rigidbody's
 * speed, sends a notification every 5 units, counts collisions and applies wheel-spin tuning to a
 * car with throttle that hardly moves. The constructor routes the meter's three events into lists,
 * so tests compare notifications in order.
 */
using System.Collections.Generic;
using System.Linq;
using ParkingGame.Statistics;
using UnityEngine;
using Xunit;

namespace ParkingGame.Tests
{
	public class StatisticsTests : SceneTest
	{
		Vehicle car;
		VehicleStatsMeter meter;
		List<float> forward = new List<float>(), reverse = new List<float>();
		List<Collision> collisions = new List<Collision>();

		public StatisticsTests()
		{
			car = Car();
			meter = car.gameObject.AddComponent<VehicleStatsMeter>();
			meter.distanceNotificationThreshold = 5;
			meter.DistanceThresholdReached += forward.Add;
			meter.ReverseDistanceThresholdReached += reverse.Add;
			meter.ObstacleCollision += collisions.Add;
		}

		/// <summary>Drives along the car's forward axis (negative: in reverse) in half-second frames.</summary>
		void Drive(float speed, float seconds)
		{
			car.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, speed);
			Play(seconds, 0.5f);
		}

		[Fact]
		public void MeterCountsDistancesThresholdsAndCollisions()
		{
			Make<StatisticsManager>();
			// Five half-second frames at 4 give 10 and three reverse frames give 6. Mark 5 is
			// first passed at 6 and mark 10 at 10, and each notification carries the distance at
			// that moment.
			Drive(4, 2.5f);
			Drive(-4, 1.5f);
			var hit = new Collision();
			car.SendMessage("OnCollisionEnter", hit);

			Assert.Same(meter, StatisticsManager.Instance.CarMeter);
			Assert.Equal(10f, meter.distance);
			Assert.Equal(6f, meter.distanceReverse);
			Assert.Equal(new[] { 6f, 10f }, forward);
			Assert.Equal(new[] { 6f }, reverse);
			Assert.Equal(1, meter.CollisionCount);
			Assert.Equal(new[] { hit }, collisions);
		}

		[Fact]
		public void WithoutStatisticsManagerNothingIsCounted()
		{
			Drive(4, 2.5f);
			Assert.Equal(0f, meter.distance);
			Assert.Empty(forward);
		}

		[Fact]
		public void ThresholdsPassedBeforeLoadAreNotAnnouncedAgain()
		{
			Make<StatisticsManager>();
			// From 12 and 7, one frame each reaches 14 and 9, crossing no new mark, so 5 and 10
			// are not announced. A further forward frame passes 15 and reports 16.
			meter.startDistance = 12;
			meter.startDistanceReverse = 7;
			Drive(4, 0.5f);
			Drive(-4, 0.5f);
			Assert.Empty(forward.Concat(reverse));

			Drive(4, 0.5f);
			Assert.Equal(new[] { 16f }, forward);
		}

		[Fact]
		public void SeveralThresholdsInOneFrameGiveOneNotification()
		{
			Make<StatisticsManager>();
			// One frame at 40 covers 20 units and passes four marks but notifies once, with 20;
			// the next frame reaches 22 and passes none.
			Drive(40, 0.5f);
			Drive(4, 0.5f);
			Assert.Equal(new[] { 20f }, forward);
		}

		[Fact]
		public void NearStillCarWithThrottleSpinsItsWheelsForOneSecond()
		{
			var controller = car.GetComponent<TouchScreenCarController>();
			var axles = car.GetComponent<Axles>();
			controller.maxThrottleInForward = 0.7f;
			controller.maxThrottleInReverse = 0.4f;
			axles.frontAxle.forwardGripFactor = 0.8f;
			axles.rearAxle.forwardGripFactor = 0.9f;
			controller.throttleInput = 0.6f;
			System.Func<float[]> tuning = () => new[] { controller.maxThrottleInForward, controller.maxThrottleInReverse,
				axles.frontAxle.forwardGripFactor, axles.rearAxle.forwardGripFactor }
				.Concat(car.GetComponent<CarDynamics>().physicMaterials.Select(m => m.grip)).ToArray();
			// tuning lists both max throttles, the front and rear forward grip and each physic
			// material's grip; spin holds the values expected while wheels spin.
			float[] before = tuning(), spin = { 1, 1, 0.1f, 0, 0.1f, 1, 0.1f, 0.1f };

			Drive(1, 0.5f);
			Assert.Equal(before, tuning());
			// Speed 1 leaves the tuning alone. Two frames at 0.4 apply spin, and one more frame, a
			// second after the first slow one, restores the original values exactly.
			Drive(0.4f, 1f);
			Assert.Equal(spin, tuning());
			Drive(0.4f, 0.5f);
			Assert.Equal(before, tuning());
			// A spin started again while slipping would undo this new one at once.
			Drive(0.4f, 0.5f);
			Assert.Equal(spin, tuning());
		}
	}
}
