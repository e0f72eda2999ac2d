/*
 * Turns a box trigger into a numbered gate that counts only when a Vehicle-layer collider enters
 * it in the expected order. Start registers it with WaypointManager and hooks the level-loaded
 * event. On that event HandleRegisterAtPenalty works out WaypointIndex from index and the
 * manager's count, sets the flag mesh and penalty, and registers the gate with
 * OffroadPenaltyManager. OnTriggerEnter accepts the gate only when the penalty manager's current
 * gate matches, raises WaypointVisited and then closes the gate through CanGo. Index, visual type
 * and child transforms round-trip through elementParameters.
 */
using System.Collections.Generic;
using UnityEngine;
using ParkingGame.Gameplay;
using ParkingGame.Levels;
using ParkingGame.Traffic_v2;

namespace ParkingGame.Waypoints
{
	[RequireComponent(typeof(BoxCollider))]
	public class Waypoint : LevelElement
	{
		public ParticleWaypointVisualFlags waypointVisualInstance;
        public WaypointVisualType waypointVisualType;
        
		public string waypointVisualPath = "Prefabs/Particles/waypoint";
		public string[] waypointVisualPathTab = new string[]
												{
													"Prefabs/Particles/waypoint",
													"Prefabs/Particles/WayPointRoundNew",
													"Prefabs/Particles/WayPointLetter",
													"Prefabs/Particles/WayPointColumn"
												};
		
		protected int vehicleLayer; // name internal for performace
		/// <summary>
		/// Order number set in HandleRegisterAtPenalty; OnTriggerEnter waits for gate number 10 -
		/// WaypointIndex.
		/// </summary>
		public int WaypointIndex = 10;
		/// <summary>
		/// Cleared once the gate is accepted and set again only by HandleRegisterAtPenalty, so each
		/// gate fires once per level load; ResetObjectState does not touch it.
		/// </summary>
		public bool CanGo =true;
		public WaypointFlagsDestroyer Flags;

		private TrafficPointData _trafficPoint;

		[WaypointIndex]
		public int index = -1;
		public int Index
		{
			get { return index; }
			set {index = value; }
		}
		
		public int Group { get; set; }
		
		BoxCollider BoxCollider
		{
			get { return (BoxCollider)GetComponent<Collider>(); }
		}
		
		public Vector3 Center
		{
			// The collider's local center is added as a plain offset, without rotating or scaling
			// it.
			get { return transform.position + BoxCollider.center; }
		}
		
		public Transform[] childTransforms;
		
		public bool IsVisited { get; set; }
		
		protected override void Awake()
		{
			base.Awake();

			vehicleLayer = LayerMask.NameToLayer("Vehicle");
		}
		
		protected virtual void Start()
		{
			if(WaypointManager.Instance != null)
			{
				WaypointManager.Instance.RegisterClient(this);
			}

			if(GameManager.Instance != null)
			{
				GameManager.Instance.LevelLoaded += HandleRegisterAtPenalty;
			}

			if(GameManager.Instance == null) return;
			// Visuals wait for the vehicle: they are set up now if it exists, otherwise on
			// VehicleLoaded, where InitVisuals unsubscribes itself so it runs once.
			if(GameManager.Instance.Vehicle != null)
			{
				InitVisuals();
			}
			else
			{
				GameManager.Instance.VehicleLoaded += InitVisuals;
				GameManager.Instance.VehicleLoaded += CacheTrafficPoint;
			}
		}
		
		protected override void OnDestroy ()
		{
			base.OnDestroy ();
			
			if(WaypointManager.Instance != null)
			{
				WaypointManager.Instance.RemoveClient(this);
			}
			
			WaypointVisited = null;
			
			if(GameManager.Instance != null)
			{
				// Removing a handler that was never added does nothing, so all three are removed
				// whichever branch Start took.
				GameManager.Instance.VehicleLoaded -= InitVisuals;
				GameManager.Instance.VehicleLoaded -= CacheTrafficPoint;
				GameManager.Instance.LevelLoaded -= HandleRegisterAtPenalty;
			}
		}

		
		void HandleRegisterAtPenalty ()
		{
			// Starts again from 10 on every load so the subtraction does not pile up. Below ten
			// waypoints WaypointIndex = 10 - Count + index: Count 4 and index 2 give 8, penalty 2
			// and expected gate 2. With ten or more waypoints WaypointIndex = index: index 3 gives
			// penalty 7 and gate 7.
			WaypointIndex = 10;
            if(GameManager.Instance != null && WaypointManager.Instance != null && OffroadPenaltyManager.instance != null)
            {
				if (WaypointManager.Instance.Count < 10)
				{
					WaypointIndex -= WaypointManager.Instance.Count;
					WaypointIndex += index;
				}
				else
					WaypointIndex = index;
				
				Flags.SetFlagMesh(WaypointIndex);
				Flags.SetFlagPenalty(10 - WaypointIndex);
				// Registered under the raw index, not WaypointIndex.
				OffroadPenaltyManager.instance.RegisterGate(this.gameObject, index);
				CanGo = true;
			}
		}

