/*
 * Moves a progress value between 0 and 1 and maps it linearly onto the target's localScale. Play
 * and PlayReverse only set a direction. Each Update then moves progress by unscaledDeltaTime /
 * animationTime; when it reaches the end it was heading for, the animation stops and raises
 * AnimationFinished. Rewind and SetLastFrame jump straight to an end without raising the event.
 */
using UnityEngine;

namespace ParkingGame
{
	/// <summary>
	/// Scales its target from fromScale to toScale over animationTime real seconds, so it plays while
	/// the level is paused.
	/// </summary>
	public class GameObjectAnimation : MonoBehaviour
	{
		#region public fields
		public GameObject target;
		public Vector3 fromScale = Vector3.zero;
		public Vector3 toScale = Vector3.one;
		public float animationTime = 0.25f;
		#endregion
		
		#region private fields
		private float progress;
		private int direction;
		#endregion
		
		public bool IsDefined
		{
			get { return target != null; }
		}
		
		public void Play()
		{
			direction = 1;
		}
		
		public void PlayReverse()
		{
			direction = -1;
		}
		
		public void Stop()
		{
			direction = 0;
		}
		
		public void Rewind()
		{
			SetProgress(0);
		}
		
		public void SetLastFrame()
		{
			SetProgress(1);
		}
		
		void Update()
		{
			if(direction != 0)
			{
				// Example: with animationTime 0.25 and frames of 0.05 s, progress goes up in five
				// steps of 0.2.
				SetProgress(progress + direction * Time.unscaledDeltaTime / animationTime);
				
				// The exact comparison works because SetProgress clamps, so any overshoot lands on
				// exactly 0 or 1.
				if(progress == (direction > 0 ? 1 : 0))
				{
					direction = 0;
					OnAnimationFinished();
				}
			}
		}
		
		private void SetProgress(float value)
		{
			progress = Mathf.Clamp01(value);
			if(target != null)
			{
				target.transform.localScale = fromScale + (toScale - fromScale) * progress;
			}
		}
		
		public event System.Action<GameObjectAnimation> AnimationFinished;
		
		private void OnAnimationFinished()
		{
			if(AnimationFinished != null)
			{
				AnimationFinished(this);
			}
		}
	}
}
