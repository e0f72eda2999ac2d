/*
 * Builds a three-gate parking level entirely in code and plays it one frame at a time through
 * Engine.Step, printing what each subscribed event reports. Make gives each object its field
 * values while the object is still inactive, then activates it. Main builds the managers, the
 * story windows, the gates, the car and the providers, and attaches console handlers before
 * anything plays. It then runs a fixed script: load, start dialog, close the mission description,
 * drive through the gates, hit a cone, reverse, finish, end dialog, then banner and ad calls.
 * PlayDialog steps frames until its condition holds or a frame cap is reached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ParkingGame;
using ParkingGame.Gameplay;
using ParkingGame.Statistics;
using ParkingGame.Story;
using ParkingGame.Waypoints;
using PM.Utils;
using UnityEngine;

/// <summary>
/// Plays one level as Unity would: the objects a scene file holds are built in code, with their
/// fields set before Awake, and Engine.Step plays the frames. Prints what the game's events report.
/// </summary>
static class Program
{
	/// <summary>
	/// Each Engine.Step advances 0.05 s, which is 20 frames per simulated second; at 5 m/s the car
	/// moves 0.25 m per frame.
	/// </summary>
	const float Frame = 0.05f;

	/// <summary>
	/// The object stays inactive until init has run, so the component's Awake on activation already
	/// sees the assigned fields; a parent, when given, is set before the component is added.
	/// </summary>
	static T Make<T>(string name, Transform parent = null, Action<T> init = null) where T : Component
	{
		var go = new GameObject(name);
		go.SetActive(false);
		if (parent != null) go.transform.parent = parent;
		T component = go.AddComponent<T>();
		if (init != null) init(component);
		go.SetActive(true);
		return component;
	}

	static GameObjectAnimation Animation(string name)
	{
		// Targeting its own object makes IsDefined true, so the animation scales the object that
		// carries it.
		return Make<GameObjectAnimation>(name, init: a => a.target = a.gameObject);
	}

	static StoryLevelElement.LineData Line(string speaker, params string[] lines)
	{
		return new StoryLevelElement.LineData { characterName = speaker, lines = lines };
	}

	static void Main()
	{
		// Managers.
		GameManager game = Make<GameManager>("GameManager");
		Make<WaypointManager>("WaypointManager");
		Make<OffroadPenaltyManager>("OffroadPenaltyManager");
		Make<StatisticsManager>("StatisticsManager");
		// The menus start inactive, which means closed. MenuManager looks them up by name, so
		// menus[2] must keep the name "MissionDescription" for the close button and the checks at
		// 129 and 151.
		GameObject[] menus = new[] { "StoryMenu", "BackgroundMenu", "MissionDescription" }.Select(n => new GameObject(n)).ToArray();
		foreach (GameObject menu in menus) menu.SetActive(false);
		Make<MenuManager>("MenuManager", init: m => m.menus = menus);
		// The button is a child of menus[2], and its menuName is the same string as that menu's
		// name.
		var closeButton = Make<CloseMenuMissionDescription>("CloseButton", menus[2].transform, c => c.menuName = "MissionDescription");
		Make<DimmManager>("Dimmer", init: d => d.dimmMaterial = new Material());

		// Story: two windows, a skip-line button and the level's dialogs.
		var windows = new StoryLineWindow[2];
		// lineWindows is given the array before the loop fills it; because it is the same array
		// object, the manager sees both windows once init ends.
		StoryManager story = Make<StoryManager>("StoryManager", init: s =>
		{
			s.backgroundMaterial = new Material();
			// The skip-line button is a separate root object, built and activated inside the
			// manager's init.
			s.skipLineButton = Make<Button>("SkipLine");
			s.endScreenWaitTime = 1;
			s.lineWindows = windows;
			for (int i = 0; i < windows.Length; i++)
			{
				windows[i] = Make<StoryLineWindow>("Window" + i, init: w =>
				{
					w.avatarMaterial = new Material();
					// PlayDialog detects each shown line by watching this child's text.
					w.linesFont = Make<exSpriteFontLayout>("Lines", w.transform);
					w.showAnimation = Animation("Show");
					w.linesBoxAnimation = Animation("LinesBox");
				});
			}
		});
		// The start dialog has three lines from two speakers; the second dialog has two.
		Make<StoryLevelElement>("Story").LoadParameters(new Dictionary<object, object>
		{
			{ "dialogStartData", new StoryLevelElement.StoryData { dialogText = new[] {
				Line("Instructor", "Welcome to the parking course.", "Drive through the three gates."),
				Line("Driver", "Got it."),
				Line("Instructor", "Mind the cone!") } } },
			{ "dialogData", new StoryLevelElement.StoryData { dialogText = new[] {
				Line("Instructor", "Well parked."), Line("Driver", "Thanks!") } } },
		});
		Make<StoryMissionDecription>("MissionDescription");

		// Three gates ten metres apart, each with a Flags marker.
		Waypoint[] gates = Enumerable.Range(0, 3).Select(i => Make<Waypoint>("Gate" + i, init: w =>
		{
			// Gates sit at z = 10, 20 and 30; the drive loop stops at z ≥ 32, past the last gate.
			w.index = i;
			w.transform.position = new Vector3(0, 0, 10 * (i + 1));
			// Each Flags object gets three particle systems, a flags component on the same object
			// and ten flag meshes.
			w.waypointVisualInstance = Make<ParticleWaypointVisualFlags>("Flags", w.transform, f =>
			{
				f.particles = Enumerable.Range(0, 3).Select(p => Make<ParticleSystem>("Particle", f.transform)).ToArray();
				// Flags is assigned while the gate is still inactive, so the gate's Awake already
				// has it.
				w.Flags = f.gameObject.AddComponent<WaypointFlagsDestroyer>();
				w.Flags.FlagLeft = new GameObject("FlagLeft");
				w.Flags.flagMeshes = Enumerable.Range(0, 10).Select(m => new GameObject("Mesh" + m)).ToArray();
			});
		})).ToArray();

		// The vehicle.
		VehicleStatsMeter meter = null;
		// Vehicle is the first layer name looked up here, so it gets user layer 8.
		Vehicle car = Make<Vehicle>("Car", init: v =>
		{
			v.gameObject.layer = LayerMask.NameToLayer("Vehicle");
			v.gameObject.AddComponent<BoxCollider>();
			v.gameObject.AddComponent<TouchScreenCarController>();
			v.gameObject.AddComponent<Axles>();
			v.gameObject.AddComponent<CarDynamics>();
			// meter is captured from the init closure so that Main can subscribe to its events
			// further down.
			meter = v.gameObject.AddComponent<VehicleStatsMeter>();
			meter.distanceNotificationThreshold = 10;
		});

		// The providers, as the plug-in manager sets them up.
		PluginManager.SetLocalParameter("isLandscape", "true");
		AmplitudeProvider.AddProperty("device_language", "en");
		var plugins = new GameObject("PluginManager");
		var amplitude = Make<AmplitudeProvider>("Amplitude", plugins.transform);
		var valvitix = Make<ValvitixAdsProvider>("Valvitix", plugins.transform);
		var aerServ = Make<AerServProvider>("AerServ", plugins.transform);
		((IProvider)amplitude).Initialize(plugins.transform, new[] { "example-api-key" });
		((IProvider)valvitix).Initialize(plugins.transform, new string[0]);
		((IProvider)aerServ).Initialize(plugins.transform, new[] { "sdk", "banner", "banner-big", "video", "interstitial" });

		// What the game's events report.
		game.LevelLoaded += () => Console.WriteLine("Level " + game.LevelIndex + " loaded");
		game.VehicleLoaded += () => Console.WriteLine("Vehicle loaded");
		game.GameStarted += () => Console.WriteLine("Game started");
		game.GameFinished += () => Console.WriteLine("Game finished");
		story.DialogStarted += () => Console.WriteLine(story.CurrentDialogType + " dialog started");
		// The suffix shows whether menus[2] was already open at the moment the dialog finished.
		story.DialogFinished += () => Console.WriteLine(story.CurrentDialogType + " dialog finished" + (menus[2].activeSelf ? "; mission description opened" : ""));
		StoryMissionDecription.Instance.MissionDescriptionClosed += () => Console.WriteLine("Mission description closed");
		foreach (Waypoint gate in gates) gate.WaypointVisited += w => Console.WriteLine("Gate " + w.Index + " visited");
		meter.DistanceThresholdReached += d => Console.WriteLine("Driven forwards: " + d.ToString("F1") + " m");
		meter.ReverseDistanceThresholdReached += d => Console.WriteLine("Driven in reverse: " + d.ToString("F1") + " m");
		meter.ObstacleCollision += c => Console.WriteLine("Collision with " + c.gameObject.name + ", " + meter.CollisionCount + " so far");
		IBannerProvider banner = aerServ;
		banner.BannerHideEvent += () => Console.WriteLine("Banner hidden");
		banner.BannerIsNotShownEvent += () => Console.WriteLine("Banner not shown");
		aerServ.InterstitialCachedSuccessfulEvent += tag => Console.WriteLine("Interstitial cached (" + tag + ")");
		aerServ.InterstitialDisplayEvent += tag => Console.WriteLine("Interstitial shown (" + tag + ")");
		aerServ.EndOfAdEvent += () => Console.WriteLine("Interstitial closed");
		aerServ.VideoCachedSuccessfulEvent += tag => Console.WriteLine("Video cached (" + tag + ")");
		aerServ.VideoDisplayEvent += tag => Console.WriteLine("Video shown (" + tag + ")");
		aerServ.VideoWatchedWithSuccessEvent += coins => Console.WriteLine("Video watched: " + coins + " coin reward");

		// Play: load, start dialog, mission description, drive, end dialog, ads.
		Engine.Step(Frame);
		game.LoadLevel(0);
		game.LoadVehicle(car);
		amplitude.LogEvent("level_started", new Dictionary<string, object> { { "level", game.LevelIndex } });
		story.PlayDialog(StoryManager.DialogType.Start);
		// The start dialog counts as done once the mission description menu becomes active.
		PlayDialog(windows, () => menus[2].activeSelf);
		// Sending the message directly stands in for a click on the button's collider.
		closeButton.SendMessage("OnMouseUpAsButton");
		game.StartGame();

		// The car starts at the origin and moves forward at 5 m/s.
		var body = car.GetComponent<Rigidbody>();
		body.velocity = new Vector3(0, 0, 5);
		while (car.transform.position.z < 32)
		{
			Engine.Step(Frame);
			float z = car.transform.position.z;
			// The new position uses scaled deltaTime, so the car advances only while
			// Time.timeScale is nonzero. x and y are reset to 0 each frame.
			car.transform.position = z * Vector3.forward + body.velocity * Time.deltaTime;
			// A gate fires in the frame where z crosses it. For example, a step from 9.75 to 10.0
			// triggers Gate0 at z = 10. Because z only grows, each gate fires once.
			foreach (Waypoint gate in gates.Where(g => z < g.transform.position.z && car.transform.position.z >= g.transform.position.z))
			{
				gate.SendMessage("OnTriggerEnter", car.GetComponent<Collider>());
			}
		}
		// The collision is simulated by sending the car a message naming a newly made "Cone"
		// object.
		car.SendMessage("OnCollisionEnter", new Collision { gameObject = new GameObject("Cone") });
		body.velocity = new Vector3(0, 0, -4);
		// In this loop only the Rigidbody velocity changes: 4 m/s backwards for 60 frames of 0.05
		// s, which is 3 s. Nothing here moves the transform.
		for (int i = 0; i < 60; i++) Engine.Step(Frame);
		body.velocity = Vector3.zero;
		game.FinishGame();
		amplitude.LogEvent("level_finished", null);
		bool ended = false;
		// This handler is added only now, so the start dialog's earlier finish cannot set ended.
		story.DialogFinished += () => ended = true;
		story.PlayDialog(StoryManager.DialogType.End);
		PlayDialog(windows, () => ended);

		banner.ShowBanner(BannerPosition.bottom_center);
		Console.WriteLine("Banner shown: " + banner.IsBannerShowed);
		banner.HideBanner();
		Engine.Step(Frame);
		// Each cache call comes before the show call that uses the same tag.
		aerServ.CacheInterstitial("level_end");
		aerServ.ShowAd("level_end");
		AerServ.SDK.Close(false);
		aerServ.CacheVideo("coins");
		aerServ.ShowVideoForCoin("coins");
		AerServ.SDK.WatchToEnd();
		Engine.Step(Frame);
	}

	/// <summary>Plays frames until the dialog is done, printing each line as a window shows it.</summary>
	static void PlayDialog(StoryLineWindow[] windows, Func<bool> done)
	{
		// The texts already on screen are recorded first, so only lines that change during the
		// loop get printed.
		string[] shown = windows.Select(w => w.linesFont.text).ToArray();
		// The cap is 2000 frames, or 100 simulated seconds, so a dialog whose condition never
		// holds cannot loop forever.
		for (int frame = 0; frame < 2000 && !done(); frame++)
		{
			Engine.Step(Frame);
			for (int i = 0; i < windows.Length; i++)
			{
				// A window prints only when its text changes, so a line held for many frames
				// prints once.
				if (windows[i].linesFont.text == shown[i]) continue;
				shown[i] = windows[i].linesFont.text;
				Console.WriteLine("  [window " + i + "] " + shown[i]);
			}
		}
	}
}
