/*
 * Plays the level's start or end dialog, whose entries come from the scene's StoryLevelElement,
 * across a set of StoryLineWindow panels. PlayDialog gives each speaking character its own window
 * and shows those windows. Once all have reported WindowOpened, it plays the entries in order,
 * moving on whenever a window raises DialogFinished. After the last entry the windows are hidden,
 * and when all have reported WindowClosed the StoryMenu closes and DialogFinished is raised.
 */
using ParkingGame.Gameplay;
using UnityEngine;
using System.Collections.Generic;

namespace ParkingGame.Story
{
	/// <summary>
	/// Associated with a level to display certain dialog defined using the <see cref="ParkingGame.Story.StoryLevelElement"/>
	/// behaviour.
	/// </summary>
	public class StoryManager : MonoBehaviour 
	{
		#region enums
		public enum DialogType
		{
			Start,
			End
		}
		#endregion
		
		#region public fields
		/// <summary>
		/// StoryLineWindow divides each line's word count by this to get its display time in
		/// seconds, floored at minimumLineTime; e.g. a 7-word line shows for 7 / 3.5 = 2 seconds, a
		/// 1-word line for 0.5.
		/// </summary>
		public float worldsPerSecond = 3.5f;
		public float minimumLineTime = 0.5f;
		public Material backgroundMaterial;
		public StoryLineWindow[] lineWindows;
		public Button skipLineButton;
		public float endScreenWaitTime;
		#endregion
		
		#region private members
		private Texture originalBackground;
		/// <summary>
		/// Lower-cased character name to index into lineWindows, filled by SetupDialogWindows with
		/// 0, 1, 2... in first-speaking order, so its Count equals the number of windows shown.
		/// </summary>
		private Dictionary<string, int> characterWindowMap = new Dictionary<string, int>();
		/// <summary>
		/// Counts up on WindowOpened and down on WindowClosed; lines start when it reaches the
		/// map's Count, and the dialog ends when it drops to zero.
		/// </summary>
		private int windowsOpened;
		private StoryLevelElement storyLevelElement;
		private float waitTime;
		private int currentDialogIndex;
		private StoryLineWindow currentWindow;
		
		private static StoryManager instance;
		
		private Texture winTex;
		private Texture failTex;
		#endregion
		
		#region public properties
		public bool HasEndStory
		{
			get
			{
				return storyLevelElement != null && storyLevelElement.storyData != null && storyLevelElement.storyData.dialogText.Length > 0;
			}
		}
		
		public bool HasStartStory
		{
			get
			{
				return storyLevelElement != null 
					&& storyLevelElement.storyStartData != null 
						&& storyLevelElement.storyStartData.dialogText != null 
						&& storyLevelElement.storyStartData.dialogText.Length > 0;
			}
		}
		
		public DialogType CurrentDialogType
		{
			get;
			private set;
		}
		
		private StoryLevelElement.StoryData CurrentDialog
		{
			get;
			set;
		}
		
		public static StoryManager Instance
		{ 
	        get 
		    {
				// Looked up in the scene on first use and cached; null while no StoryManager
				// exists.
				if(instance == null)
				{
					instance = FindObjectOfType(typeof(StoryManager)) as StoryManager;
				}
				
				return instance;		    
	        } 
		}
		#endregion
		
		#region behavior methods
		void Awake()
		{
			if(skipLineButton == null)
			{
				skipLineButton = GetComponent<Button>();
			}
			if(skipLineButton != null)
			{
				skipLineButton.ButtonUp += HandleButtonUp;
			}
			
			if(backgroundMaterial != null)
			{
				originalBackground = backgroundMaterial.mainTexture;
			}
			
			// Every window reports to the same three handlers, so the counter and dialog index
			// here are shared by all windows.
			for(int i = 0; i < lineWindows.Length; ++i)
			{
				lineWindows[i].WindowOpened += HandleWindowOpened;
				lineWindows[i].DialogFinished += HandleDialogFinished;
				lineWindows[i].WindowClosed += HandleWindowClosed;
			}
			if(GameManager.Instance != null)
			{
				GameManager.Instance.VehicleLoaded += HandleLevelLoaded;
				GameManager.Instance.GameFinished += HandleGameFinished;
			}
		}
		
