/*
 * Tests riding, traffic, coins, the loop point, crashes and cameras on top of Play.Ride, which
 * starts with no traffic unless asked. Checks read live objects (player speed and position, car
 * lanes and states, camera rects) alongside Show's text and sound lines. Loops step one frame at a
 * time with "wait 0.034", which rounds to a single 1/30 s frame.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class RideTests
{
	/// <summary>
	/// Looks only at the Game scene's root objects, so cars and coins count only when they are
	/// created at the top level.
	/// </summary>
	static List<T> InGame<T>() => SceneManager.GetSceneByName("Game").GetRootGameObjects().Select(g => g.GetComponent<T>()).Where(c => c != null).ToList();

	[Fact]
	public void TheThrottleSpeedsTheBikeUpToItsMaximumAndLettingGoSlowsItDown() => Fresh.Run(() =>
	{
		var player = Play.Ride();
		Play.Do("wait 0.1");
		var show = Host.Show();
		foreach (var shown in new[] { "status Play", "FSprite ingame/speedometer", "FLabel \"050\"", "FLabel \"$ 0\"" })
			Assert.Contains(shown, show);
		// Holding W for 2 s reaches the speedometer's maximum of 150 with an engine pitch of 3;
		// releasing it returns to 50 with a pitch of 0.8.
		Play.Do("press W", "wait 2");
		Assert.Contains("FLabel \"150\"", Host.Show());
		// Reads the private static field motorSoundSource through reflection.
		var motor = (AudioSource)typeof(AudioManager).GetField("motorSoundSource", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
		Assert.Equal(3, motor.pitch);
		Play.Do("release W", "wait 2");
		Assert.Contains("FLabel \"050\"", Host.Show());
		Assert.Equal(0.8f, motor.pitch);
		// A touch at (300, 600) held down works as the throttle, the same as W.
		Play.Do("touch 300 600", "wait 2");
		Assert.Equal(150, player.Speed);
		Play.Do("untouch", "wait 2");
		Assert.Equal(50, player.Speed);
		// The score follows the player's z, trailing it by at most 2.
		Assert.InRange(GamePrefs.Score, player.transform.position.z - 2, player.transform.position.z);
		// The score label at (-210, 380) shows a three-digit value from 700 to 999.
		Assert.Matches("FLabel \"[7-9]\\d\\d\" -210 380", Host.Show());
		Assert.True(motor.loop && motor.isPlaying);
		// Throttle changes never restart the engine: it starts once and keeps looping.
		Assert.Single(Play.Output().Split('\n'), l => l == "sound: play harley-engine");
	});

	[Fact]
	public void TiltingSteersWithinTheRoadsEdges() => Fresh.Run(() =>
	{
		var player = Play.Ride();
		// Tilt 0.3 steers right; the player is held at x = 9 with no rotation. Tilting -0.3 for 20
		// s ends at the other edge, x = -11.
		Play.Do("press W", "tilt 0.3", "wait 1");
		Assert.InRange(player.transform.position.x, -0.5f, 8.9f);
		Play.Do("wait 9");
		Assert.Equal(9, player.transform.position.x);
		Assert.Equal(Quaternion.identity, player.transform.rotation);
		Play.Do("tilt -0.3", "wait 20");
		Assert.Equal(-11, player.transform.position.x);
	});

	[Fact]
	public void Every30SecondsSpeedingUpPopsUpAndRaisesTheSpeedLimitsAtMostFiveTimes() => Fresh.Run(() =>
	{
		var player = Play.Ride();
		// The stage's first child is the in-game page, which holds the "SPEEDING UP" label.
		var page = (FContainer)Futile.stage.GetChildAt(0);
		var label = Enumerable.Range(0, page.GetChildCount()).Select(page.GetChildAt).OfType<FLabel>().Single(l => l.text == "SPEEDING UP");
		// At 31 s the label has popped up while the speed is still 50. Two seconds later it is
		// hidden and the speed is 70.
		Play.Do("wait 31");
		Assert.True(label.scale > 0);
		Assert.Equal(50, player.Speed);
		Play.Do("wait 2");
		Assert.Equal(0, label.scale);
		Assert.Equal(70, player.Speed);
		// Steps of 20 from 50 reach 150 after five raises, and 160 more seconds leave it there;
		// the cars' minimum speed is then 180.
		Play.Do("wait 160");
		Assert.Equal(150, player.Speed);
		Assert.Equal(180, Enemy.minSpeed);
	});

	[Fact]
	public void CarsAppearAheadOnTheLanesWithoutOverlapAndAreRemovedWhenFarAway() => Fresh.Run(() =>
	{
		var player = Play.Ride(traffic: true);
		var seen = new List<Enemy>();
		// For each of 450 frames, the car bounds before the frame are compared with the cars after
		// it.
		for (int frame = 0; frame < 450; frame++)
		{
			var before = InGame<Enemy>().ToDictionary(e => e, e => e.GetComponent<BoxCollider>().bounds);
			Play.Do("wait 0.034");
			var cars = InGame<Enemy>();
			Assert.InRange(cars.Count, 0, 10);
			foreach (var car in cars)
			{
				float ahead = car.transform.position.z - player.transform.position.z;
				Assert.InRange(ahead, -55, 605);
				// Only cars new in this frame are checked for a lane x, a distance of 150 to 300
				// ahead, and no overlap with the earlier cars.
				if (before.ContainsKey(car)) continue;
				seen.Add(car);
				Assert.Contains(car.transform.position.x, Spawner.rails);
				Assert.InRange(ahead, 150, 300);
				Assert.DoesNotContain(before.Values, b => b.Intersects(car.GetComponent<BoxCollider>().bounds));
			}
		}
		// A destroyed Unity object compares equal to null, so at least one car seen was removed.
		Assert.Contains(seen, car => car == null);
	});

	[Fact]
	public void ABlockedCarChangesLaneOnlyWhenTheNextLaneIsFree() => Fresh.Run(() =>
	{
		var player = Play.Ride();
		Play.Do("wait 9");
		float z = player.transform.position.z + 200;
		// A stopped car 40 ahead in lane 0, a moving car behind it, and a stopped car in lane 1
		// that is 29 behind the moving car.
		var slow = Place(0, z + 40, 0);
		var blocked = Place(0, z, 1);
		var beside = Place(1, z - 29, 0);
		Play.Do("wait 2");
		Assert.Equal(0, blocked.Pos);
		// While lane 1 is taken, the blocked car stays in lane 0 and matches the stopped car's
		// forward speed.
		Assert.Equal(slow.translateDirection.z, blocked.translateDirection.z);

		Object.Destroy(beside.gameObject);
		// With the lane 1 car gone, the blocked car moves over to lane 1 within 5 s.
		Play.Do("wait 5");
		Assert.Equal(1, blocked.Pos);
		Assert.Equal(Spawner.rails[1], blocked.transform.position.x);
	});

	[Fact]
	public void ACarSlowingBackOnceTheCarOnItsRightIsGoneTurnsRightHoldingTheTurningLock() => Fresh.Run(() =>
	{
		var player = Play.Ride();
		Play.Do("wait 9");
		var car = Place(0, player.transform.position.z + 200, 0.5f);
		Place(1, player.transform.position.z + 190, 0);
		// Steps up to 300 frames, stopping as soon as the half-speed car leaves lane 0.
		for (int frame = 0; frame < 300 && car.Pos == 0; frame++) Play.Do("wait 0.034");
		Assert.Equal(Enemy.EnemyStateEnum.turning_right, car.state);
		Assert.True(Enemy.enemyTurning);
		Assert.InRange(car.last_turn_at, Time.time - 0.1f, Time.time);
	});

	/// <summary>
	/// Copies the car prefab to lane x and z, sets its bounds from the prefab box moved to that
	/// position, and sets its lane and speed factor.
	/// </summary>
	static Enemy Place(int lane, float z, float speedFactor)
	{
		var prefab = Object.FindObjectOfType<Spawner>().enemiesPrefab[0];
		var car = Object.Instantiate(prefab, new Vector3(Spawner.rails[lane], 0, z), Quaternion.identity);
		var box = prefab.GetComponent<BoxCollider>();
		car.bounds = new Bounds(box.center + car.transform.position, box.size);
		car.Pos = lane;
		car.speedFactor = speedFactor;
		return car;
	}

	[Fact]
	public void RidingThroughACoinAddsTenMoneyPlaysItsSoundOnceAndRemovesIt() => Fresh.Run(() =>
	{
		var player = Play.Ride();
		Play.Do("wait 0.1");
		var coin = InGame<Coin>()[0];
		// Puts the coin 10 ahead and 1.3 up, in the player's path.
		coin.transform.position = player.transform.position + new Vector3(0, 1.3f, 10);
		Play.Output();
		Play.Do("wait 1");
		Assert.Equal(10, GamePrefs.Money);
		Assert.Contains("FLabel \"$ 10\"", Host.Show());
		Assert.Single(Play.Output().Split('\n'), l => l == "sound: once coin");
		Assert.True(coin == null);
	});

	[Fact]
	public void TheLoopPointMovesThePlayerAndTheCarsStraightBackAndClearsTheCoins() => Fresh.Run(() =>
	{
		var player = Play.Ride();
		var car = Object.Instantiate(Object.FindObjectOfType<Spawner>().enemiesPrefab[0], new Vector3(Spawner.rails[0], 0, 100), Quaternion.identity);
		Play.Do("tilt 0.08", "press W");
		Vector3 from = player.transform.position;
		float carFrom = 0;
		var coins = new List<Coin>();
		// Stops when z drops, which is the jump at the loop point. from and carFrom then hold the
		// values from the frame before the jump.
		for (int frame = 0; frame < 600 && player.transform.position.z >= from.z; frame++)
		{
			from = player.transform.position;
			carFrom = car.transform.position.z;
			coins = InGame<Coin>();
			Play.Do("wait 0.034");
		}
		Assert.InRange(player.transform.position.z - from.z, -1000, -990);
		Assert.InRange(car.transform.position.z - carFrom, -1000, -990);
		// Tilt carries on across the jump, yet x moves by less than half a unit.
		Assert.InRange(player.transform.position.x - from.x, -0.5f, 0.5f);
		Assert.NotEmpty(coins);
		Assert.All(coins, coin => Assert.True(coin == null));
	});

	[Fact]
	public void HittingACarThrowsTheRagdollStopsTheMotorAndShowsGameOverLater() => Fresh.Run(() =>
	{
		var player = Play.Ride();
		Play.Do("wait 0.5");
		Play.Output();
		Play.Crash(player);
		var ragdoll = GameObject.Find("Ragdoll(Clone)").transform;
		// The ragdoll copy is thrown forward: the bike at 40 on z, the pelvis at 50.
		Assert.Equal(40, ragdoll.Find("moto").GetComponent<Rigidbody>().velocity.z);
		Assert.Equal(50, ragdoll.Find("pelvis").GetComponent<Rigidbody>().velocity.z);
		Assert.Equal("sound: stop harley-engine\nsound: once crash\n", Play.Output());
		Assert.False(player.GetComponent<Collider>().enabled);
		// Thirty-eight seconds later the status is still Play and the ragdoll is gone; two more
		// seconds bring End, with no engine restart.
		Play.Do("wait 38");
		Assert.Equal(StatusEnum.Play, Game.status);
		Assert.True(ragdoll == null);
		Play.Do("wait 2");
		Assert.Equal(StatusEnum.End, Game.status);
		Assert.DoesNotContain("sound: play", Play.Output());
	});

	[Fact]
	public void CamerasAreLetterboxedStayOffForTwoSecondsThenFollowAndTiltWithSpeed() => Fresh.Run(() =>
	{
		// A 1080 by 1920 screen letterboxes every camera to a height of 0.9375 at y 0.03125: 1800
		// of 1920 pixels, with 60-pixel bars above and below.
		Screen.SetResolution(1080, 1920, true);
		Play.Start();
		Play.Do("wait 0.1");
		var rig = Object.FindObjectOfType<CameraController>();
		foreach (var camera in new[] { rig.Camera1, rig.Camera2, Futile.instance.camera })
		{
			Assert.Equal(0.9375f, camera.rect.height, 1e-4f);
			Assert.Equal(0.03125f, camera.rect.y, 1e-4f);
			Assert.Equal(1, camera.rect.width);
		}
		// The rig cameras stay off until about 2 s after the start, then only Camera1 turns on.
		Play.Do("wait 1.7");
		Assert.False(rig.Camera1.enabled || rig.Camera2.enabled);
		Play.Do("wait 0.3");
		Assert.True(rig.Camera1.enabled && !rig.Camera2.enabled);

		Play.Do("click StartPage", "press Space", "tilt 0.3", "press W", "wait 3");
		var player = Play.Find<Player>("Player").transform.position;
		// The rig follows the player's z exactly and 0.6 of its x.
		Assert.Equal(player.x * 0.6f, rig.transform.position.x, 3);
		Assert.Equal(player.z, rig.transform.position.z, 3);
		Assert.InRange(rig.Camera1.transform.eulerAngles.x, 12, 20);
	});
}
