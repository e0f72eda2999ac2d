/*
 * Checks when the mission description menu opens. On level 0 it appears after the start dialog and
 * keeps the game paused until its close button is clicked. On another level, or after StartGame,
 * it stays shut.
 */
using ParkingGame.Gameplay;
using ParkingGame.Story;
using UnityEngine;
using Xunit;

namespace ParkingGame.Tests
{
	public class MissionTests : SceneTest
	{
		GameManager game;
		StoryManager story;
		GameObject menu;

		public MissionTests()
		{
			game = Game();
			story = Story();
			// Found by name among the menus that Story() made through Menus().
			menu = System.Array.Find(MenuManager.Instance.menus, m => m.name == "MissionDescription");
			Make<StoryMissionDecription>();
		}

		[Fact]
		public void MissionDescriptionFollowsTheStartDialogUntilClosed()
		{
			bool closed = false;
			StoryMissionDecription.Instance.MissionDescriptionClosed += () => closed = true;
			var close = Make<CloseMenuMissionDescription>("Close", init: c => c.menuName = "MissionDescription");
			Dialogs(new[] { Line("Ann", "Park it") }, new[] { Line("Ann", "Done") });
			game.LoadLevel(0);
			game.LoadVehicle(Car());
			story.PlayDialog(StoryManager.DialogType.Start);
			// Three seconds of 0.05 s frames let the start dialog run out before the menu is
			// checked.
			Play(3);
			Assert.True(game.IsPaused && menu.activeSelf);

			close.SendMessage("OnMouseUpAsButton");

			Assert.True(closed);
			Assert.False(game.IsPaused || menu.activeSelf);
		}

		[Theory]
		[InlineData(1, false)]
		[InlineData(0, true)]
		public void NothingOpensOnOtherLevelsOrAfterTheGameStarted(int level, bool started)
		{
			// One case is level 1 not started, the other level 0 already started, so either
			// condition alone keeps the menu shut.
			game.LoadLevel(level);
			if (started) game.StartGame();
			story.EndOfCutScene();
			Assert.False(game.IsPaused || menu.activeSelf);
		}
	}
}
