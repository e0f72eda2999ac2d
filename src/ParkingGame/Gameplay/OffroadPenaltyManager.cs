using UnityEngine;
using System.Collections.Generic;

namespace ParkingGame.Gameplay
{
	/// <summary>
	/// Counts the gates down: ActualGate is the penalty of the gate to pass next, starting at the
	/// number of gates (at most 10).
	/// </summary>
	public class OffroadPenaltyManager : MonoBehaviour
	{
		public static OffroadPenaltyManager instance;
		
		private Dictionary<int, GameObject> gates = new Dictionary<int, GameObject>();
		
		public int ActualGate { get; private set; }
		
		void Awake()
		{
			instance = this;
		}
		
		public void RegisterGate(GameObject gate, int index)
		{
			gates[index] = gate;
			ActualGate = Mathf.Min(gates.Count, 10);
		}
		
		public void GateReached()
		{
			--ActualGate;
		}
	}
}
