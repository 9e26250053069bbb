/*
 * Lays out the two levels in code: Register hands MainMenu and Road to Engine as the builders of
 * levels 0 and 1, and Program.Load calls it before Engine.LoadLevel. Each builder makes
 * GameObjects through the Make, Prop and UI helpers, adds the game's scripts and fills their
 * public fields with the objects it just made. MainMenu also fills the shared toggles dictionary,
 * which Program.Click reads to flip a Toggle before it calls a handler of the same name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The engine's part that the scene files would hold: lays out scene 0 (the menu) and scene 1 (a
/// run) in code, with what the scripts look up or are wired to. Art is blank placeholders: objects
/// with a Renderer and no mesh.
/// </summary>
public static class Scenes {
	// The Toggle that each toggle handler flips first, as tapping the toggle does.
	public static Dictionary<string, Toggle> toggles = new Dictionary<string, Toggle>();

	/// <summary>
	/// Only stores the builders; no object is made until Engine loads a level.
	/// </summary>
	public static void Register() {
		Engine.RegisterLevel(0, MainMenu);
		Engine.RegisterLevel(1, Road);
	}

	static void MainMenu() {
		GameObject camera = Make("Main Camera", null, new Vector3(0, 1.5f, -5));
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		// The camera gets an Animation with one 1.5 s "ShowVehicle" state; asking the Animation
		// for any other name throws KeyNotFoundException, because its indexer reads a dictionary.
		Clips(camera, ("ShowVehicle", 1.5f));

		AdsManager ads = Make("AdsManager").AddComponent<AdsManager>();
		// The ad stubs treat any non-empty id as ready or available (Advertisement.IsReady,
		// Vungle.isAdvertAvailable, AndroidAdMobController.LoadInterstitialAd), so these strings
		// only need to be non-empty.
		ads.admobBannerID = "admob-banner-unit";
		ads.admobInterstitialID = "admob-interstitial-unit";
		ads.unityAdID = "unity-ads-game";
		ads.vungleAppID = "vungle-app";

		Transform canvas = UI("Canvas", null, 0, 0, 800, 480).transform;
		GPSScript gps = Make("GPSScript").AddComponent<GPSScript>();
		// GooglePlayManager.SubmitScoreById keeps the best score submitted under each of these
		// ids.
		gps.leaderboardID = "ANDROID_KILLS_LEADERBOARD_ID";
		gps.leaderboardID2 = "ANDROID_TIME_LEADERBOARD_ID";
		gps.userNameText = Label("UserName", canvas, "");

		GameObject menuObject = Make("Menu");
		menuObject.AddComponent<AudioSource>();
		Menu menu = menuObject.AddComponent<Menu>();
		// Only the main panel starts shown; Panel sets alpha, raycast blocking and the active
		// state together.
		menu.mainPanel = Panel("MainPanel", canvas, true);
		menu.optionsPanel = Panel("OptionsPanel", canvas, false);
		menu.vehiclesPanel = Panel("VehiclesPanel", canvas, false);
		menu.loadingPanel = Panel("LoadingPanel", canvas, false);
		// The key is the handler's method name, so Program.Click("SoundToggleButtonEvent") flips
		// this Toggle first; Toggle.isOn starts true. Its rect is 200 by 60 pixels.
		menu.soundButton = toggles["SoundToggleButtonEvent"] = UI("SoundToggle", menu.optionsPanel.transform, 300, 260, 500, 320).AddComponent<Toggle>();
		menu.musicButton = toggles["MusicToggleButtonEvent"] = UI("MusicToggle", menu.optionsPanel.transform, 300, 160, 500, 220).AddComponent<Toggle>();

		// Six vehicles named Vehicle1 to Vehicle6, matching the six playerPrefabs in Road; only
		// the first starts active.
		menu.tanks = new GameObject[6];
		for (int i = 0; i < menu.tanks.Length; i++) {
			menu.tanks[i] = Prop("Vehicle" + (i + 1), null);
			Make("Particles", menu.tanks[i].transform).AddComponent<ParticleSystem>();
			menu.tanks[i].SetActive(i == 0);
		}

		Transform vehicles = menu.vehiclesPanel.transform;
		// Notice disables each Text, and the end of Program prints only enabled Text, so a notice
		// shows up there only once it is enabled.
		menu.notification1 = Notice("Notification1", vehicles, "Kill 500 zombies to unlock");
		menu.notification2 = Notice("Notification2", vehicles, "Survive 10 seconds to unlock");
		menu.notification3 = Notice("Notification3", vehicles, "Kill 1000 zombies to unlock");
		menu.notification4 = Notice("Notification4", vehicles, "Survive 20 seconds to unlock");
		menu.notification5 = Notice("Notification5", vehicles, "Kill 1500 zombies to unlock");
		// These two sprites differ only by name.
		menu.startButtonUnlockedSprite = new Sprite { name = "StartUnlocked" };
		menu.startButtonLockedSprite = new Sprite { name = "StartLocked" };
		menu.startButtonImage = UI("StartButton", vehicles, 300, 20, 500, 80).AddComponent<Image>();
		menu.startButtonImage.sprite = menu.startButtonUnlockedSprite;
		menu.clickSound = Make("ClickSound").AddComponent<AudioSource>();
		menu.clickLockedSound = Make("ClickLockedSound").AddComponent<AudioSource>();

		Make("ScreenMaker").AddComponent<ScreenMaker>();
		Make("EventSystem").AddComponent<EventSystem>();
	}

	static void Road() {
		// The camera sits 5 up and 10 behind, tilted 35 degrees down; Camera.ScreenPointToRay in
		// the stub uses this position and rotation.
		GameObject camera = Make("Main Camera", null, new Vector3(0, 5, -10));
		camera.tag = "MainCamera";
		camera.transform.rotation = Quaternion.Euler(35, 0, 0);
		camera.AddComponent<Camera>();
		camera.AddComponent<SmoothFollow>();
		Clips(camera, ("CameraShake", 0.3f));

		// Prefabs lie under an inactive object: they get no messages and are not found.
		Transform prefabs = Make("Prefabs").transform;
		// Done before any prefab is parented here, so every prop made under it already starts
		// below an inactive object.
		prefabs.gameObject.SetActive(false);

		GameObject game = Make("GamePlay");
		game.AddComponent<GameSettings>();
		GamePlay gamePlay = game.AddComponent<GamePlay>();
		// Lane i sits at x = -3 + 2i; for four lanes that gives -3, -1, 1 and 3.
		for (int i = 0; i < gamePlay.lanes.Length; i++) {
			gamePlay.lanes[i] = Make("Lane" + (i + 1), null, new Vector3(-3 + 2 * i, 0, 0)).transform;
		}

		GameObject ground = Make("GroundBlock");
		ground.AddComponent<GroundBlock>();
		// The asphalt's 90 degree turn about x and its (8, 0.05, 1) scale are local to the ground
		// block.
		GameObject asphalt = Prop("AsphaltBlock", ground.transform);
		asphalt.transform.localRotation = Quaternion.Euler(90, 0, 0);
		asphalt.transform.localScale = new Vector3(8, 0.05f, 1);
		// All four slots share this one array. They sit at x = ±6 and z = ±5, and only the two
		// slots at z = 5 may stay empty.
		GameObject[] scenery = { Prop("Tree", prefabs), Prop("House", prefabs), Prop("Rock", prefabs) };
		foreach (Vector3 slot in new[] { new Vector3(-6, 0, -5), new Vector3(6, 0, -5), new Vector3(-6, 0, 5), new Vector3(6, 0, 5) }) {
			EnvironmentPosition position = Make("EnvironmentPosition", ground.transform, slot).AddComponent<EnvironmentPosition>();
			position.objectPrefabs = scenery;
			position.canBeEmpty = slot.z > 0;
		}
		gamePlay.groundBlockObject = ground;

		// The bullet needs its Rigidbody: Physics.Step reports an overlap only when at least one
		// side has one.
		GameObject bullet = Prop("Bullet", prefabs);
		bullet.AddComponent<Bullet>();
		bullet.AddComponent<Rigidbody>();
		bullet.AddComponent<Collider>().size = new Vector3(0.3f, 0.3f, 0.3f);
		GameObject explosion = Make("Explosion", prefabs, default, typeof(ParticleSystem));
		// Vehicle i gets forward speed 10 + i and health 100 + 20i, so Vehicle1 has 10 and 100 and
		// Vehicle6 has 15 and 200.
		gamePlay.playerPrefabs = new GameObject[6];
		for (int i = 0; i < gamePlay.playerPrefabs.Length; i++) {
			GameObject vehicle = Prop("Vehicle" + (i + 1), prefabs);
			vehicle.tag = "Player";
			PlayerController player = vehicle.AddComponent<PlayerController>();
			player.speed = new Vector3(0, 0, 10 + i);
			player.xSpeed = 4;
			player.health = 100 + 20 * i;
			vehicle.AddComponent<Rigidbody>();
			vehicle.AddComponent<Collider>().size = new Vector3(1.2f, 1, 2);
			vehicle.AddComponent<AudioSource>();
			// The bullet start point and the shoot effect both sit 1.5 ahead of the cannon, in the
			// cannon's local space.
			player.cannon = Prop("Cannon", vehicle.transform, new Vector3(0, 0.8f, 0)).transform;
			player.bulletStartPoint = Make("BulletStartPoint", player.cannon, new Vector3(0, 0, 1.5f)).transform;
			player.shootFX = Make("ShootFX", player.cannon, new Vector3(0, 0, 1.5f), typeof(ParticleSystem)).GetComponent<ParticleSystem>();
			// All six vehicles share one bullet prefab and one explosion prefab.
			player.bulletPrefab = bullet;
			player.explosionPrefab = explosion;
			gamePlay.playerPrefabs[i] = vehicle;
		}

		// In the order AddObstacle gives them.
		GameObject blood = Make("Blood", prefabs, default, typeof(ParticleSystem));
		// Only the tank (damage 30) and the police car (damage 20) get an ExplosiveObstacle; the
		// last entry is a moving zombie, tagged Zombie rather than Obstacle.
		gamePlay.obstaclePrefabs = new[] {
			MakeObstacle("Tank", prefabs, "Obstacle", explosion, 30), MakeObstacle("Heart", prefabs, "Heart", null, 0),
			MakeObstacle("PoliceCar", prefabs, "Obstacle", explosion, 20), MakeObstacle("ExplodedStone", prefabs, "Obstacle", null, 0),
			MakeObstacle("Cactus", prefabs, "Obstacle", null, 0), MakeObstacle("Obstacle", prefabs, "Obstacle", null, 0),
			MakeZombie("MovingZombie", prefabs, blood, 2)
		};
		// These two zombies differ only in speed, 1 and 1.5.
		gamePlay.zombiePrefabs = new[] { MakeZombie("Zombie1", prefabs, blood, 1), MakeZombie("Zombie2", prefabs, blood, 1.5f) };

		Transform canvas = UI("Canvas", null, 0, 0, 800, 480).transform;
		gamePlay.ingamePanel = Panel("IngamePanel", canvas, true);
		gamePlay.gameoverPanel = Panel("GameOverPanel", canvas, false);
		gamePlay.pausePanel = Panel("PausePanel", canvas, false);
		Transform ingame = gamePlay.ingamePanel.transform;
		gamePlay.scoreLabel = Label("Score", ingame, "0");
		// The cast holds because UI always gives a RectTransform; the bar's rect is 90 by 30
		// pixels.
		gamePlay.lifeBar = (RectTransform)UI("LifeBar", ingame, 10, 440, 100, 470).transform;
		gamePlay.energyBar = Clips(UI("EnergyBar", ingame, 10, 400, 235, 420), ("EnergyBar", 1));
		// These get an Image so that EventSystem.IsPointerOverGameObject counts touches on them.
		// BaseController finds LeftButton and RightButton by name, and a touch at x between 150
		// and 160 falls on neither.
		UI("LeftButton", ingame, 0, 0, 150, 150, typeof(Image));
		UI("RightButton", ingame, 160, 0, 310, 150, typeof(Image));
		UI("FireButton", ingame, 650, 0, 800, 150, typeof(Image));
		UI("PauseButton", ingame, 740, 420, 800, 480, typeof(Image));
		gamePlay.scoreResult = Label("ScoreResult", gamePlay.gameoverPanel.transform, "");
		gamePlay.timeResult = Label("TimeResult", gamePlay.gameoverPanel.transform, "");

		SoundManager sounds = Make("SoundManager").AddComponent<SoundManager>();
		sounds.shootSound = Make("ShootSound", sounds.transform).AddComponent<AudioSource>();
		sounds.zombieSmashSounds = new[] { Make("ZombieSmash1", sounds.transform).AddComponent<AudioSource>(), Make("ZombieSmash2", sounds.transform).AddComponent<AudioSource>() };
		sounds.explosionSound = Make("ExplosionSound", sounds.transform).AddComponent<AudioSource>();
		sounds.fireSound = Make("FireSound", sounds.transform).AddComponent<AudioSource>();
		sounds.clickSound = Make("ClickSound", sounds.transform).AddComponent<AudioSource>();
		// Make can add several component types at once; here the music object gets an AudioSource
		// and a MusicManager.
		Make("Music", null, default, typeof(AudioSource), typeof(MusicManager));
		Label("FPS", canvas, "").gameObject.AddComponent<HUDFPS>();
		Make("ScreenMaker").AddComponent<ScreenMaker>();
		Make("EventSystem").AddComponent<EventSystem>();
	}

	/// <summary>
	/// Obstacles get a collider but no Rigidbody, so they only meet objects that have one, such as
	/// vehicles, bullets and zombies. With a null explosion, no ExplosiveObstacle is added and
	/// damage is ignored.
	/// </summary>
	static GameObject MakeObstacle(string name, Transform parent, string tag, GameObject explosion, int damage) {
		GameObject obstacle = Prop(name, parent);
		obstacle.tag = tag;
		obstacle.AddComponent<Collider>().size = new Vector3(1.5f, 2, 1.5f);
		if (explosion != null) {
			ExplosiveObstacle explosive = obstacle.AddComponent<ExplosiveObstacle>();
			explosive.explosionPrefab = explosion;
			explosive.damage = damage;
			obstacle.AddComponent<AudioSource>();
		}
		return obstacle;
	}

	/// <summary>
	/// The zombie's Animator sits on the Body child, not on the zombie itself.
	/// </summary>
	static GameObject MakeZombie(string name, Transform parent, GameObject blood, float speed) {
		GameObject zombie = Make(name, parent, default, typeof(Rigidbody));
		zombie.tag = "Zombie";
		zombie.AddComponent<Collider>().size = new Vector3(0.6f, 1, 0.6f);
		Zombie script = zombie.AddComponent<Zombie>();
		script.bloodFXPrefab = blood;
		script.speed = speed;
		Prop("Body", zombie.transform).AddComponent<Animator>();
		return zombie;
	}

	/// <summary>
	/// The default localPosition puts the object at its parent's origin, or at the world origin
	/// when parent is null.
	/// </summary>
	static GameObject Make(string name, Transform parent = null, Vector3 localPosition = default, params System.Type[] components) {
		var go = new GameObject(name, components);
		go.transform.parent = parent;
		go.transform.localPosition = localPosition;
		return go;
	}

	/// <summary>
	/// Placeholder art is just a Renderer with no mesh.
	/// </summary>
	static GameObject Prop(string name, Transform parent, Vector3 localPosition = default) {
		return Make(name, parent, localPosition, typeof(Renderer));
	}

	// A UI object: its screen rect runs from (x0, y0) to (x1, y1) in pixels.
	static GameObject UI(string name, Transform parent, float x0, float y0, float x1, float y1, params System.Type[] components) {
		// RectTransform is put first among the component types; the cast below depends on it.
		GameObject go = Make(name, parent, default, components.Prepend(typeof(RectTransform)).ToArray());
		var rect = (RectTransform)go.transform;
		// For example, StartButton runs from (300, 20) to (500, 80), a rect of 200 by 60 pixels.
		rect.offsetMin = new Vector2(x0, y0);
		rect.offsetMax = new Vector2(x1, y1);
		return go;
	}

	static Text Label(string name, Transform parent, string text) {
		// Labels get an empty rect at (0, 0); only their text is read.
		Text label = UI(name, parent, 0, 0, 0, 0).AddComponent<Text>();
		label.text = text;
		return label;
	}

	static Text Notice(string name, Transform parent, string text) {
		Text notice = Label(name, parent, text);
		notice.enabled = false;
		return notice;
	}

	static CanvasGroup Panel(string name, Transform parent, bool shown) {
		GameObject panel = UI(name, parent, 0, 0, 800, 480);
		CanvasGroup group = panel.AddComponent<CanvasGroup>();
		// A hidden panel has alpha 0, blocks no raycasts and starts inactive. Each panel gets 1 s
		// show_panel and hide_panel states.
		group.alpha = shown ? 1 : 0;
		group.blocksRaycasts = shown;
		Clips(panel, ("show_panel", 1), ("hide_panel", 1));
		panel.SetActive(shown);
		return group;
	}

	static Animation Clips(GameObject go, params (string name, float length)[] clips) {
		Animation animation = go.AddComponent<Animation>();
		// Each clip becomes a named state of that length; adding a name again replaces its state.
		foreach (var clip in clips) animation.AddClip(new AnimationClip { length = clip.length }, clip.name);
		return animation;
	}
}