		public virtual void OnTriggerEnter(Collider collider)
		{
			// All five must hold: the penalty manager exists, its ActualGate equals 10 -
			// WaypointIndex, the gate is still open, the collider is on the Vehicle layer and the
			// game is not paused.
			if (OffroadPenaltyManager.instance != null && OffroadPenaltyManager.instance.ActualGate == 10 - WaypointIndex && CanGo && collider.gameObject.layer == vehicleLayer && !GameManager.Instance.IsPaused)
			{
				VisitWaypoint();
				OffroadPenaltyManager.instance.GateReached();
				CanGo = false;
			}
		}
		
		public override void ResetObjectState()
		{
			base.ResetObjectState ();
			IsVisited = false;
			SetActive(0.0f);
		}
		
		private void InitVisuals()
		{
			GameManager.Instance.VehicleLoaded -= InitVisuals;
			SetupVisual();
		}

		protected virtual void SetupVisual()
		{
			if(Application.isPlaying)
			{
				if (waypointVisualInstance == null)
				{
					SetActive(0.0f);
				} 			
				else 
				{
        
					SetActive(0.0f);
				}
			}
		}
		
		public virtual void SetActive(float visibility)
		{
			if(waypointVisualInstance)
			{
				waypointVisualInstance.Visibility = visibility;
				// Only exactly 0 hides the particle objects; any other value keeps them active
				// while Visibility scales their alpha.
				if (visibility == 0.0f)
					waypointVisualInstance.SetParticlesActive(false);
				else
					waypointVisualInstance.SetParticlesActive(true);
			}
		}
		
		
		protected override void ElementParametersLoaded ()
		{
			base.ElementParametersLoaded ();

			if(elementParameters != null)
			{
				// index is read with no presence check, unlike visualType, which falls back to
				// Default when absent.
				Index = (int)elementParameters["index"];

                if (elementParameters.ContainsKey("visualType"))
                    waypointVisualType = (WaypointVisualType)elementParameters["visualType"];
                else
                    waypointVisualType = WaypointVisualType.Default;
            }
			
			// Entries match childTransforms by position: extra entries are ignored and children
			// without an entry keep their transform. Rotation goes through Quaternion.Euler, so it
			// is read as Euler angles in degrees.
			TransformValue[] trValues = elementParameters != null && elementParameters.ContainsKey("childrenTransforms") ? (TransformValue[])elementParameters["childrenTransforms"] : new TransformValue[0];
			
			for(int i = 0; i < trValues.Length; ++i)
			{
				if(childTransforms.Length > i)
				{
					childTransforms[i].localPosition = trValues[i].Position;
					childTransforms[i].localRotation = Quaternion.Euler(trValues[i].Rotation);
					childTransforms[i].localScale = trValues[i].Scale;
				}
			}
		}
		
		void ResetTransformsForPoles()
		{
			TransformValue[] trValues = elementParameters != null && elementParameters.ContainsKey("childrenTransforms") ? (TransformValue[])elementParameters["childrenTransforms"] : new TransformValue[0];
			
			for(int i = 0; i < trValues.Length; ++i)
			{
				if(childTransforms.Length > i)
				{
					childTransforms[i].localPosition = trValues[i].Position;
					childTransforms[i].localRotation = Quaternion.Euler(trValues[i].Rotation);
					childTransforms[i].localScale = trValues[i].Scale;
				}
			}
		}
		
		protected override void ElementParametersSaving ()
		{
			base.ElementParametersSaving();

			if(elementParameters == null)
			{
				elementParameters = new Dictionary<object, object>();
			}
			
			elementParameters["index"] = Index;
            // Stored as an int; loading casts it back to WaypointVisualType.
            elementParameters["visualType"] = (int)waypointVisualType;
			
			TransformValue[] trValues = new TransformValue[childTransforms.Length];
			
			for(int i = 0; i < trValues.Length; ++i)
			{
				trValues[i] = new TransformValue(childTransforms[i].localPosition, childTransforms[i].localRotation, childTransforms[i].localScale);
			}
			
			elementParameters["childrenTransforms"] = trValues;
		}
		
		public virtual void VisitWaypoint()
		{
			OnWaypointVisited();
		}
		
		public event System.Action<Waypoint> WaypointVisited;

		private void OnWaypointVisited()
		{
			if(WaypointVisited != null)
			{
				WaypointVisited(this);
			}
		}
		
		public virtual void OnBecameActive()
		{
		}

		public void CacheTrafficPoint()
		{
		}

		#region INNER CLASSES
		#endregion
	}
}
