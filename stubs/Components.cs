// Stand-in for the Unity engine's built-in components and input (UnityEngine, UnityEngine.UI,
// UnityEngine.EventSystems): box triggers, camera rays, touches and tilt, animation states, audio
// that prints, renderers with their own material, and the UI parts the scripts use.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Rigidbody : Component {
		public Vector3 velocity;

		public Vector3 position {
			get { return transform.position; }
		}

		public void MovePosition(Vector3 position) {
			transform.position = position;
		}

		// A force over one fixed step, on a mass of 1.
		public void AddForce(Vector3 force) {
			velocity += force * Engine.frameTime;
		}
	}

	// A box of size around its object's position.
	public class Collider : Component {
		public bool enabled = true;
		public Vector3 size = Vector3.one;
	}

	public static class Physics {
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		// Moves the bodies, then sends OnTriggerEnter to both sides of each pair that starts to
		// overlap, where one side has a Rigidbody.
		internal static void Step() {
			foreach (Rigidbody body in Engine.Active<Rigidbody>()) body.transform.position += body.velocity * Time.deltaTime;
			Collider[] colliders = Engine.Active<Collider>().Where(c => c.enabled).ToArray();
			bool[] bodies = colliders.Select(c => c.GetComponent<Rigidbody>() != null).ToArray();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Length; i++) {
				for (int j = i + 1; j < colliders.Length; j++) {
					Collider a = colliders[i], b = colliders[j];
					if (!bodies[i] && !bodies[j] || !Overlap(a, b)) continue;
					now.Add((a, b));
					if (touching.Contains((a, b))) continue;
					Tell(a, b);
					Tell(b, a);
				}
			}
			touching = now;
		}

		static bool Overlap(Collider a, Collider b) {
			Vector3 d = a.transform.position - b.transform.position, s = a.size + b.size;
			return Mathf.Abs(d.x) * 2 < s.x && Mathf.Abs(d.y) * 2 < s.y && Mathf.Abs(d.z) * 2 < s.z;
		}

		static void Tell(Collider self, Collider other) {
			if (!self.enabled || !other.enabled || self.destroyed || other.destroyed) return;
			foreach (Behaviour b in self.gameObject.components.OfType<Behaviour>().ToArray()) Engine.Send(b, "OnTriggerEnter", other);
		}
	}

	public static class Screen {
		public static int width => 800;
		public static int height => 480;
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60;

		// The active camera tagged MainCamera.
		public static Camera main {
			get { return GameObject.FindGameObjectsWithTag("MainCamera").Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
		}

		// Perspective, from the camera's position and rotation.
		public Ray ScreenPointToRay(Vector3 position) {
			float tan = Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			var direction = new Vector3((2 * position.x / Screen.width - 1) * tan * Screen.width / Screen.height,
				(2 * position.y / Screen.height - 1) * tan, 1);
			return new Ray(transform.position, transform.rotation * direction);
		}
	}

	public enum TouchPhase {
		Began,
		Stationary,
		Ended
	}

	public struct Touch {
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public enum KeyCode {
		LeftAlt = 308
	}

	// The start feeds it: Press and Release fingers, PressKey for one frame, acceleration for tilt.
	public static class Input {
		static List<Touch> fingers = new List<Touch>();
		static HashSet<KeyCode> keys = new HashSet<KeyCode>();

		public static Vector3 acceleration { get; set; }

		public static Touch[] touches {
			get { return fingers.ToArray(); }
		}

		public static Vector3 mousePosition {
			get { return fingers.Count > 0 ? fingers[0].position : Vector3.zero; }
		}

		public static bool GetKeyDown(KeyCode key) {
			return keys.Contains(key);
		}

		public static void Press(Vector2 position) {
			int id = 0;
			while (fingers.Any(f => f.fingerId == id)) id++;
			fingers.Add(new Touch { fingerId = id, position = position, phase = TouchPhase.Began });
		}

		// Lifts the finger that went down last.
		public static void Release() {
			int i = fingers.FindLastIndex(f => f.phase != TouchPhase.Ended);
			if (i >= 0) fingers[i] = fingers[i] with { phase = TouchPhase.Ended };
		}

		public static void PressKey(KeyCode key) {
			keys.Add(key);
		}

		internal static void EndFrame() {
			fingers.RemoveAll(f => f.phase == TouchPhase.Ended);
			fingers = fingers.Select(f => f with { phase = TouchPhase.Stationary }).ToList();
			keys.Clear();
		}

		internal static void Reset() {
			fingers.Clear();
			keys.Clear();
			acceleration = Vector3.zero;
		}
	}

	public class AnimationClip : Object {
		public float length = 1;
	}

	public class AnimationState {
		public float speed = 1;
		public float time;
		public float length;
		internal bool playing;
	}

	// Clip states only: time moves by deltaTime x speed, and a clip stops, rewound, at its end or,
	// played backward, at 0. Nothing moves on screen.
	public class Animation : Behaviour {
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationState this[string name] {
			get { return states[name]; }
		}

		public void AddClip(AnimationClip clip, string newName) {
			states[newName] = new AnimationState { length = clip.length };
		}

		public void Play(string animation) {
			states[animation].playing = true;
		}

		public void Stop(string name) {
			states[name].playing = false;
			states[name].time = 0;
		}

		public bool IsPlaying(string name) {
			return states[name].playing;
		}

		void Update() {
			foreach (AnimationState state in states.Values.Where(s => s.playing)) {
				state.time += Time.deltaTime * state.speed;
				if (state.speed >= 0 ? state.time >= state.length : state.time <= 0) {
					state.playing = false;
					state.time = 0;
				}
			}
		}

		internal override void Cloned() {
			base.Cloned();
			states = states.ToDictionary(p => p.Key, p => new AnimationState { speed = p.Value.speed, time = p.Value.time, length = p.Value.length });
		}
	}

	public class AudioSource : Behaviour {
		public bool isPlaying { get; private set; }

		public void Play() {
			isPlaying = true;
			Console.WriteLine("Sound: " + name);
		}

		public void Pause() {
			isPlaying = false;
		}

		public void Stop() {
			isPlaying = false;
		}
	}

	public class ParticleSystem : Component {
		public bool isPlaying { get; private set; }

		public void Play() {
			isPlaying = true;
		}

		public void Stop() {
			isPlaying = false;
		}
	}

	public class Material : Object {
		public Color color = Color.white;
	}

	public class Renderer : Component {
		public bool enabled = true;
		Material shared = new Material();
		Renderer owner;

		// The renderer's own copy, made on first use.
		public Material material {
			get {
				if (owner != this) {
					shared = new Material { color = shared.color };
					owner = this;
				}
				return shared;
			}
		}
	}

	public class Animator : Behaviour {
		public float speed = 1;
	}

	public class CanvasGroup : Component {
		public float alpha = 1;
		public bool blocksRaycasts = true;
	}

	public class Sprite : Object {
	}

	public class Texture2D : Object {
	}

	public enum TextAnchor {
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight
	}
}

namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text = "";
	}

	public class Image : Behaviour {
		public Sprite sprite;
	}

	public class Toggle : Behaviour {
		public bool isOn = true;
	}
}

namespace UnityEngine.EventSystems {
	public class EventSystem : Behaviour {
		public static EventSystem current { get; private set; }

		void OnEnable() {
			current = this;
		}

		// That touch lies in the rect of an active UI Image.
		public bool IsPointerOverGameObject(int pointerId) {
			return Input.touches.Where(t => t.fingerId == pointerId).Any(t => Object.FindObjectsOfType<UI.Image>()
				.Any(image => image.enabled && image.transform is RectTransform rect && RectTransformUtility.RectangleContainsScreenPoint(rect, t.position)));
		}
	}
}
