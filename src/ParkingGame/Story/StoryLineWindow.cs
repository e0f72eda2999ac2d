using UnityEngine;
using ParkingGame.Levels;
using System.Collections.Generic;

namespace ParkingGame.Story
{
	/// <summary>
	/// Represents an area on the screen which can display a lines of limited amount of text spoken
	/// by a character portrayed by an avatar image.
	/// </summary>
	public class StoryLineWindow : MonoBehaviour 
	{
		#region public fields
		public Material avatarMaterial;
		public GameObject avatarObject;
		public exSpriteFontLayout linesFont;
		public TextDisplayMode textDisplayMode;
		public GameObjectAnimation showAnimation;
		public GameObjectAnimation linesBoxAnimation;
		#endregion
		
		#region public properties
		public bool IsAnimating { get; private set; }
		#endregion
		
		#region private fields
		private float waitTime;
		#endregion
		
		#region behavior methods
		void Start()
		{
			showAnimation.Rewind();
			linesBoxAnimation.Rewind();
		}
		
		/// <summary>
		/// Sets the text to be displayed on the window.
		/// </summary>
		/// <param name='dialogLine'>
		/// Text to be displayed.
		/// </param>
		public void DisplayText(string dialogLine)
		{
			linesFont.SetText(dialogLine, true);
		}
		
		/// <summary>
		/// Plays the window show animation.
		/// </summary>
		public void ShowWindow()
		{
			// Windows without a defined show animation never raise WindowOpened, so a dialog
			// waiting on them will not proceed.
			if(showAnimation.IsDefined == true)
			{
				// Both handlers are removed first so repeated show or hide calls leave exactly one
				// subscription.
				showAnimation.AnimationFinished -= HandleAnimationFinishedOpening;
				showAnimation.AnimationFinished -= HandleAnimationFinishedClosing;
				IsAnimating = true;
				showAnimation.AnimationFinished += HandleAnimationFinishedOpening;
				showAnimation.Play();
			}
		}
		
		/// <summary>
		/// Plays the window show animation in reverse to hide it.
		/// </summary>
		public void HideWindow()
		{
			if(showAnimation.IsDefined == true)
			{
				// Stops any DisplayAllLines in progress so no DialogFinished arrives after hiding
				// starts.
				StopAllCoroutines();
				
				showAnimation.AnimationFinished -= HandleAnimationFinishedOpening;
				showAnimation.AnimationFinished -= HandleAnimationFinishedClosing;
				IsAnimating = true;
				
				linesBoxAnimation.Stop();
				linesBoxAnimation.Rewind();
				showAnimation.AnimationFinished += HandleAnimationFinishedClosing;
				showAnimation.PlayReverse();
			}
		}
		
		/// <summary>
		/// Returns the total seconds the message takes: box animation time plus the sum of the
		/// per-line times. Expects at least one entry in line.lines.
		/// </summary>
		public float PlayMessage(StoryLevelElement.LineData line)
		{
			linesBoxAnimation.Stop();
			linesBoxAnimation.Rewind();
			linesBoxAnimation.Play();
			
			linesFont.SetText(TextUtils.ApplyDisplayMode(line.lines[0], textDisplayMode), true);
			float fullTime = 0;
			float[] lineTimes = CalculateLineTimes(line);
			
			for(int i = 0; i < lineTimes.Length; ++i)
			{
				fullTime += lineTimes[i];
			}
			
			StartCoroutine(DisplayAllLines(linesBoxAnimation.animationTime, line, lineTimes));
			
			return fullTime + linesBoxAnimation.animationTime;
		}
		
		public void SkipStep()
		{
			// Ends the current wait in DisplayAllLines on its next frame, advancing one line per
			// press.
			waitTime = 0;
		}
		#endregion
		
		#region coroutines
		private System.Collections.IEnumerator DisplayAllLines(float animationDelay, StoryLevelElement.LineData line, float[] lineTimes)
		{
			waitTime = animationDelay; 
			// Uses real time so the dialog keeps running while the level is paused.
			float waitStart = Time.realtimeSinceStartup;
			
			while(Time.realtimeSinceStartup - waitStart < waitTime)
			{
				yield return null;
			}
			
			// Zero here means the opening was skipped, so the box animation jumps to its final
			// frame.
			if(waitTime == 0)
			{
			    linesBoxAnimation.Stop();
				linesBoxAnimation.SetLastFrame();
			}
			
			for(int i = 0; i < line.lines.Length; ++i)
			{
				linesFont.SetText(TextUtils.ApplyDisplayMode(line.lines[i], textDisplayMode), true);
				
				waitTime = lineTimes[i];
				waitStart = Time.realtimeSinceStartup;
				while(Time.realtimeSinceStartup - waitStart < waitTime)
				{
					yield return null;
				}
			}
			
			linesBoxAnimation.PlayReverse();
			
			OnMessageFinished();
		}
		
		/// <summary>
		/// Counts words as runs of whitespace plus one; e.g. "Park the car" gives 3 words, at 3.5
		/// per second about 0.86 s, never below minimumLineTime.
		/// </summary>
		private float[] CalculateLineTimes(StoryLevelElement.LineData line)
		{
			float[] lineTimes = new float[line.lines.Length];
			for(int i = 0; i < line.lines.Length; ++i)
			{
				int wordCount = 0;
				for(int j = 0; j < line.lines[i].Length; ++j)
				{
					if(char.IsWhiteSpace(line.lines[i][j]))
					{
						wordCount++;
						for(;j < line.lines[i].Length-1 && char.IsWhiteSpace(line.lines[i][j+1]);++j)
						{
							
						}
					}
				}
				wordCount++;
				
				lineTimes[i] = Mathf.Max(StoryManager.Instance.minimumLineTime, wordCount / StoryManager.Instance.worldsPerSecond);
			}
			return lineTimes;
		}
		
		public void HideMessage()
		{
			linesBoxAnimation.PlayReverse();
		}
		#endregion
		#region event handlers
		private void HandleAnimationFinishedClosing (GameObjectAnimation obj)
		{
			IsAnimating = false;
			showAnimation.AnimationFinished -= HandleAnimationFinishedClosing;
			OnWindowClosed();
		}
		
		private void HandleAnimationFinishedOpening (GameObjectAnimation obj)
		{
			IsAnimating = false;
			showAnimation.AnimationFinished -= HandleAnimationFinishedOpening;
			OnWindowOpened();
		}
		#endregion
		
		#region event handling
		/// <summary>
		/// Occurs when the window has finished displaying the text lines.
		/// </summary>
		public event System.Action DialogFinished;
		
		private void OnMessageFinished()
		{
			if(DialogFinished != null)
			{
				DialogFinished();
			}
		}
		
		/// <summary>
		/// Occurs when the window has finished playing the show animation.
		/// </summary>
		public event System.Action WindowOpened;
		
		private void OnWindowOpened()
		{
			if(WindowOpened != null)
			{
				WindowOpened();
			}
		}
		
		/// <summary>
		/// Occurs when the window has finished playing the hide animation.
		/// </summary>
		public event System.Action WindowClosed;
		
		private void OnWindowClosed()
		{
			if(WindowClosed != null)
			{
				WindowClosed();
			}
		}
		#endregion
	}
}
