/*
 * Builds in code the two scenes that PlayerLoop loads by name. Register ties each name to its
 * builder method. BuildCrossPromotion makes the splash canvas with its background, hit area and
 * close button. BuildGame makes the Futile stage, the page manager with Game, a two-camera rig,
 * the player with one Moto prefab per MotoEnum name, the spawner with its car and coin prefabs,
 * the loop trigger and the start page. Objects passed to PlayerLoop.MakePrefab serve as templates
 * that game code and tests later copy with Instantiate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UI;

/// <summary>
/// The two scenes that the code names, built in code from the game's own classes, as Unity's
/// scene files would hold them.
/// </summary>
static class Scenes
{
	public static void Register()
	{
		PlayerLoop.RegisterScene("CrossPromotion", BuildCrossPromotion);
		PlayerLoop.RegisterScene("Game", BuildGame);
	}

	/// <summary>
	/// The new object becomes a child of parent and is placed relative to it; with no position
	/// given it sits at the parent's origin.
	/// </summary>
	static GameObject Child(GameObject parent, string name, Vector3 localPosition = new Vector3())
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = localPosition;
		return go;
	}

	static void BuildCrossPromotion()
	{
		var root = new GameObject("CrossPromotion");
		root.AddComponent<Canvas>();
		var promotion = root.AddComponent<CrossPromotion>();
		// PROMO_URL replaces the component's url only when the variable is set; otherwise the
		// component keeps the url it already has.
		promotion.url = Environment.GetEnvironmentVariable("PROMO_URL") ?? promotion.url;
		promotion.background = Child(root, "Background").AddComponent<Image>();
		// The names "HitArea" and "Close" are the targets of the tests' "click HitArea" and "click
		// Close" commands.
		var hitArea = Child(root, "HitArea");
		promotion.hitArea = hitArea.AddComponent<Image>();
		hitArea.AddComponent<CrossPromotionOpenURLButton>();
		var close = Child(root, "Close");
		close.AddComponent<Image>();
		close.AddComponent<CrossPromotionCloseButton>();
	}

	static AudioClip Clip(string name)
	{
		// A clip carries only a name. The sound lines in the output, such as "sound: once coin",
		// show these names.
		return new AudioClip { name = name };
	}

	/// <summary>
	/// Puts a box collider on a new object in the given layer, marks the object as a prefab, then
	/// adds and returns the component of type T. Cars use layer 9 with solid boxes; the coin uses
	/// layer 0 with a trigger box.
	/// </summary>
	static T Prefab<T>(string name, int layer, Vector3 boxCenter, Vector3 boxSize, bool trigger = false) where T : Component
	{
		var go = new GameObject(name) { layer = layer };
		var box = go.AddComponent<BoxCollider>();
		box.center = boxCenter;
		box.size = boxSize;
		box.isTrigger = trigger;
		PlayerLoop.MakePrefab(go);
		return go.AddComponent<T>();
	}

	static void BuildGame()
	{
		new GameObject("Futile").AddComponent<Futile>();

		var pageManager = new GameObject("PageManager");
		pageManager.AddComponent<PageManager>();
		pageManager.AddComponent<Game>();

		var cameras = new GameObject("Cameras").AddComponent<CameraController>();
		cameras.Camera1 = Child(cameras.gameObject, "Camera1", new Vector3(0, 6, -12)).AddComponent<Camera>();
		cameras.Camera2 = Child(cameras.gameObject, "Camera2", new Vector3(0, 3, -5)).AddComponent<Camera>();
		// Both rig cameras start switched off. The letterbox test sees Camera1 turn on only after
		// about two seconds.
		cameras.Camera1.enabled = cameras.Camera2.enabled = false;
		cameras.Camera1.transform.eulerAngles = new Vector3(10, 0, 0);
		cameras.Camera2.transform.eulerAngles = new Vector3(5, 0, 0);
		// Rotation limits for each camera; at speed, the letterbox test expects Camera1's tilt
		// between 12 and 20 degrees.
		cameras.minRotation1 = 10;
		cameras.maxRotation1 = 20;
		cameras.minRotation2 = 5;
		cameras.maxRotation2 = 12;

		var ragdoll = new GameObject("Ragdoll");
		Child(ragdoll, "moto").AddComponent<Rigidbody>();
		Child(ragdoll, "pelvis", new Vector3(0, 1, 0)).AddComponent<Rigidbody>();
		// One shared ragdoll prefab with two rigid bodies, moto and pelvis; a crash copies it as
		// "Ragdoll(Clone)".
		PlayerLoop.MakePrefab(ragdoll);

		// The player is in layer 8 and starts at x = -1. Its collider is centred one unit up and
		// measures 1.5 by 2 by 3.
		var player = new GameObject("Player") { layer = 8 };
		player.transform.position = new Vector3(-1, 0, 0);
		var playerBox = player.AddComponent<BoxCollider>();
		playerBox.center = new Vector3(0, 1, 0);
		playerBox.size = new Vector3(1.5f, 2, 3);
		var motos = new List<Moto>();
		// One Moto prefab per MotoEnum name. The engine clip is the lower-cased name plus
		// "-engine", so a member named Harley gives "harley-engine"; every bike shares the "crash"
		// clip.
		foreach (var name in Enum.GetNames(typeof(MotoEnum)))
		{
			var moto = new GameObject(name).AddComponent<Moto>();
			moto.model = Child(moto.gameObject, "model");
			moto.ragdoll = ragdoll;
			moto.engineClip = Clip(name.ToLower() + "-engine");
			moto.crashClip = Clip("crash");
			PlayerLoop.MakePrefab(moto.gameObject);
			motos.Add(moto);
		}
		var playerScript = player.AddComponent<Player>();
		playerScript.motos = motos.ToArray();
		// The player's start position is recorded after it has been placed at x = -1.
		playerScript.startPosition = player.transform.position;

		var spawner = new GameObject("Spawner").AddComponent<Spawner>();
		// The car prefab comes first; the tests' Crash and Place helpers use enemiesPrefab[0].
		spawner.enemiesPrefab = new List<Enemy> {
			Prefab<Enemy>("Car", 9, new Vector3(0, 1.5f, 0), new Vector3(3, 3, 6)),
			Prefab<Enemy>("Van", 9, new Vector3(0, 2, 0), new Vector3(3, 4, 8)),
			Prefab<Enemy>("Truck", 9, new Vector3(0, 2, 0), new Vector3(3, 4, 14)),
		};
		spawner.coinPrefab = Prefab<Coin>("Coin", 0, new Vector3(), new Vector3(1.5f, 1.5f, 1.5f), true);
		Child(spawner.coinPrefab.gameObject, "model").AddComponent<MeshRenderer>();
		spawner.coinPrefab.clip = Clip("coin");

		var loopPoint = new GameObject("LoopPoint");
		// A trigger 40 wide, 20 high and 2 deep at z = 1000. Crossing it, the tests see the player
		// and the cars moved back by about 1000.
		loopPoint.transform.position = new Vector3(-1, 0, 1000);
		loopPoint.AddComponent<LoopPoint>();
		var loopBox = loopPoint.AddComponent<BoxCollider>();
		loopBox.size = new Vector3(40, 20, 2);
		loopBox.isTrigger = true;

		// "StartPage" is the name that "click StartPage" targets and that Show lists as a root
		// object.
		var startPage = new GameObject("StartPage");
		startPage.AddComponent<Canvas>();
		startPage.AddComponent<Image>();
		startPage.AddComponent<StartPageCtl>();
	}
}
