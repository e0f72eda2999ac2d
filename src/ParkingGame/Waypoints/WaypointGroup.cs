/*
 * A level element that holds an ordered list of waypoints and a visit mode. It registers itself
 * with WaypointManager in Start and removes itself on destroy. Group ID, closed flag, look-ahead
 * count and visit mode round-trip through elementParameters, while the point list is kept only by
 * Unity serialization.
 */
using System.Collections.Generic;
using UnityEngine;
using ParkingGame.Levels;

namespace ParkingGame.Waypoints
{
	public class WaypointGroup : LevelElement
	{
		public enum VisitMode
		{
			OrderedRequireAll,
			OrderedAllowSkipping,
		}
		
		public VisitMode visitMode;
		
		[HideInInspector]
		public bool isClosed;
		[HideInInspector]
		[SerializeField]
		List<Waypoint> points;
		
		public int showWaypointsAhead = 2;
		
		[SerializeField]
		int id = -1;
		public int ID
		{
			get { return id; }
			set { id = value; }
		}
		
		public List<Waypoint> Points
		{
			get { return points; }
			set { points = value; }
		}
		
		public bool IsClosed
		{
			get { return isClosed; }
			set { isClosed = value; }
		}
		
		public Vector3 Center
		{
			get { return transform.position; }
		}

		void Start()
		{
			WaypointManager.Instance.RegisterGroup(this);
		}
		
		protected override void OnDestroy()
		{
			base.OnDestroy();
			
			if(WaypointManager.Instance != null)
			{
				WaypointManager.Instance.RemoveGroup(this);
			}
		}
		
		protected override void ElementParametersLoaded ()
		{
			base.ElementParametersLoaded ();

			if(elementParameters != null)
			{
				object parameter;
				
				// Each key is optional; a missing one leaves the field's current value in place.
				if(elementParameters.TryGetValue("groupID", out parameter))
				{
					ID = (int)parameter;
				}
				
				if(elementParameters.TryGetValue("isClosed", out parameter))
				{
					isClosed = (bool)parameter;
				}
				
				if(elementParameters.TryGetValue("showWaypointsAhead", out parameter))
				{
					showWaypointsAhead = (int)parameter;
				}
				
				if(elementParameters.TryGetValue("visitMode", out parameter))
				{
					visitMode = (VisitMode)parameter;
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
			
			elementParameters["groupID"] = ID;
			elementParameters["isClosed"] = isClosed;
			elementParameters["showWaypointsAhead"] = showWaypointsAhead;
			// Stored as the enum itself; loading casts it back with (VisitMode).
			elementParameters["visitMode"] = visitMode;
		}
	}
}
