/*
 * Dims the screen by setting the alpha of its material's _Color. EnableDimm turns the layer's
 * percent into alpha, so TotalBlack (100) gives 1.0; DisableDimm goes to 0 whatever layer it is
 * given. Each call stops this component's running coroutines and starts Fade. Fade moves from the
 * current alpha to the target on real time, then raises DimmerEnabled or DimmerDisabled.
 */
using UnityEngine;

namespace ParkingGame.Gameplay
{
	/// <summary>
	/// How dark a dimmer layer makes the screen, in percent.
	/// </summary>
	public enum DimmLayer
	{
		TotalBlack = 100
	}
	
	/// <summary>
	/// Darkens the screen through the alpha of its material, at once or over fadeTime real seconds.
	/// </summary>
	public class DimmManager : MonoBehaviour
	{
		public Material dimmMaterial;
		public float fadeTime = 0.5f;
		
		private const string colorProperty = "_Color";
		
		private static DimmManager instance;
		
		public static DimmManager Instance
		{
			get
			{
				if(instance == null)
				{
					instance = FindObjectOfType(typeof(DimmManager)) as DimmManager;
				}
				
				return instance;
			}
		}
		
		public void EnableDimm(bool fade, DimmLayer layer)
		{
			// An interrupted fade does not raise its event, and the new fade starts from the alpha
			// the old one had reached.
			StopAllCoroutines();
			StartCoroutine(Fade((int)layer / 100f, fade, OnDimmerEnabled));
		}
		
		public void DisableDimm(bool fade, DimmLayer layer)
		{
			StopAllCoroutines();
			StartCoroutine(Fade(0, fade, OnDimmerDisabled));
		}
		
		private System.Collections.IEnumerator Fade(float alpha, bool fade, System.Action finished)
		{
			float startAlpha = dimmMaterial.GetColor(colorProperty).a;
			float fadeStart = Time.realtimeSinceStartup;
			
			// When fade is false the loop is skipped, so the alpha is set immediately and finished
			// runs in the same call.
			while(fade && Time.realtimeSinceStartup - fadeStart < fadeTime)
			{
				// Example: fading from 0 to 1 with fadeTime 0.5, 0.2 s in gives an alpha of 0.4.
				// Real time keeps the fade running while the level is paused.
				SetAlpha(startAlpha + (alpha - startAlpha) * (Time.realtimeSinceStartup - fadeStart) / fadeTime);
				yield return null;
			}
			
			SetAlpha(alpha);
			finished();
		}
		
		private void SetAlpha(float alpha)
		{
			Color color = dimmMaterial.GetColor(colorProperty);
			color.a = alpha;
			dimmMaterial.SetColor(colorProperty, color);
		}
		
		#region event handling
		public event System.Action DimmerEnabled;
		public event System.Action DimmerDisabled;
		
		private void OnDimmerEnabled()
		{
			if(DimmerEnabled != null)
			{
				DimmerEnabled();
			}
		}
		
		private void OnDimmerDisabled()
		{
			if(DimmerDisabled != null)
			{
				DimmerDisabled();
			}
		}
		#endregion
	}
}
