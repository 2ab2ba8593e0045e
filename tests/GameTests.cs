/*
 * xUnit tests, each of which builds a small scene from Make and the Player, Head and Sign helpers,
 * sets the game's fields, then calls Run to step Engine frames and checks positions, texts, sounds
 * and OVRMessenger events. Every frame lasts 0.02 s, so 50 frames are one second. Scenes and
 * listeners live in static state shared by Engine and OVRMessenger, which is why the constructor
 * empties both and the assembly attribute turns off parallel test runs. Start methods run in a
 * scene's first frame, so several tests run one frame before they change input or broadcast.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static Program;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	// Each test starts from an empty scene, with no listeners left from an earlier test's objects.
	public GameTests()
	{
		Engine.Clear();
		((IDictionary)typeof(OVRMessenger).GetField("eventTable", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
	}

	[Fact]
	public void BroadcastCallsEveryListenerOfTheNameInOrder()
	{
		var heard = new List<string>();
		OVRMessenger.AddListener("start game", () => heard.Add("first"));
		OVRMessenger.AddListener("start game", () => heard.Add("second"));
		OVRMessenger.AddListener<float>("game over", distance => heard.Add("over " + distance));
		OVRMessenger.Broadcast("start game");
		OVRMessenger.Broadcast("game over", 3f);
		// A name with no listeners must be dropped without error and add nothing to heard.
		OVRMessenger.Broadcast("nobody listens");
		Assert.Equal(new[] { "first", "second", "over 3" }, heard);
	}

	[Fact]
	public void ReturnWhileStillStartsTheRunOnceAndHidesTheMenu()
	{
		var carriage = Player();
		carriage.acceleration = 10;
		var menu = Make("Menu");
		menu.AddComponent<MenuScaler>();
		Make("Events").AddComponent<MiscEventsHandler>();
		int starts = 0;
		OVRMessenger.AddListener("start game", () => starts++);
		// One frame runs first so that Start sees no key held. Return then stays held for the
		// remaining 32 frames, yet the start event must count only once.
		Run(1);
		Input.keysHeld.Add(KeyCode.Return);
		Run(2);
		Assert.Equal(PlayerCarriage.MoveState.accelerating, carriage.moveState);
		Assert.True(carriage.audio.isPlaying);
		Run(30);
		Assert.Equal(1, starts);
		Assert.Equal(carriage.maxSpeed, carriage.speed.z, 3);
		Assert.Equal(0, menu.transform.localScale.x, 3);
		Assert.False(menu.activeInHierarchy);
	}

	[Fact]
	public void GazeWithinTwoUnitsBroadcastsOnceAfterASecondAndLookingAwayResets()
	{
		var head = Head();
		// With the gaze point at z 0.1, an item at z 3 is farther than the two units the test name
		// gives. The bar is expected to drop from 2 to 0 and the colour to stay blue.
		var item = Make("Item", 0, 0, 3);
		var blue = new Color(0, 0, 1);
		var look = item.AddComponent<Renderer>().material;
		look.color = blue;
		item.AddComponent<Collider>().radius = 0.2f;
		var hitItem = item.AddComponent<UIHitItem>();
		hitItem.broadcastedEvent = "picked";
		var bar = hitItem.progressbar = Make("Bar", 0, 1, 3, item).transform;
		// A width of 2 is the full bar; it is expected back at 2 when the event fires.
		bar.localScale = new Vector3(2, 1, 1);
		int picked = 0;
		OVRMessenger.AddListener("picked", () => picked++);
		Run(5);
		Assert.Equal(blue, look.color);
		Assert.Equal(0, bar.localScale.x);
		item.transform.position = new Vector3(0, 0, 1.5f);
		// 25 frames are 0.5 s: the bar stands at 1, half of the full 2, and no event has fired
		// yet.
		Run(25);
		Assert.Equal(0, picked);
		Assert.Equal(hitItem.activeColor, look.color);
		Assert.Equal(1, bar.localScale.x, 3);
		// 50 more frames make 1.5 s in all, yet there is exactly one event: the gaze does not fire
		// again while it is held.
		Run(50);
		Assert.Equal(1, picked);
		Assert.Equal(2, bar.localScale.x);
		// This puts the gaze point behind the head's centre, away from the item; one frame
		// restores the colour and empties the bar.
		head.gazeRaycastOrigin.localPosition = new Vector3(0, 0, -0.1f);
		Run(1);
		Assert.Equal(blue, look.color);
		Assert.Equal(0, bar.localScale.x);
	}

	[Fact]
	public void TheExitEventQuitsTheApplication()
	{
		Player();
		Make("Events").AddComponent<MiscEventsHandler>();
		Run(1);
		OVRMessenger.Broadcast("EXIT APPLICATION");
		Assert.True(Application.quitAsked);
	}

	[Fact]
	public void TheLevelLaysTwinObstaclesAndAWrapCreditsTheDistance()
	{
		var carriage = Player();
		var looper = Make("Level").AddComponent<LevelLooper>();
		// With a loop length of 50.5, a range of -20 to 20 and a fixed spacing of 10, the layout
		// is fully predictable.
		looper.zDistToLoopAt = 50.5f;
		looper.obstacleZRangeStart = -20;
		looper.obstacleZRangeEnd = 20;
		looper.minDistBetweenObstacles = looper.maxDistBetweenObstacles = 10;
		looper.obstaclePrefabs = new[] { Make("Pole", 1, 2, -1000).transform };
		looper.visualEnvironment = Make("Ground").transform;
		var sign = Sign(5);
		Run(1);
		// Obstacles are expected at -20, -10, 0 and 10 but not 20, each followed by a twin 50.5
		// ahead. Twins at or past 50.5 are moved back by 101: 0 + 50.5 gives -50.5, and 10 + 50.5
		// gives -40.5.
		Assert.Equal(new[] { -20, 30.5f, -10, 40.5f, 0, -50.5f, 10, -40.5f }, Engine.objects.Where(o => o.transform.parent == looper.transform).Select(o => o.transform.position.z));
		Assert.Equal(new[] { 50.5f, -50.5f }, Engine.objects.Where(o => o.name == "Ground(Clone)").Select(o => o.transform.position.z));
		// Placing the carriage exactly at the loop distance should wrap it back to z 0 and credit
		// 50.5 to totalDistance.
		carriage.transform.position = new Vector3(0, 0, 50.5f);
		Run(1);
		Assert.Equal(0, carriage.transform.position.z, 3);
		Assert.Equal(50.5f, carriage.totalDistance);
		// The sign was set to 5, and after the 50.5 credit it reads "55 m".
		Assert.Equal("55 m", sign.text);
	}

	[Fact]
	public void ACrashBrakesToGameOverWithTheWholeDistanceAndResetsTheGame()
	{
		var carriage = Player();
		// The high acceleration reaches the top speed of 5 quickly, and a brake multiplier of 0.5
		// sets how hard the carriage brakes after the crash.
		carriage.acceleration = 100;
		carriage.maxSpeed = 5;
		carriage.brakeMultiplier = 0.5f;
		var head = Head();
		// Both eye fields share one transform on the carriage, so moving that transform moves the
		// head, which sits midway between the eyes, to that point.
		head.leftEye = head.rightEye = Make("Eye", 0, 0, 0, carriage.gameObject).transform;
		var looper = Make("Level").AddComponent<LevelLooper>();
		looper.zDistToLoopAt = 10;
		looper.obstacleZRangeStart = 5;
		looper.obstacleZRangeEnd = 6;
		// A pole at x 1 with the default radius 0.5, copied into the range z 5 to 6 of a 10 m
		// loop.
		var pole = Make("Pole", 1, 0, -1000);
		pole.AddComponent<Obstacle>();
		pole.AddComponent<Collider>();
		looper.obstaclePrefabs = new[] { pole.transform };
		var menu = Make("Menu");
		menu.AddComponent<MenuScaler>();
		var lastGame = Make("LastGame");
		lastGame.AddComponent<Renderer>();
		var text = lastGame.AddComponent<TextMesh>();
		lastGame.AddComponent<LastGameDistanceInfo>();
		var sign = Sign(0);
		float reported = 0, ridden = 0;
		OVRMessenger.AddListener<float>("game over", distance => reported = distance);
		Run(1);
		var layout = Engine.objects.Where(o => o.transform.parent == looper.transform).ToList();
		OVRMessenger.Broadcast("start game");
		// Waiting for the first wrap puts a credited 10 inside the reported total before the
		// crash.
		Run(200, () => carriage.totalDistance > 0);
		// Moving the eye to x 1 puts the head (radius 0.2) on the poles' x, so the next pole it
		// meets is hit.
		head.leftEye.localPosition = new Vector3(1, 0, 0);
		Run(200, () => carriage.moveState == PlayerCarriage.MoveState.braking);
		Assert.True(head.audio.isPlaying);
		Assert.False(carriage.audio.isPlaying);
		// Until the stop, ridden is the distance so far: the wrap's credit and the way from the start.
		Run(200, () => carriage.moveState == PlayerCarriage.MoveState.still || (ridden = carriage.totalDistance + carriage.distanceFromOrgStartPos()) < 0);
		// 30 more frames, 0.6 s, give the menu time to finish scaling back up.
		Run(30);
		// A total above 10 shows that the wrap's credit was counted, not just the way ridden since
		// the last wrap.
		Assert.True(ridden > 10);
		Assert.Equal(ridden, reported, 3);
		Assert.Equal(string.Format("Last game: {0:0.0} m", reported), text.text);
		Assert.Equal("0 m", sign.text);
		Assert.True(menu.activeInHierarchy);
		Assert.Equal(1, menu.transform.localScale.x, 3);
		Assert.Equal(0, carriage.transform.position.z, 2);
		// Every obstacle from the first layout must be destroyed, and the reset must lay a fresh
		// pole and its twin.
		Assert.All(layout, obstacle => Assert.False(obstacle));
		Assert.Equal(2, Engine.objects.Count(o => o.transform.parent == looper.transform && o.tag == "Obstacle"));
	}

	[Fact]
	public void TheHeadSitsMidwayBetweenTheEyesAndTurnsHalfway()
	{
		var head = Head();
		head.leftEye = Make("LeftEye", -1, 2, 0).transform;
		head.rightEye = Make("RightEye", 1, 2, 4).transform;
		float half = (float)System.Math.Sqrt(0.5);
		// (0, half, 0, half) is a 90° turn about y; the left eye keeps the identity rotation.
		head.rightEye.rotation = new Quaternion(0, half, 0, half);
		Run(1);
		Assert.Equal(new Vector3(0, 2, 2), head.transform.position);
		// Halfway is 45°, so y = sin 22.5° ≈ 0.3827 and w = cos 22.5° ≈ 0.9239; the position is
		// the eyes' midpoint (0, 2, 2).
		Assert.Equal(0.3827f, head.transform.rotation.y, 3);
		Assert.Equal(0.9239f, head.transform.rotation.w, 3);
	}

	[Fact]
	public void PassingAnObstaclePlaysAnEnterClipAndTheExitClipOfItsIndex()
	{
		var ears = Make("Ears");
		ears.AddComponent<Collider>().isTrigger = true;
		ears.AddComponent<AudioTrigger>();
		// At z 5 the pole is out of reach, since the default radii only meet within 0.5 + 0.5 = 1.
		// Pass moves it to 0 to enter and back to 5 to exit.
		var pole = Make("Pole", 0, 0, 5);
		pole.AddComponent<Collider>();
		var source = pole.AddComponent<AudioSource>();
		var sounds = pole.AddComponent<AudioRandomizedClip>();
		sounds.clips = Clips("a", "b");
		sounds.clipsExit = Clips("A", "B");
		// Twenty passes give the random pick a fair chance at both indices; each exit name must be
		// the enter name in capitals, that is, the same index.
		for (int i = 0; i < 20; i++)
		{
			var heard = Pass(source);
			Assert.Equal(heard.enter.ToUpper(), heard.exit);
		}
		// With a single exit clip, the exit is always A, whichever enter clip was picked.
		sounds.clipsExit = Clips("A");
		for (int i = 0; i < 20; i++)
			Assert.Equal("A", Pass(source).exit);
		// With empty lists the source keeps its last clip, A, for both enter and exit.
		sounds.clips = sounds.clipsExit = Clips();
		Assert.Equal(("A", "A"), Pass(source));
	}

	static AudioClip[] Clips(params string[] names)
	{
		return names.Select(Clip).ToArray();
	}

	static (string enter, string exit) Pass(AudioSource source)
	{
		source.transform.position = Vector3.zero;
		Run(1);
		var enter = source.clip.name;
		source.transform.position = new Vector3(0, 0, 5);
		Run(1);
		return (enter, source.clip.name);
	}

	[Fact]
	public void TheFadeRunsOutOverItsTimeAndTriggerStartsItAgain()
	{
		var fader = Make("Fader");
		var screen = fader.AddComponent<Renderer>();
		fader.AddComponent<FadeOut>().fadeOutTime = 2;
		// 51 frames are about 1 s, half of the 2 s fade, so alpha should be about 0.5.
		Run(51);
		Assert.Equal(0.5f, screen.material.color.a, 2);
		// 60 more frames bring the total past 2 s, so the fade has ended and the renderer is off.
		Run(60);
		Assert.False(screen.enabled);
		fader.GetComponent<FadeOut>().trigger();
		Run(1);
		Assert.True(screen.enabled);
		Assert.Equal(1, screen.material.color.a);
	}

	[Fact]
	public void TheReadoutTruncatesTowardZero()
	{
		var player = Player();
		player.transform.position = new Vector3(0, 0, 4.9f);
		var readout = Make("Readout");
		var text = readout.AddComponent<TextMesh>();
		readout.AddComponent<testnumberchanger>();
		Run(1);
		Assert.Equal("4M", text.text);
		player.transform.position = new Vector3(0, 0, -4.9f);
		// -4.9 must read -4, not -5: the readout truncates instead of flooring.
		Run(1);
		Assert.Equal("-4M", text.text);
	}

	// Runs frames, at most this many, until the condition holds.
	static void Run(int frames, System.Func<bool> until = null)
	{
		// The condition is checked before each frame, so a condition that already holds runs no
		// frame at all.
		for (int i = 0; i < frames && (until == null || !until()); i++)
			Engine.Frame();
	}

	static PlayerCarriage Player()
	{
		var player = Make("Player");
		player.tag = "Player";
		// The AudioSource gives carriage.audio, which the Return test expects to be playing once
		// the run starts.
		player.AddComponent<AudioSource>();
		var carriage = player.AddComponent<PlayerCarriage>();
		carriage.brakeSound = Clip("brake");
		return carriage;
	}

	static PlayerHead Head()
	{
		var head = Make("Head");
		head.AddComponent<Collider>().radius = 0.2f;
		head.AddComponent<AudioSource>();
		var playerHead = head.AddComponent<PlayerHead>();
		// The gaze point sits 0.1 ahead of the head along z, as in the example.
		playerHead.gazeRaycastOrigin = Make("Gaze", 0, 0, 0.1f, head).transform;
		return playerHead;
	}

	static TextMesh Sign(int meters)
	{
		var sign = Make("Sign");
		sign.AddComponent<Renderer>();
		sign.AddComponent<signSystem>().meters = meters;
		return sign.AddComponent<TextMesh>();
	}
}
