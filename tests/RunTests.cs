using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class RunTests : GameTest {
	GamePlay game => Find<GamePlay>();
	PlayerController player => game.player.GetComponent<PlayerController>();

	// Puts one of AddObstacle's prefabs (or a zombie, -1) just ahead of the player.
	GameObject Ahead(int type, float distance = 3) {
		// A negative distance puts the object behind the player.
		GameObject prefab = type < 0 ? game.zombiePrefabs[0] : game.obstaclePrefabs[type];
		return Object.Instantiate(prefab, game.player.position + new Vector3(0, 0, distance), Quaternion.identity);
	}

	[Fact]
	public void A_run_starts_with_the_chosen_vehicle_the_road_and_traffic() {
		Open(1, ("tank", 2));
		Assert.Equal("Vehicle3", game.player.name);
		Assert.Equal(new Vector3(0, 0.1f, 0), game.player.position);
		Assert.Equal(game.player, Camera.main.GetComponent<SmoothFollow>().target);
		GroundBlock[] blocks = Object.FindObjectsOfType<GroundBlock>();
		// Blocks are 20 apart, the second one starting at z 20.
		Assert.Equal(20, blocks[1].transform.position.z);
		Assert.Equal(2, blocks[0].transform.Find("AsphaltBlock").parent.GetComponentsInChildren<Renderer>().Count(r => r.name == "AsphaltBlock") - 1);
		Assert.All(blocks.SelectMany(b => b.GetComponentsInChildren<EnvironmentPosition>().Where(p => p.transform.position.z < b.transform.position.z)),
			p => Assert.Single(p.GetComponentsInChildren<Renderer>()));
		Frames(60 * 6);
		Assert.NotEmpty(new[] { "Obstacle", "Heart", "Zombie" }.SelectMany(GameObject.FindGameObjectsWithTag));
	}

	[Fact]
	public void Blocks_leapfrog_and_missed_traffic_behind_is_removed() {
		Load(1);
		GroundBlock first = Find<GroundBlock>();
		GameObject zombie = Ahead(-1, -12);
		ExplosiveObstacle tank = Ahead(0, -12).GetComponent<ExplosiveObstacle>();
		// After 125 frames the first block has jumped ahead of the other to z 40, and the zombie
		// 12 behind is gone; the tank takes another 60 frames.
		Frames(125);
		Assert.Equal(40, first.transform.position.z);
		Assert.Equal(20, first.otherBlock.position.z);
		Assert.True(zombie == null);
		Frames(60);
		Assert.True(tank == null);
	}

	[Fact]
	public void On_screen_buttons_steer_and_release_straightens() {
		Load(1);
		// This point is on the right steering button; (20, 20) is on the left one.
		Input.Press(new Vector2(200, 75));
		Frames(30);
		Assert.Equal(4, player.speed.x);
		Assert.True(game.player.position.x > 1.5f);
		float turned = game.player.eulerAngles.y;
		Assert.True(turned > 10 && turned < 21);
		Input.Release();
		Frames(60);
		Assert.Equal(0, player.speed.x);
		Assert.True(game.player.eulerAngles.y < 1);
		Input.Press(new Vector2(20, 20));
		Frames(2);
		Assert.Equal(-4, player.speed.x);
	}

	[Theory]
	[InlineData(0.05f, 0)]
	[InlineData(0.15f, 1)]
	[InlineData(-0.5f, -2)]
	[InlineData(0.9f, 4)]
	public void Tilt_moves_in_steps(float tilt, float speedX) {
		// Control type 0 steers by tilt and builds no on-screen buttons.
		Load(1, ("control_type", 0));
		Input.acceleration = new Vector3(tilt, 0, 0);
		Frames(2);
		Assert.Equal(speedX, player.speed.x);
		Assert.Null(GameObject.Find("LeftButton"));
		// A new tilt two frames later leaves the speed as it was.
		Input.acceleration = new Vector3(1, 0, 0);
		Frames(2);
		Assert.Equal(speedX, player.speed.x);
	}

	[Fact]
	public void A_tap_aims_the_cannon_even_while_a_steering_button_is_held() {
		Load(1);
		Input.Press(new Vector2(200, 75));
		Frames(1);
		Input.Press(new Vector2(600, 420));
		Frames(60);
		float yaw = player.cannon.eulerAngles.y;
		Assert.InRange(yaw, 30, 45);

		// Behind the vehicle: out of the 60 degrees, so the aim stays.
		Input.Press(new Vector2(400, 10));
		Frames(30);
		// Compared to zero decimals, so only whole degrees must match.
		Assert.Equal(yaw, player.cannon.eulerAngles.y, 0);
	}

	[Fact]
	public void Fire_shoots_once_a_reload_and_bullets_blow_up_explosive_obstacles() {
		Load(1);
		ExplosiveObstacle tank = Ahead(0, 15).GetComponent<ExplosiveObstacle>();
		Click("FireButtonEvent");
		// The second shot comes during the reload and fires nothing.
		Click("FireButtonEvent");
		Assert.Single(Object.FindObjectsOfType<Bullet>());
		Assert.True(player.shootFX.isPlaying);
		Frames(30);
		Assert.False(tank.isActive);
		// The bullet destroys the tank without touching the player's health.
		Assert.Equal(100, player.health);
		Assert.Empty(Object.FindObjectsOfType<Bullet>());

		Frames(30);
		Click("FireButtonEvent");
		Assert.Single(Object.FindObjectsOfType<Bullet>());
		Frames(5 * 60);
		Assert.Empty(Object.FindObjectsOfType<Bullet>());
	}

	[Fact]
	public void Collisions_hurt_score_and_heal() {
		Load(1);
		Ahead(3);
		Frames(30);
		// Obstacle 3 costs 10 health; at 90 health the life bar's right edge is at 67.5.
		Assert.Equal(90, player.health);
		Assert.Contains("Sound: FireSound", output.ToString());
		Assert.Equal(67.5f, game.lifeBar.offsetMax.x, 3);

		ExplosiveObstacle tank = Ahead(0).GetComponent<ExplosiveObstacle>();
		Frames(30);
		// An explosive obstacle costs 30, from 90 down to 60.
		Assert.Equal(60, player.health);
		Assert.False(tank.isActive);

		GameObject zombie = Ahead(-1);
		Frames(30);
		Assert.Equal("1", game.scoreLabel.text);
		Assert.False(zombie.GetComponent<Collider>().enabled);
		Assert.Equal(0, zombie.GetComponentInChildren<Animator>().speed);

		Ahead(1);
		Frames(30);
		// Each heart gives back 20.
		Assert.Equal(80, player.health);
		Ahead(1);
		Frames(30);
		Assert.Equal(100, player.health);
		Assert.Equal(100, game.lifeBar.offsetMax.x);
	}

	[Fact]
	public void Pause_freezes_the_run_and_resume_goes_on_where_it_was() {
		Load(1);
		Click("FireButtonEvent");
		// 29 frames into the reload, so the energy bar should stand at about 0.5 after the pause
		// has frozen it.
		Frames(29);
		Click("SetPaused", "true");
		Assert.Equal(0, Time.timeScale);
		Assert.False(Find<MusicManager>().GetComponent<AudioSource>().isPlaying);
		Assert.True(game.pausePanel.gameObject.activeSelf);
		Vector3 position = game.player.position;
		Frames(600);
		Assert.Equal(position, game.player.position);
		Assert.Empty(GameObject.FindGameObjectsWithTag("Obstacle"));

		Click("SetPaused", "false");
		Assert.Equal(1, Time.timeScale);
		Assert.True(Find<MusicManager>().GetComponent<AudioSource>().isPlaying);
		Assert.True(player.GetComponent<AudioSource>().isPlaying);
		Assert.Equal(0.5f, game.energyBar["EnergyBar"].time, 1);
		Frames(60 * 6);
		Assert.NotEmpty(new[] { "Obstacle", "Heart", "Zombie" }.SelectMany(GameObject.FindGameObjectsWithTag));
	}

	[Fact]
	public void Game_over_shows_the_results_saves_the_best_and_shows_an_ad() {
		Load(0);
		Click("StartGame");
		Find<MusicManager>().stopOnGameOver = true;
		// Health is raised so the run lasts the full 65 seconds, then dropped to 1 so the next hit
		// ends it.
		player.health = 100000;
		Frames(60 * 65);
		player.health = 1;
		Ahead(3);
		Frames(30);
		Assert.Equal(GamePlay.GameState.GameOver, game.gameState);
		Assert.False(player.GetComponent<Collider>().enabled);
		Assert.False(Find<MusicManager>().GetComponent<AudioSource>().isPlaying);
		Assert.Equal("Killed: " + game.scoreLabel.text, game.scoreResult.text);
		// 3900 frames at 60 per second give 65 seconds, shown as 1:05.
		Assert.Equal("Time: 1:05", game.timeResult.text);
		Assert.Equal(65, PlayerPrefs.GetInt("time"));
		Frames(120);
		Assert.False(game.gameoverPanel.blocksRaycasts);
		// The text after the vehicle's sound is this run's output alone; the ad is not shown
		// within 120 frames of game over but is within 180.
		Assert.DoesNotContain("Unity Ads", output.ToString().Split("Sound: Vehicle1")[1]);
		Frames(60);
		Assert.True(game.gameoverPanel.blocksRaycasts);
		Assert.Contains("Unity Ads", output.ToString().Split("Sound: Vehicle1")[1]);
		Click("ShowGameOverWindow");
		Assert.Equal(0, game.ingamePanel.alpha);
		Assert.Equal(1, game.gameoverPanel.alpha);
	}

	[Fact]
	public void Best_kills_and_time_are_kept_only_when_beaten() {
		Load(1, ("kills", 5), ("time", 1));
		game.AddScore(3);
		Frames(120);
		game.OnGameOver();
		// 3 kills do not beat the saved 5, while 120 frames (2 seconds) beat the saved 1.
		Assert.Equal(5, PlayerPrefs.GetInt("kills"));
		Assert.Equal(2, PlayerPrefs.GetInt("time"));
	}

	[Fact]
	public void Restart_keeps_one_music_and_exit_returns_to_the_menu() {
		Load(1);
		Click("RestartGame");
		Frames(1);
		Assert.Equal(1, Application.loadedLevel);
		Assert.Single(Object.FindObjectsOfType<MusicManager>());
		Assert.Equal(1, PlayerPrefs.GetInt("LevelNumber"));
		Click("SetPaused", "true");
		Click("RestartGame");
		Frames(1);
		Assert.Equal(1, Time.timeScale);
		Assert.True(Find<MusicManager>().GetComponent<AudioSource>().isPlaying);
		Click("SetPaused", "true");
		Click("ExitGame");
		Assert.Equal(0, Application.loadedLevel);
		Assert.Equal(1, Time.timeScale);
		Frames(1);
		Assert.Null(Find<MusicManager>());
	}

	[Fact]
	public void The_hud_shows_the_frame_rate() {
		Load(1);
		// The FPS label first shows a value only after 30 frames.
		Frames(31);
		Assert.Equal("60.00 FPS", GameObject.Find("FPS").GetComponent<UnityEngine.UI.Text>().text);
	}

	[Fact]
	public void Left_alt_takes_a_screenshot() {
		Load(1);
		Input.PressKey(KeyCode.LeftAlt);
		Frames(2);
		Assert.Single(output.ToString().Split('\n'), line => line.StartsWith("Screenshot D:\\ZSRScreenshots\\screen"));
	}

	// Any row: at most one lane of zombies, and never all four lanes held by obstacles 4 and 5.
	[Fact]
	public void Traffic_rows_leave_a_way_through() {
		Load(1);
		MethodInfo addTraffic = typeof(GamePlay).GetMethod("AddTrafficObjects", BindingFlags.Instance | BindingFlags.NonPublic);
		// Rows 1000 apart keep each row's objects apart from the others and from the normal
		// traffic.
		for (int row = 1; row <= 200; row++) addTraffic.Invoke(game, new object[] { row * 1000f });
		Transform[] traffic = GameObject.FindGameObjectsWithTag("Zombie").Concat(GameObject.FindGameObjectsWithTag("Obstacle"))
			.Select(go => go.transform).Where(t => t.position.z >= 1000).ToArray();
		foreach (var row in traffic.GroupBy(t => Mathf.RoundToInt(t.position.z / 1000))) {
			// Only zombies standing exactly on the row's z count toward its lane.
			Assert.InRange(row.Count(t => t.name.StartsWith("Zombie") && t.position.z == row.Key * 1000), 0, 1);
			Assert.InRange(row.Count(t => t.name == "Cactus" || t.name == "Obstacle"), 0, 3);
		}
		Assert.All(traffic.Where(t => t.name == "MovingZombie"), t => Assert.Equal(0, t.position.x));
	}
}