		public void PlayLvlFailedAnimation()
		{
			if(backgroundMaterial != null)
			{
				backgroundMaterial.mainTexture = failTex;
			}
			
			MenuManager.Instance.OpenMenu("BackgroundMenu", false);
			
			// Stopping by name first makes a repeated call restart the wait instead of running two
			// timers.
			StopCoroutine("WaitBeforeShowingEndGameScreen");
			StartCoroutine("WaitBeforeShowingEndGameScreen");
		}
		
		private System.Collections.IEnumerator WaitBeforeShowingEndGameScreen()
		{
			// Real time is used so the wait still ends when Time.timeScale is zero.
			float pauseEndTime = Time.realtimeSinceStartup + endScreenWaitTime;
			while(Time.realtimeSinceStartup < pauseEndTime)
			{
				yield return 0;
			}
			
			OnDialogFinished();
		}
		
		private void HandleGameFinished()
		{
		}
		
		void OnDestroy()
		{
			for(int i = 0; i < lineWindows.Length; ++i)
			{
				lineWindows[i].WindowOpened -= HandleWindowOpened;
				lineWindows[i].DialogFinished -= HandleDialogFinished;
				lineWindows[i].WindowClosed -= HandleWindowClosed;
			}
			
			if(GameManager.Instance != null)
			{
				GameManager.Instance.VehicleLoaded -= HandleLevelLoaded;
				GameManager.Instance.GameFinished -= HandleGameFinished;
			}
			
			if(skipLineButton != null)
			{
				skipLineButton.ButtonUp -= HandleButtonUp;
			}
			
			if(backgroundMaterial != null)
			{
				backgroundMaterial.mainTexture = originalBackground;
			}
			
			for(int i = 0; i < lineWindows.Length; ++i)
			{
				if(lineWindows[i] != null && lineWindows[i].avatarMaterial != null)
				{
					lineWindows[i].avatarMaterial.mainTexture = null;
				}
			}
		}
		#endregion
		#region event handlers
		private void HandleButtonUp (Button obj)
		{
			SkipStep();
		}
		
		private void HandleLevelLoaded()
		{
			LoadStoryData();
		}
		
		private void LoadStoryData()
		{
			// Without a StoryLevelElement in the scene, the textures stay unset and both Has*Story
			// properties report false.
			storyLevelElement = FindObjectOfType(typeof(StoryLevelElement)) as StoryLevelElement;
			if(storyLevelElement != null)
			{
				// Full textures load when the shorter side exceeds 768 or the longer side exceeds
				// 1024; e.g. 1920x1080 has 1080 > 768, so full, while 1024x768 exceeds neither and
				// loads the "_LQ" variants.
				if(Mathf.Min(Screen.width, Screen.height) > 768 || Mathf.Max(Screen.width, Screen.height) > 1024)
				{
					if(string.IsNullOrEmpty(storyLevelElement.storyData.backgroundTexturePath) == false)
					{
						winTex = Resources.Load(storyLevelElement.storyData.backgroundTexturePath) as Texture;
					}
					failTex = Resources.Load("Story/fail_universal") as Texture;
				}
				else
				{
					if(string.IsNullOrEmpty(storyLevelElement.storyData.backgroundTexturePath) == false)
					{
						winTex = Resources.Load(storyLevelElement.storyData.backgroundTexturePath+"_LQ") as Texture;
					}
					failTex = Resources.Load("Story/fail_universal_LQ") as Texture;
				}
				
				if(backgroundMaterial != null)
				{
					backgroundMaterial.mainTexture = winTex;
				}
			}
		}
		#endregion
		
