/*
 * Plays story dialogs through StoryManager with two line windows and checks text, timing and
 * menus. The constructor sets 2 words per second, a 1 s minimum line time and upper case in window
 * 1. Load builds the level dialogs and a car, and Run steps frames until DialogFinished while
 * recording each new text a window shows. Tests then compare each window's lines and the elapsed
 * time.
 */
using System.Collections.Generic;
using System.Linq;
using ParkingGame.Gameplay;
using ParkingGame.Story;
using UnityEngine;
using Xunit;
using static ParkingGame.Story.StoryManager.DialogType;

namespace ParkingGame.Tests
{
	public class StoryTests : SceneTest
	{
		GameManager game;
		StoryManager story;
		StoryLevelElement level;
		List<string>[] shown = { new List<string>(), new List<string>() };
		bool done;

		/// <summary>
		/// Anna and ANNA both land in window 0, so speakers match regardless of case.
		/// </summary>
		static readonly StoryLevelElement.LineData[] Talk =
		{
			Line("Anna", "Park  the car now", "Go"),
			Line("Bob", "Fine by me"),
			Line("ANNA", "Done"),
		};

		public StoryTests()
		{
			game = Game();
			story = Story();
			story.worldsPerSecond = 2;
			story.minimumLineTime = 1;
			story.lineWindows[1].textDisplayMode = TextDisplayMode.UpperCase;
			story.DialogFinished += () => done = true;
		}

		void Load(StoryLevelElement.LineData[] start, StoryLevelElement.LineData[] end = null)
		{
			level = Dialogs(start, end, "Story/fail_universal");
			game.LoadVehicle(Car());
			Engine.Step(0.05f);
		}

		/// <summary>Plays frames until DialogFinished or the given seconds, noting each window's text.</summary>
		float Run(float seconds = 20)
		{
			float start = Time.realtimeSinceStartup, t = 0;
			// Time is reread after each step, and the 0.01 margin keeps float drift from adding a
			// frame past the limit.
			for (; !done && t < seconds - 0.01f; t = Time.realtimeSinceStartup - start)
			{
				Engine.Step(0.05f);
				for (int i = 0; i < 2; i++)
				{
					string text = story.lineWindows[i].linesFont.text;
					// Only a change is recorded, so a line held over many frames appears once.
					if (text != null && text != shown[i].LastOrDefault()) shown[i].Add(text);
				}
			}
			return t;
		}

		static bool Open(string menu)
		{
			return MenuManager.Instance.menus.First(m => m.name == menu).activeSelf;
		}

		static float Dark()
		{
			return DimmManager.Instance.dimmMaterial.GetColor("_Color").a;
		}

		[Fact]
		public void StartDialogPlaysEachTurnInItsSpeakersWindow()
		{
			Load(Talk);
			level.storyStartData.avatars = new[] { new StoryLevelElement.AvatarTextures { characterName = "Bob", avatarTexturePath = "Story/fail_universal" } };
			story.PlayDialog(Start);
			Assert.True(Open("StoryMenu") && game.IsPaused);

			// The first line must count four words: if the double space added one, that line would
			// take 2.5 s and the total 7.25 s, outside the range.
			float time = Run();

			Assert.True(done);
			// open 0.25, per turn box 0.25 + lines (2 + 1, 1.5, 1), close 0.25
			Assert.InRange(time, 6.75f, 7.1f);
			Assert.Equal(new[] { "Park  the car now", "Go", "Done" }, shown[0]);
			Assert.Equal(new[] { "FINE BY ME" }, shown[1]);
			Assert.Equal("Story/fail_universal", story.lineWindows[1].avatarMaterial.mainTexture.name);
			Assert.False(Open("StoryMenu"));
			Assert.False(game.IsPaused);
		}

		[Fact]
		public void SkipLineEndsTheCurrentLine()
		{
			Load(Talk);
			story.PlayDialog(Start);
			Run(1);
			story.skipLineButton.SendMessage("OnMouseUpAsButton");

			// A skip one second in cuts the 1.5 s left on the first line, so 6.75 - 1.5 = 5.25,
			// and Go still follows.
			Assert.InRange(1 + Run(), 5.25f, 5.6f);
			Assert.Equal(new[] { "Park  the car now", "Go", "Done" }, shown[0]);
		}

		[Fact]
		public void SkipDialogHidesAllWindowsAtOnce()
		{
			var skip = Make<StorySkipButtonCommand>("SkipDialog");
			Load(Talk);
			story.PlayDialog(Start);
			Run(1);
			skip.SendMessage("OnMouseUpAsButton");

			// Only the 0.25 s close remains, and window 1 never shows text.
			Assert.InRange(Run(), 0.25f, 0.35f);
			Assert.Equal(new[] { "Park  the car now" }, shown[0]);
			Assert.Empty(shown[1]);
			Assert.False(Open("StoryMenu"));
		}

		[Fact]
		public void EndDialogOpensItsMenusBehindTheDimmer()
		{
			Load(new[] { Line("Anna", "Hi") }, Talk);
			story.PlayDialog(End);
			Run(0.25f);
			// At 0.25 s the dimmer is half dark and both menus are still closed. By 0.75 s they
			// are open, the dimmer holds and no text has shown.
			Assert.InRange(Dark(), 0.4f, 0.6f);
			Assert.False(Open("StoryMenu") || Open("BackgroundMenu"));
			Run(0.5f);
			Assert.InRange(Dark(), 0.4f, 0.6f);
			Assert.True(Open("StoryMenu") && Open("BackgroundMenu"));
			Assert.Empty(shown[0]);

			Run();
			Assert.True(done);
			Assert.Equal(0, Dark());
			Assert.Equal(new[] { "Park  the car now", "Go", "Done" }, shown[0]);
		}

		[Fact]
		public void SpeakerWithoutAWindowIsSkipped()
		{
			// Eve, with no lines, and Cid, a third speaker for two windows, show nothing.
			Load(new[] { Line("Eve"), Line("Anna", "One"), Line("Bob", "Two"), Line("Cid", "Three"), Line("Anna", "Four") });
			story.PlayDialog(Start);
			Run();

			Assert.True(done);
			Assert.Equal(new[] { "One", "Four" }, shown[0]);
			Assert.Equal(new[] { "TWO" }, shown[1]);
		}

		[Fact]
		public void SmallScreensLoadLowQualityTextures()
		{
			Load(Talk);
			// Each resolution must pick the same texture on vehicle load and on the fail
			// animation, and only 1024×768 gets the _LQ one.
			foreach (var (w, h, texture) in new[] { (1024, 768, "Story/fail_universal_LQ"), (1136, 640, "Story/fail_universal"), (800, 800, "Story/fail_universal") })
			{
				Screen.SetResolution(w, h, true);
				game.LoadVehicle(Car());
				Assert.Equal(texture, story.backgroundMaterial.mainTexture.name);
				story.PlayLvlFailedAnimation();
				Assert.Equal(texture, story.backgroundMaterial.mainTexture.name);
			}
		}

		[Fact]
		public void FailScreenWaitsEndScreenWaitTimeInRealSeconds()
		{
			Load(Talk);
			story.endScreenWaitTime = 2;
			game.PauseLevel(true);
			story.PlayLvlFailedAnimation();

			Assert.True(Open("BackgroundMenu"));
			// The fail screen finishes 2 real seconds later even though the game is paused.
			Assert.InRange(Run(), 2, 2.06f);
			Assert.True(done);
		}
	}
}
