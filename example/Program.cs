// The start, in Unity's place: builds the scene with its Inspector values, plays the player by a
// fixed script (eyes, Return, gaze) and prints each step, until the game asks Application.Quit.
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Main creates every object with Make, Item and Clip, and stores in static fields the transforms
/// and texts that Step prints later. Step runs Engine.Frame until its condition holds, so the
/// script is a chain of waits that must come in the order the game moves through: fade, start by
/// key, two level wraps, crash, restart by gaze, crash, exit by gaze. Lean moves both eyes
/// sideways, which swings the head between them into or out of the poles' lane at x 0.8. Look moves
/// the gaze point. Crash uses Lean to produce a crash, a stop and the menu's return. A wait whose
/// condition the game never meets loops forever.
/// </summary>
public static class Program
{
	static PlayerCarriage carriage;
	static Transform leftEye, rightEye, gaze, level, menu;
	static TextMesh readout, lastGame;
	static TextMesh[] signs;

	static void Main()
	{
		var player = Make("Player");
		player.tag = "Player";
		player.AddComponent<AudioSource>().clip = Clip("rolling");
		carriage = player.AddComponent<PlayerCarriage>();
		carriage.acceleration = 4;
		carriage.maxSpeed = 10;
		carriage.brakeSound = Clip("brake");
		// The eyes are 0.06 apart at eye height and are children of the player, so they ride with
		// it. Lean shifts both of them together.
		leftEye = Make("LeftEye", -0.03f, 1.6f, 0, player).transform;
		rightEye = Make("RightEye", 0.03f, 1.6f, 0, player).transform;

		var head = Make("Head", 0, 1.6f, 0);
		// The head and the poles both have radius 0.2, so they touch only when their centres are
		// under 0.4 apart. At lean 0 the head is 0.8 from the poles' x; at lean 0.8 it is right on
		// it.
		head.AddComponent<Collider>().radius = 0.2f;
		head.AddComponent<AudioSource>().clip = Clip("crash");
		var playerHead = head.AddComponent<PlayerHead>();
		playerHead.leftEye = leftEye;
		playerHead.rightEye = rightEye;
		gaze = playerHead.gazeRaycastOrigin = Make("Gaze", 0, 1.6f, 0.1f, head).transform;
		var ears = Make("Ears", 0, 1.6f, 0, head);
		// A hearing radius of 1.2 plus the pole's 0.2 reaches the poles at x 0.8 while the player
		// rides unleaned, so passing sounds play without a crash.
		var hearing = ears.AddComponent<Collider>();
		hearing.radius = 1.2f;
		hearing.isTrigger = true;
		ears.AddComponent<AudioTrigger>();

		var looper = Make("Level").AddComponent<LevelLooper>();
		level = looper.transform;
		// The pole at z -1000 is only the template that the looper copies, kept far behind the
		// track.
		var pole = Make("Pole", 0.8f, 1.6f, -1000);
		pole.AddComponent<Obstacle>();
		pole.AddComponent<Collider>().radius = 0.2f;
		pole.AddComponent<AudioSource>();
		var passing = pole.AddComponent<AudioRandomizedClip>();
		passing.clips = new[] { Clip("whoosh"), Clip("swish") };
		passing.clipsExit = new[] { Clip("whoosh fading") };
		looper.obstaclePrefabs = new[] { pole.transform };
		looper.visualEnvironment = Make("Ground").transform;

		signs = new[] { 25, 50, 75 }.Select(metres =>
		{
			var sign = Make("Sign", 1.5f, 2, metres);
			sign.AddComponent<Renderer>();
			sign.AddComponent<signSystem>().meters = metres;
			var text = sign.AddComponent<TextMesh>();
			text.text = metres + " m";
			return text;
		}).ToArray();

		var menuObject = Make("Menu", 0, 1.6f, 1.8f);
		menuObject.AddComponent<MenuScaler>();
		menu = menuObject.transform;
		// The items sit at x -0.5 and 0.5, the values Look is given, and their broadcast strings
		// are the event names the game listens for.
		Item("Start", -0.5f, "start game", menuObject);
		Item("Exit", 0.5f, "EXIT APPLICATION", menuObject);

		var lastGameObject = Make("LastGame", 0, 2.2f, 1.8f);
		lastGameObject.AddComponent<Renderer>();
		lastGame = lastGameObject.AddComponent<TextMesh>();
		lastGameObject.AddComponent<LastGameDistanceInfo>();
		Make("Events").AddComponent<MiscEventsHandler>();
		var fader = Make("Fader", 0, 1.6f, 0.05f);
		var fade = fader.AddComponent<Renderer>();
		fader.AddComponent<FadeOut>();
		var readoutObject = Make("Readout", 0, 1.2f, 1, player);
		readout = readoutObject.AddComponent<TextMesh>();
		readoutObject.AddComponent<testnumberchanger>();
		Make("Sounds").AddComponent<Audio>().foo = Clip("music");

		Step("The fade runs out", () => !fade.enabled);
		Input.keysHeld.Add(KeyCode.Return);
		// Step always runs at least one frame, so this always-true condition lets exactly one
		// frame see Return held before the key is released.
		Step("Return pressed: the run starts", () => true);
		Input.keysHeld.Clear();
		Step("The menu shrinks away", () => !menu.gameObject.activeInHierarchy);
		Step("First level wrap", () => carriage.totalDistance >= 100);
		Step("Second level wrap", () => carriage.totalDistance >= 200);
		Crash();
		Look(-0.5f);
		Step("A second of gaze at Start: the second run starts", () => carriage.moveState != PlayerCarriage.MoveState.still);
		Look(0);
		Step("Riding at full speed", () => carriage.speed.magnitude >= carriage.maxSpeed);
		Crash();
		Look(0.5f);
		Step("A second of gaze at Exit: the game quits", () => Application.quitAsked);
	}

