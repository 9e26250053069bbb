using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a freshly loaded scene of the start's and empty prefs, and reads what the
/// game prints.
/// </summary>
public abstract class GameTest {
	protected StringWriter output = new StringWriter();

	// Loads the scene without running its first frame, so a test may change it before Start.
	protected void Open(int level, params (string key, int value)[] prefs) {
		Console.SetOut(output);
		Engine.Reset();
		UnityEngine.Random.InitState(1);
		foreach (var (key, value) in prefs) PlayerPrefs.SetInt(key, value);
		Program.Load(level);
	}

	protected void Load(int level, params (string key, int value)[] prefs) {
		Open(level, prefs);
		Engine.Frame();
	}

	protected static void Frames(int count) {
		for (int i = 0; i < count; i++) Engine.Frame();
	}

	// A click as the start does it, then a frame.
	protected static void Click(string name, params string[] values) {
		Program.Click(name, values);
		Engine.Frame();
	}

	protected static T Find<T>() where T : UnityEngine.Object {
		return UnityEngine.Object.FindObjectOfType<T>();
	}
}
