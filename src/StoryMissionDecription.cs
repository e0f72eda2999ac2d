/*
 * A singleton, found in the scene on first use, that may pause the level and open the
 * MissionDescription menu when the story dialog finishes. It handles StoryManager.DialogFinished
 * at most once and drops all its subscriptions when GameManager raises GameStarted or when it is
 * destroyed. Its MissionDescriptionClosed event is raised by OnMissionDescriptionClosed, which the
 * mission description's close command calls.
 */
using UnityEngine;
using ParkingGame.Story;
using ParkingGame.Gameplay;
using ParkingGame.Levels;

public class StoryMissionDecription : MonoBehaviour {
	
	private static StoryMissionDecription instance;
	
	public static StoryMissionDecription Instance
	{ 
		get 
		{
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(StoryMissionDecription)) as StoryMissionDecription;
			}
			
			return instance;		    
		} 
	}


	// Use this for initialization
	void Awake () {
		if(GameManager.Instance != null)
		{
			GameManager.Instance.LevelLoaded += HandleLevelLoaded;
			GameManager.Instance.GameStarted += HandleGameStarted;
		}
		if(StoryManager.Instance != null)
		{
			StoryManager.Instance.DialogFinished += HandleDialogFinished;
		}
	}

	void HandleGameStarted ()
	{
		if(StoryManager.Instance != null)
		{
			StoryManager.Instance.DialogFinished -= HandleDialogFinished;
		}
		if(GameManager.Instance != null)
		{
			GameManager.Instance.LevelLoaded -= HandleLevelLoaded;
			GameManager.Instance.GameStarted -= HandleGameStarted;
		}
	}

	void HandleDialogFinished()
	{
		if(StoryManager.Instance != null)
		{
			StoryManager.Instance.DialogFinished -= HandleDialogFinished;
		}
		
		// Only level indices 0, 2, 4 and 6 show the description; for any other index this handler
		// only unsubscribes.
		if(ParkingGame.Gameplay.GameManager.Instance.LevelIndex == 0 ||
			ParkingGame.Gameplay.GameManager.Instance.LevelIndex == 2||
			ParkingGame.Gameplay.GameManager.Instance.LevelIndex == 4 ||
			ParkingGame.Gameplay.GameManager.Instance.LevelIndex == 6 )
				{
					ParkingGame.Gameplay.GameManager.Instance.PauseLevel (true);
					MenuManager.Instance.OpenMenu ("MissionDescription", true);
				}
	}

	void OnDestroy()
	{
		if(GameManager.Instance != null)
		{
			GameManager.Instance.LevelLoaded -= HandleLevelLoaded;
			GameManager.Instance.GameStarted -= HandleGameStarted;
		}
		if(StoryManager.Instance != null)
		{
			StoryManager.Instance.DialogFinished -= HandleDialogFinished;
		}
	}

	void HandleLevelLoaded ()
	{

	}
	public event System.Action MissionDescriptionClosed;
	/// <summary>
	/// Public so the close command can raise the event; it does nothing while no one listens.
	/// </summary>
	public void OnMissionDescriptionClosed()
	{
		if(MissionDescriptionClosed != null)
		{
			MissionDescriptionClosed();
		}
	}
}
