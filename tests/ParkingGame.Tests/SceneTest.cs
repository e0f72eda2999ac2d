/*
 * Base class for the test classes. It resets the shared Engine whenever a test's class instance is
 * created, and offers builders for scene objects, from bare components up to a game with managers,
 * a car, flagged gates, story windows and level dialogs. The assembly attribute turns off parallel
 * runs, since tests share the static Engine, the Instance singletons and the SDK fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ParkingGame.Gameplay;
using ParkingGame.Story;
using ParkingGame.Waypoints;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ParkingGame.Tests
{
	/// <summary>
	/// The one scene builder: objects are made as a scene file makes them, fields set before Awake.
	/// Every test starts from an empty engine.
	/// </summary>
	public abstract class SceneTest
	{
		protected SceneTest()
		{
			// xUnit creates a new class instance for each test, so this reset runs before every
			// test.
			Engine.Reset();
		}

		protected static T Make<T>(string name = null, Transform parent = null, Action<T> init = null) where T : Component
		{
			var go = new GameObject(name ?? typeof(T).Name);
			// The object stays inactive while the component is added and init runs, so init's
			// fields are set before activation.
			go.SetActive(false);
			if (parent != null) go.transform.parent = parent;
			T component = go.AddComponent<T>();
			if (init != null) init(component);
			go.SetActive(true);
			return component;
		}

		/// <summary>Plays frames of the given length for that many real seconds.</summary>
		protected static void Play(float seconds, float frame = 0.05f)
		{
			// Frames are rounded: Play(3) runs 60 frames of 0.05 s and Play(2.5, 0.5) runs 5,
			// while zero or less runs none. Rounding keeps a quotient just below a whole number
			// from losing a frame.
			for (int i = (int)Math.Round(seconds / frame); i > 0; i--) Engine.Step(frame);
		}

		protected static GameManager Game()
		{
			// These managers are made before GameManager, so they already exist when it activates.
			Make<WaypointManager>();
			Make<OffroadPenaltyManager>();
			return Make<GameManager>();
		}

		protected static MenuManager Menus()
		{
			// The three menus start inactive, and tests find them by name to see whether something
			// opened them.
			return Make<MenuManager>(init: m => m.menus = new[] { "StoryMenu", "BackgroundMenu", "MissionDescription" }
				.Select(n => { var menu = new GameObject(n); menu.SetActive(false); return menu; }).ToArray());
		}

		protected static Vehicle Car()
		{
			return Make<Vehicle>("Car", init: v =>
			{
				// Set before activation; the gate tests compare this car with a collider on
				// another layer.
				v.gameObject.layer = LayerMask.NameToLayer("Vehicle");
				v.gameObject.AddComponent<BoxCollider>();
				v.gameObject.AddComponent<TouchScreenCarController>();
				v.gameObject.AddComponent<Axles>();
				v.gameObject.AddComponent<CarDynamics>();
			});
		}

		/// <summary>Gates with a Flags marker each: three particle systems and ten flag meshes.</summary>
		protected static Waypoint[] Gates(int count)
		{
			// Gate i gets index i and no child transforms, and its Flags marker, particles and
			// WaypointFlagsDestroyer are all set up inside the gate's init.
			return Enumerable.Range(0, count).Select(i => Make<Waypoint>("Gate" + i, init: w =>
			{
				w.index = i;
				w.childTransforms = new Transform[0];
				w.waypointVisualInstance = Make<ParticleWaypointVisualFlags>("Flags", w.transform, f =>
				{
					f.particles = Enumerable.Range(0, 3).Select(p => Make<ParticleSystem>("Particle", f.transform)).ToArray();
					w.Flags = f.gameObject.AddComponent<WaypointFlagsDestroyer>();
					w.Flags.FlagLeft = new GameObject("FlagLeft");
					w.Flags.FlagLeft.transform.parent = f.transform;
					// The ten meshes have no parent; the gate tests read which one is active.
					w.Flags.flagMeshes = Enumerable.Range(0, 10).Select(m => new GameObject("Mesh" + m)).ToArray();
				});
			})).ToArray();
		}

		protected static GameObjectAnimation Animation(string name)
		{
			return Make<GameObjectAnimation>(name, init: a => a.target = a.gameObject);
		}

		/// <summary>StoryManager with its windows, skip-line button, menus and dimmer.</summary>
		protected static StoryManager Story(int windows = 2)
		{
			Menus();
			Make<DimmManager>(init: d => d.dimmMaterial = new Material());
			return Make<StoryManager>(init: s =>
			{
				s.backgroundMaterial = new Material();
				s.skipLineButton = Make<Button>("SkipLine");
				s.lineWindows = Enumerable.Range(0, windows).Select(i => Make<StoryLineWindow>("Window" + i, init: w =>
				{
					w.avatarMaterial = new Material();
					w.linesFont = Make<exSpriteFontLayout>("Lines" + i);
					w.showAnimation = Animation("Show" + i);
					w.linesBoxAnimation = Animation("LinesBox" + i);
				})).ToArray();
			});
		}

		protected static StoryLevelElement.LineData Line(string speaker, params string[] lines)
		{
			return new StoryLevelElement.LineData { characterName = speaker, lines = lines };
		}

		/// <summary>A level's dialogs, loaded as the level loader loads them.</summary>
		protected static StoryLevelElement Dialogs(StoryLevelElement.LineData[] start, StoryLevelElement.LineData[] end, string background = null)
		{
			// The dialogs go in through LoadParameters under dialogStartData and dialogData, and
			// only the end dialog gets the background path.
			return Make<StoryLevelElement>(init: e => e.LoadParameters(new Dictionary<object, object>
			{
				{ "dialogStartData", new StoryLevelElement.StoryData { dialogText = start } },
				{ "dialogData", new StoryLevelElement.StoryData { dialogText = end, backgroundTexturePath = background } },
			}));
		}
	}
}