		/// <summary>
		/// DialogStarted is raised even when the chosen dialog has no entries, in which case
		/// nothing else happens.
		/// </summary>
		public void PlayDialog(DialogType dialogType)
		{
			CurrentDialogType = dialogType;
			OnDialogStarted();
			switch(dialogType)
			{
				case DialogType.Start:
					if(HasStartStory == true)
					{
						CurrentDialog = storyLevelElement.storyStartData;
						MenuManager.Instance.OpenMenu("StoryMenu", false);
						// The level is paused while the start dialog plays; HandleWindowClosed unpauses it.
						GameManager.Instance.PauseLevel(true);
						SetupDialogWindows(CurrentDialog);
						OpenDialogWindows();
					}
					break;
				// The end dialog opens its windows only after the screen fades to black and back,
				// via HandleDimmerEnabled and then HandleDimmerDisabled.
				case DialogType.End:
					if(HasEndStory == true)
					{
						CurrentDialog = storyLevelElement.storyData;
						SetupDialogWindows(CurrentDialog);
						
						DimmManager.Instance.DimmerEnabled += HandleDimmerEnabled;
						DimmManager.Instance.EnableDimm(true, DimmLayer.TotalBlack);
					}
					break;
			}
		}

		private void HandleDimmerEnabled ()
		{
			DimmManager.Instance.DimmerEnabled -= HandleDimmerEnabled;
			MenuManager.Instance.OpenMenu("BackgroundMenu", false);
			MenuManager.Instance.OpenMenu("StoryMenu", false);
			DimmManager.Instance.DisableDimm(true, DimmLayer.TotalBlack);
			
			DimmManager.Instance.DimmerDisabled += HandleDimmerDisabled;
		}

		private void HandleDimmerDisabled ()
		{
			DimmManager.Instance.DimmerDisabled -= HandleDimmerDisabled;
			OpenDialogWindows();
		}
		
		/// <summary>
		/// StopAllCoroutines stops only this component's coroutines, such as the fail-screen wait;
		/// each window's line coroutine is stopped by its own HideWindow inside FinishDialog.
		/// </summary>
		public void SkipDialog()
		{
			StopAllCoroutines();
			FinishDialog();
		}

		private void OpenDialogWindows()
		{
			windowsOpened = 0;
			for(int i = 0; i < lineWindows.Length; ++i)
			{
				if(characterWindowMap.ContainsValue(i) == true)
				{
					lineWindows[i].ShowWindow();
				}
			}
		}
		
		private void HandleWindowOpened()
		{
			++windowsOpened;
			
			if(windowsOpened >= characterWindowMap.Count)
			{
				PlayDialogLines();
			}
		}

		private void SetupDialogWindows(StoryLevelElement.StoryData dialogData)
		{
			// Entries with no lines are skipped, and names compare case-insensitively; e.g.
			// entries Guard, guard, Driver with two windows map guard to 0 and driver to 1. Once
			// every window is taken the loop stops, so later new characters get no window and
			// PlayLinesAt skips their entries.
			characterWindowMap.Clear();
			
			int windowIndex = 0;
			// Skip lines which don't have any text associated
			for(int i = 0; i < dialogData.dialogText.Length; ++i)
			{
				if(dialogData.dialogText[i].lines.Length > 0
					&& characterWindowMap.ContainsKey(dialogData.dialogText[i].characterName.ToLower()) == false)
				{
					if(windowIndex < lineWindows.Length)
					{
						characterWindowMap[dialogData.dialogText[i].characterName.ToLower()] = windowIndex;
						if(dialogData.avatars != null && dialogData.avatars.Length > 0)
						{
							// The avatar lookup compares names with exact case; if nothing
							// matches, the window's avatar object and texture are left as they
							// were.
							StoryLevelElement.AvatarTextures avatar = System.Array.Find(dialogData.avatars,
								(x) => {
									return x.characterName == dialogData.dialogText[i].characterName;
								}); 
							if(avatar != null)
							{
								if(lineWindows[windowIndex].avatarObject)
								{
									lineWindows[windowIndex].avatarObject.SetActive(true);
								}
								lineWindows[windowIndex].avatarMaterial.mainTexture = Resources.Load(avatar.avatarTexturePath) as Texture;
							}
						}
						else if(lineWindows[windowIndex].avatarObject)
						{
							lineWindows[windowIndex].avatarObject.SetActive(false);
						}
						++windowIndex;
					}
					else
					{
						break;
					}
				}
			}
		}
		
