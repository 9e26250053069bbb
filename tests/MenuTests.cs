using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest {
	Menu menu => Find<Menu>();

	/// <summary>
	/// A locked vehicle must be both black and stripped of its Particles child.
	/// </summary>
	bool Darkened(int tank) {
		return menu.tanks[tank].GetComponent<Renderer>().material.color == Color.black && menu.tanks[tank].transform.Find("Particles") == null;
	}

	[Fact]
	public void Opening_plays_music_darkens_locked_vehicles_and_shows_an_ad() {
		Load(0);
		Assert.True(menu.GetComponent<AudioSource>().isPlaying);
		Assert.True(menu.soundButton.isOn && menu.musicButton.isOn);
		Assert.False(Darkened(0));
		// With no saved prefs only vehicle 0 is open.
		for (int tank = 1; tank < 6; tank++) Assert.True(Darkened(tank));
		Assert.Contains("Unity Ads: video ad shown", output.ToString());
	}

	[Fact]
	public void Saved_settings_set_the_toggles_and_keep_the_music_off() {
		Load(0, ("sound", 0), ("music", 0));
		Assert.False(menu.soundButton.isOn);
		Assert.False(menu.musicButton.isOn);
		Assert.False(menu.GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void Vehicles_unlock_at_their_kills_and_time() {
		// 1000 kills and 19 seconds are enough for vehicles 1 to 3 but not for 4 and 5.
		Load(0, ("kills", 1000), ("time", 19));
		Assert.Equal(new[] { false, false, false, true, true }, new[] { Darkened(1), Darkened(2), Darkened(3), Darkened(4), Darkened(5) });
	}

	[Fact]
	public void Panels_switch_with_the_camera_clip() {
		Load(0);
		Animation camera = Camera.main.GetComponent<Animation>();
		Click("PlayButtonEvent");
		Assert.False(menu.mainPanel.blocksRaycasts);
		Assert.True(menu.vehiclesPanel.gameObject.activeSelf);
		Assert.False(menu.vehiclesPanel.blocksRaycasts);
		Assert.True(camera.IsPlaying("ShowVehicle"));
		Assert.Equal(1, camera["ShowVehicle"].speed);
		// The panel takes input only once the camera clip has run through.
		Frames(75);
		Assert.True(menu.vehiclesPanel.blocksRaycasts);
		Assert.Equal(2, menu.vehiclesPanel.GetComponent<Animation>()["show_panel"].speed);

		Click("BackFromVehiclesMenuButtonEvent");
		// Going back plays the same clip in reverse rather than a second clip.
		Assert.Equal(-1, camera["ShowVehicle"].speed);
		Assert.True(camera.IsPlaying("ShowVehicle"));
		Frames(90);
		Assert.True(menu.mainPanel.blocksRaycasts);
		Assert.False(camera.IsPlaying("ShowVehicle"));

		Click("OptionsButtonEvent");
		Frames(75);
		Assert.True(menu.optionsPanel.blocksRaycasts);
		Click("BackFromOptionsButtonEvent");
		Assert.False(menu.optionsPanel.blocksRaycasts);
		Frames(75);
		Assert.True(menu.mainPanel.blocksRaycasts);
		// Counting pieces of the split minus one gives the number of click sounds: one per button
		// pressed, four in all.
		Assert.Equal(4, output.ToString().Split("Sound: ClickSound").Length - 1);
	}

	[Fact]
	public void Toggles_save_the_settings_and_play_or_pause_the_music() {
		Load(0);
		Click("MusicToggleButtonEvent");
		Assert.Equal(0, PlayerPrefs.GetInt("music", 1));
		Assert.False(menu.GetComponent<AudioSource>().isPlaying);
		Click("MusicToggleButtonEvent");
		Assert.Equal(1, PlayerPrefs.GetInt("music"));
		Assert.True(menu.GetComponent<AudioSource>().isPlaying);

		Click("SoundToggleButtonEvent");
		Assert.Equal(0, PlayerPrefs.GetInt("sound", 1));
		// Three clicks but two sounds: the click that turns sound off is not heard.
		Assert.Equal(2, output.ToString().Split("Sound: ClickSound").Length - 1);
	}

	[Fact]
	public void Carousel_wraps_and_shows_the_lock_notices() {
		Load(0, ("kills", 500));
		Click("NextButtonEvent");
		Assert.True(menu.tanks[1].activeSelf);
		Assert.False(menu.notification1.enabled);
		Assert.Equal(menu.startButtonUnlockedSprite, menu.startButtonImage.sprite);
		Click("NextButtonEvent");
		Assert.True(menu.notification2.enabled);
		Assert.Equal(menu.startButtonLockedSprite, menu.startButtonImage.sprite);

		Click("PrevButtonEvent");
		Click("PrevButtonEvent");
		Assert.False(menu.notification2.enabled);
		// A third Prev from vehicle 0 wraps round to vehicle 5.
		Click("PrevButtonEvent");
		Assert.True(menu.tanks[5].activeSelf);
		Assert.False(menu.tanks[0].activeSelf);
		Assert.True(menu.notification5.enabled);
		Click("NextButtonEvent");
		Assert.True(menu.tanks[0].activeSelf);
		Assert.False(menu.notification5.enabled);
		Assert.Equal(menu.startButtonUnlockedSprite, menu.startButtonImage.sprite);
	}

	[Fact]
	public void Start_game_refuses_a_locked_vehicle_and_loads_an_unlocked_one() {
		Load(0);
		Click("NextButtonEvent");
		Click("StartGame");
		// A locked vehicle leaves the menu scene loaded.
		Assert.Equal(0, Application.loadedLevel);
		Assert.Contains("Sound: ClickLockedSound", output.ToString());

		Load(0, ("time", 10));
		Click("NextButtonEvent");
		Click("NextButtonEvent");
		Click("StartGame");
		Assert.Equal(1, Application.loadedLevel);
		// The saved index is 2, and the vehicle built for it is named with index plus one.
		Assert.Equal(2, PlayerPrefs.GetInt("tank"));
		Assert.Equal("Vehicle3", Find<GamePlay>().player.name);
	}

	[Fact]
	public void Exit_ends_the_run_with_the_prefs_saved() {
		Load(0);
		// Deleting the file first makes the check read only what the exit wrote.
		File.Delete("playerprefs.txt");
		Click("SoundToggleButtonEvent");
		Click("ExitButtonEvent");
		Assert.True(Engine.quit);
		Assert.Contains("sound=0", File.ReadAllText("playerprefs.txt"));
	}
}
