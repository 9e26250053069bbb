using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: does the engine's part. Loads scene 0 and runs a frame, then for each event does it
/// and runs a frame: frames:N, a click by method name (Method or Method:a,b), touch:X,Y, release,
/// tilt:X, key:K. At the end prints the loaded level, each active Text and the saved prefs.
/// </summary>
public static class Program {
	public static void Main(string[] args) {
		Load(0);
		Engine.Frame();
		foreach (string arg in args) {
			if (Engine.quit) break;
			string[] parts = arg.Split(':', 2);
			string[] values = parts.Length > 1 ? parts[1].Split(',') : new string[0];
			int frames = 1;
			switch (parts[0]) {
			case "frames":
				frames = int.Parse(values[0]);
				break;
			case "touch":
				Input.Press(new Vector2(Number(values[0]), Number(values[1])));
				break;
			case "release":
				Input.Release();
				break;
			case "tilt":
				Input.acceleration = new Vector3(Number(values[0]), 0, 0);
				break;
			case "key":
				Input.PressKey(Enum.Parse<KeyCode>(values[0]));
				break;
			default:
				Click(parts[0], values);
				break;
			}
			for (int i = 0; i < frames && !Engine.quit; i++) Engine.Frame();
		}

		Console.WriteLine("level: " + Application.loadedLevel);
		foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled)) Console.WriteLine(text.name + ": " + text.text);
		PlayerPrefs.Save();
		Console.WriteLine("prefs: " + string.Join(", ", File.ReadAllLines("playerprefs.txt")));
	}

	// Lays out the scenes and loads one, as the engine does at launch.
	public static void Load(int level) {
		Scenes.Register();
		Engine.LoadLevel(level);
	}

	// As a button's OnClick: a public method of an active behaviour, else a public static one of a
	// script. A toggle's handler first flips its Toggle.
	public static void Click(string name, params string[] values) {
		if (Scenes.toggles.TryGetValue(name, out Toggle toggle) && toggle) toggle.isOn = !toggle.isOn;
		Assembly game = typeof(GamePlay).Assembly;
		foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.enabled)) {
			MethodInfo method = behaviour.GetType().GetMethods().FirstOrDefault(m => m.Name == name && m.DeclaringType.Assembly == game);
			if (method != null) {
				method.Invoke(behaviour, Arguments(method, values));
				return;
			}
		}
		MethodInfo handler = game.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Public | BindingFlags.Static)).FirstOrDefault(m => m.Name == name);
		if (handler == null) {
			Console.WriteLine("No handler " + name);
			return;
		}
		handler.Invoke(null, Arguments(handler, values));
	}

	static object[] Arguments(MethodInfo method, string[] values) {
		return method.GetParameters().Select((p, i) => i < values.Length && values[i] != "" ? Convert.ChangeType(values[i], p.ParameterType, CultureInfo.InvariantCulture)
			: p.ParameterType == typeof(string) ? "" : null).ToArray();
	}

	static float Number(string value) {
		return float.Parse(value, CultureInfo.InvariantCulture);
	}
}
