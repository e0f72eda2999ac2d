using UnityEngine;
using ParkingGame.Levels;
using System.Collections.Generic;

namespace ParkingGame.Story
{
	/// <summary>
	/// Represents the script element used to store dialog information which is associated with a level.
	/// </summary>
	public class StoryLevelElement : LevelElement
	{
		#region structures
		/// <summary>
		/// Represents the dialog information.
		/// </summary>
		[System.Serializable]
		public class StoryData
		{
			/// <summary>
			/// Each entry is one speaker turn; its lines are shown one after another in that
			/// speaker's window.
			/// </summary>
			public LineData[] dialogText;
			public AvatarTextures[] avatars;
			public string backgroundTexturePath;
		}
		
		/// <summary>
		/// Represents a dialog line spoken by a character.
		/// </summary>
		[System.Serializable]
		public class LineData
		{
			public string characterName;
			public string[] lines;
		}
		
		/// <summary>
		/// Stores the small image associated with the character speaking a dialog element.
		/// </summary>
		[System.Serializable]
		public class AvatarTextures
		{
			/// <summary>
			/// Matched to LineData.characterName with a case-sensitive comparison, unlike the
			/// lowercase window lookup.
			/// </summary>
			public string characterName;
			public string avatarTexturePath;
		}
		#endregion
		
		/// <summary>
		/// Shown before the level starts; storyData is the end-of-level dialog.
		/// </summary>
		public StoryData storyStartData;
		public StoryData storyData;
		
		/// <summary>
		/// Occurs when the scrip element has loaded the parameters from the XML file.
		/// </summary>
		protected override void ElementParametersLoaded ()
		{
			base.ElementParametersLoaded ();
			
			// Both keys must be present in the loaded parameters or the dictionary lookup throws.
			storyData = (StoryData) elementParameters["dialogData"];
			storyStartData = (StoryData)elementParameters["dialogStartData"];
		}
		
		/// <summary>
		/// Occurs when the script element has been saved as XML.
		/// </summary>
		protected override void ElementParametersSaving ()
		{
			base.ElementParametersSaving ();
			
			if(elementParameters == null)
			{
				// Parameters may not have been loaded yet when saving a newly created element.
				elementParameters = new Dictionary<object, object>();
			}
			
			elementParameters["dialogData"] = storyData;
			elementParameters["dialogStartData"] = storyStartData;
		}
	}
}
