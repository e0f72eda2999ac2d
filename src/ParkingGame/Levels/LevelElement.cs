using UnityEngine;
using System.Collections.Generic;

namespace ParkingGame.Levels
{
	/// <summary>
	/// Base of the objects a level is made of. The level loader hands each element its part of the
	/// level's parameters and asks for it back when the level is saved.
	/// </summary>
	public class LevelElement : MonoBehaviour
	{
		#region protected fields
		protected Dictionary<object, object> elementParameters;
		#endregion
		
		#region behavior methods
		protected virtual void Awake()
		{
		}
		
		protected virtual void OnDestroy()
		{
		}
		
		/// <summary>
		/// Brings the element back to the state it had when the level was loaded.
		/// </summary>
		public virtual void ResetObjectState()
		{
		}
		#endregion
		
		#region parameters
		public void LoadParameters(Dictionary<object, object> parameters)
		{
			elementParameters = parameters;
			ElementParametersLoaded();
		}
		
		public Dictionary<object, object> SaveParameters()
		{
			ElementParametersSaving();
			return elementParameters;
		}
		
		/// <summary>
		/// Occurs when the element has been given its parameters.
		/// </summary>
		protected virtual void ElementParametersLoaded()
		{
		}
		
		/// <summary>
		/// Occurs before the element's parameters are saved.
		/// </summary>
		protected virtual void ElementParametersSaving()
		{
		}
		#endregion
	}
}