		private void SkipStep()
		{
			// Zeroing the current window's wait makes its coroutine move on to the next text line
			// at once.
			if(CurrentDialog != null && currentWindow != null)
			{
				currentWindow.SkipStep();
			}
		}
		
		private void PlayDialogLines()
		{
			currentDialogIndex = 0;
			currentWindow = null;
			
			if(PlayLinesAt(currentDialogIndex) == false)
			{
				HandleDialogFinished();
			}
		}
		
		/// <summary>
		/// Runs on every window's DialogFinished and after an entry with no window; e.g. entries A,
		/// C, B with C unmapped: A finishes, index 1 fails and recurses, index 2 plays B; when B
		/// finishes, index 3 equals the length and FinishDialog runs.
		/// </summary>
		private void HandleDialogFinished()
		{
			++currentDialogIndex;
			
			if(currentDialogIndex < CurrentDialog.dialogText.Length)
			{
				if(PlayLinesAt(currentDialogIndex) == false)
				{
					HandleDialogFinished();
				}
			}
			else
			{
				FinishDialog();
			}
		}
		
		private bool PlayLinesAt(int lineIndex)
		{
			int windowIndex;
			
			if(characterWindowMap.TryGetValue(CurrentDialog.dialogText[lineIndex].characterName.ToLower(), out windowIndex))
			{
				currentWindow = lineWindows[windowIndex];
				currentWindow.PlayMessage(CurrentDialog.dialogText[lineIndex]);

				return true;
			}
			
			return false;
		}

		/// <summary>
		/// Steps through the entries by waiting, in real time, the duration PlayMessage returns for
		/// each, instead of waiting for window events.
		/// </summary>
		private System.Collections.IEnumerator ShowDialog(StoryLevelElement.StoryData dialogData)
		{
			currentDialogIndex = 0;
			
			while(currentDialogIndex < dialogData.dialogText.Length)
			{
				int windowIndex;
				
				if(characterWindowMap.TryGetValue(dialogData.dialogText[currentDialogIndex].characterName.ToLower(), out windowIndex))
				{
					waitTime = lineWindows[windowIndex].PlayMessage(dialogData.dialogText[currentDialogIndex]);
					float waitStart = Time.realtimeSinceStartup;
					while(Time.realtimeSinceStartup - waitStart < waitTime)
					{
						yield return null;
					}
				}
				++currentDialogIndex;
			}
			
			FinishDialog();
		}

		/// <summary>
		/// The dialog completes later, in HandleWindowClosed, once every hide animation has
		/// finished.
		/// </summary>
		private void FinishDialog()
		{
			for(int i = 0; i < lineWindows.Length; ++i)
			{
				if(characterWindowMap.ContainsValue(i) == true)
				{
					lineWindows[i].HideWindow();
				}
			}
			
		}

		private void HandleWindowClosed()
		{
			--windowsOpened;
			// Unpausing here pairs with the pause PlayDialog applies for start dialogs; end
			// dialogs leave the pause state alone.
			if(windowsOpened <= 0)
			{
				if(CurrentDialogType == DialogType.Start)
				{
					GameManager.Instance.PauseLevel(false);
				}
				MenuManager.Instance.CloseMenu("StoryMenu", false);
				OnDialogFinished();
			}
		}
		
		public void EndOfCutScene()
		{
			OnDialogFinished();
		}
		#region event handling
		/// <summary>
		/// Occurs when the dialog has started.
		/// </summary>
		public event System.Action DialogStarted;
		
		private void OnDialogStarted()
		{
			if(DialogStarted != null)
			{
				DialogStarted();
			}
		}
		
		/// <summary>
		/// Occurs when the dialog has finished.
		/// </summary>
		public event System.Action DialogFinished;
		
		private void OnDialogFinished()
		{
			if(DialogFinished != null)
			{
				DialogFinished();
			}
		}
		#endregion
	}
}