	static void Crash()
	{
		Lean(0.8f);
		Step("Leaning into the poles' lane: crash, braking", () => carriage.moveState == PlayerCarriage.MoveState.braking);
		Lean(0);
		Step("Stopped: game over", () => carriage.moveState == PlayerCarriage.MoveState.still);
		// The tween stub puts each tween on an object named LeanTween and destroys it when the
		// tween ends, so no such object left means the menu has finished scaling back.
		Step("The menu is back", () => !Engine.objects.Any(o => o.name == "LeanTween"));
	}

	static void Lean(float x)
	{
		leftEye.localPosition = new Vector3(x - 0.03f, 1.6f, 0);
		rightEye.localPosition = new Vector3(x + 0.03f, 1.6f, 0);
	}

	// Turns the gaze toward the menu item at this x, as turning the headset would.
	static void Look(float x)
	{
		var direction = new Vector3(x, 0, 1.8f);
		// Example: for Look(-0.5) the direction has length sqrt(0.25 + 3.24) ≈ 1.868. The gaze
		// point therefore sits 0.1 from the head toward the Start item, at about (-0.027, 0,
		// 0.096).
		gaze.localPosition = direction / direction.magnitude * 0.1f;
	}

	static void Step(string what, Func<bool> until)
	{
		do
			Engine.Frame();
		while (!until());
		var poles = Engine.objects.Where(o => o.transform.parent == level).Take(3).Select(o => o.transform.position.z.ToString("0.0"));
		// The distance printed is totalDistance plus distanceFromOrgStartPos, the same sum the
		// crash test compares with the game-over distance.
		Console.WriteLine("== {0}\n   carriage {1} at z {2:0.00}, speed {3:0.00}, distance {4:0.0} | menu {5}, scale {6:0.00}",
			what, carriage.moveState, carriage.transform.position.z, carriage.speed.magnitude, carriage.totalDistance + carriage.distanceFromOrgStartPos(),
			menu.gameObject.activeInHierarchy ? "shown" : "hidden", menu.localScale.x);
		Console.WriteLine("   readout {0} | \"{1}\" | signs {2} | poles at {3} ...", readout.text, lastGame.text, string.Join(", ", signs.Select(s => s.text)), string.Join(", ", poles));
	}

	static void Item(string name, float x, string broadcastedEvent, GameObject parent)
	{
		var item = Make(name, x, 1.6f, 1.8f, parent);
		item.AddComponent<Renderer>();
		item.AddComponent<Collider>().radius = 0.2f;
		var hitItem = item.AddComponent<UIHitItem>();
		hitItem.broadcastedEvent = broadcastedEvent;
		hitItem.progressbar = Make(name + "Bar", x, 1.4f, 1.8f, item).transform;
	}

	public static AudioClip Clip(string name)
	{
		return new AudioClip { name = name };
	}

	public static GameObject Make(string name, float x = 0, float y = 0, float z = 0, GameObject parent = null)
	{
		var gameObject = new GameObject(name);
		// The position is set before the parent, and the parent setter keeps the world position,
		// so every coordinate given to Make is a world coordinate.
		gameObject.transform.position = new Vector3(x, y, z);
		if (parent)
			gameObject.transform.parent = parent.transform;
		return gameObject;
	}
}
