/*
 * Tests gate passing. Level builds the gates, records each WaypointVisited index and loads level 0
 * with the car, and Enter simulates a trigger entry by sending OnTriggerEnter with a collider.
 * Tests cover visiting order, the penalty shown by each gate's flags and the entries that must be
 * ignored.
 */
using System.Collections.Generic;
using System.Linq;
using ParkingGame.Gameplay;
using ParkingGame.Waypoints;
using UnityEngine;
using Xunit;

namespace ParkingGame.Tests
{
	public class WaypointTests : SceneTest
	{
		GameManager game;
		Vehicle car;
		List<int> visited = new List<int>();

		public WaypointTests()
		{
			game = Game();
			car = Car();
		}

		Waypoint[] Level(int count)
		{
			Waypoint[] gates = Gates(count);
			foreach (Waypoint gate in gates) gate.WaypointVisited += w => visited.Add(w.index);
			Engine.Step(0.1f);
			game.LoadLevel(0);
			game.LoadVehicle(car);
			return gates;
		}

		void Enter(Waypoint gate, GameObject by = null)
		{
			gate.SendMessage("OnTriggerEnter", (by ?? car.gameObject).GetComponent<Collider>());
		}

		[Fact]
		public void VehiclePassesTheGatesInOrder()
		{
			Waypoint[] gates = Level(4);
			Assert.Equal(new[] { 4, 3, 2, 1 }, gates.Select(g => g.Flags.Penalty));
			// Penalties run count minus index, and the active mesh index is 10 minus the penalty:
			// penalty 4 shows mesh 6.
			Assert.Equal(new[] { 6, 7, 8, 9 }, gates.Select(g => g.Flags.flagMeshes.ToList().FindIndex(m => m.activeSelf)));
			Assert.Equal(0f, gates[0].waypointVisualInstance.Visibility);

			foreach (Waypoint gate in gates) Enter(gate);

			Assert.Equal(new[] { 0, 1, 2, 3 }, visited);
			Assert.Equal(0, OffroadPenaltyManager.instance.ActualGate);
		}

		[Fact]
		public void GatesOutOfTurnRepeatedOtherLayerOrPausedDoNothing()
		{
			Waypoint[] gates = Level(4);
			Enter(gates[1]);
			var other = new GameObject("Cone");
			other.AddComponent<BoxCollider>();
			// A plain Cone collider off the Vehicle layer must not count.
			Enter(gates[0], other);
			game.PauseLevel(true);
			Enter(gates[0]);
			game.PauseLevel(false);
			Assert.Empty(visited);

			Enter(gates[0]);
			Enter(gates[0]);
			Assert.Equal(new[] { 0 }, visited);

			// Reloading the level resets progress, so gate 0 counts again.
			game.LoadLevel(0);
			Enter(gates[0]);
			Assert.Equal(new[] { 0, 0 }, visited);
		}

		[Fact]
		public void WithTwelveGatesGateZeroCarriesPenaltyTenAndCountsFirst()
		{
			Waypoint[] gates = Level(12);
			// Count minus index would give 12 here, but the penalty is 10, and gate 1 entered
			// first still does not count.
			Assert.Equal(10, gates[0].Flags.Penalty);
			Enter(gates[1]);
			Enter(gates[0]);
			Assert.Equal(new[] { 0 }, visited);
		}
	}
}
