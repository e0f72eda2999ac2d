using UnityEngine;

namespace ParkingGame
{
	public static class Util
	{
		/// <summary>
		/// The world box enclosing every renderer under the object.
		/// </summary>
		public static Bounds CalculateObjectBounds(GameObject obj)
		{
			Renderer[] renderers = obj.GetComponentsInChildren<Renderer>();
			if(renderers.Length == 0)
			{
				return new Bounds(obj.transform.position, Vector3.zero);
			}
			
			Bounds bounds = renderers[0].bounds;
			for(int i = 1; i < renderers.Length; ++i)
			{
				bounds.Encapsulate(renderers[i].bounds);
			}
			return bounds;
		}
		
		/// <summary>
		/// The same box measured with the object unrotated, so its size lies along the object's own
		/// axes.
		/// </summary>
		public static Bounds CalculateObjectBoundsSR(GameObject obj)
		{
			Quaternion rotation = obj.transform.rotation;
			obj.transform.rotation = Quaternion.identity;
			Bounds bounds = CalculateObjectBounds(obj);
			obj.transform.rotation = rotation;
			return bounds;
		}
	}
}
