// Stand-in for the Unity engine, which is not rebuilt: the types and members that src/ and host/ call, and the engine's frame loop, levels, physics step, audio and input.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;

namespace UnityEngine {

	public class Object {
		public string name;

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			// Only a GameObject can be copied here, since the cast throws for anything else, and
			// no child objects are copied. Unity's Instantiate accepts any Object and copies the
			// whole hierarchy.
			GameObject source = (GameObject) original;
			GameObject copy = new GameObject(source.name + "(Clone)");
			foreach (Component component in source.components.Where(c => !(c is Transform))) {
				Component clone = (Component) component.MemberwiseClone();
				clone.gameObject = copy;
				copy.components.Add(clone);
			}
			copy.transform.position = position;
			copy.transform.localEulerAngles = rotation.eulerAngles;
			copy.transform.localScale = source.transform.localScale;
			return copy;
		}

		public static void Destroy (Object obj) {
			// A destroyed component stays, because the frame's end removes only scene GameObjects;
			// Unity removes the component as well.
			Application.destroyed.Add(obj);
		}
	}

	public class GameObject : Object {
		public List<Component> components = new List<Component>();
		public Transform transform;
		public bool activeSelf = true;

		// A new object joins the scene in play.
		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Application.scene.Add(this);
		}

		public Rigidbody rigidbody => (Rigidbody) transform.GetComponent(typeof(Rigidbody));

		public virtual T AddComponent<T> () where T : Component, new() {
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public virtual void SetActive (bool value) {
			// Only this object's flag changes, so its children keep running. In Unity,
			// deactivating a parent stops the scripts of its whole hierarchy.
			activeSelf = value;
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public Rigidbody rigidbody => gameObject.rigidbody;
		public Renderer renderer => (Renderer) GetComponent(typeof(Renderer));
		public AudioSource audio => (AudioSource) GetComponent(typeof(AudioSource));

		public virtual Component GetComponent (System.Type type) {
			return gameObject.components.Find(type.IsInstanceOfType);
		}
	}

	public class Behaviour : Component {
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;
	}

	public class Transform : Component {
		public Vector3 position;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Vector3 localEulerAngles;
		List<Transform> children = new List<Transform>();

		// Only set: joining a parent makes this a child that GetChild finds.
		public Transform parent {
			set { value.children.Add(this); }
		}

		public Vector3 forward => Rotate(new Vector3(0, 0, 1), false);
		public Vector3 right => Rotate(new Vector3(1, 0, 0), false);

		public virtual Vector3 InverseTransformDirection (Vector3 direction) {
			return Rotate(direction, true);
		}

		public virtual Transform GetChild (int index) {
			return children[index];
		}

		// Unity turns by z, then x, then y: roll, pitch, yaw.
		Vector3 Rotate (Vector3 v, bool inverse) {
			Vector3 angles = localEulerAngles * ((float) System.Math.PI / 180);
			System.Numerics.Quaternion rotation = System.Numerics.Quaternion.CreateFromYawPitchRoll(angles.y, angles.x, angles.z);
			if (inverse) rotation = System.Numerics.Quaternion.Conjugate(rotation);
			System.Numerics.Vector3 turned = System.Numerics.Vector3.Transform(new System.Numerics.Vector3(v.x, v.y, v.z), rotation);
			return new Vector3(turned.X, turned.Y, turned.Z);
		}
	}

	[System.Flags]
	public enum RigidbodyConstraints { FreezePositionX = 2, FreezeRotation = 112 }

	public class Rigidbody : Component {
		public Vector3 velocity;
		public RigidbodyConstraints constraints;
		Vector3 force;

		public virtual void AddForce (Vector3 force) {
			this.force += force;
		}

		// The physics step, mass 1 and no collisions.
		internal void Step () {
			velocity += force * Time.deltaTime;
			if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0;
			transform.position += velocity * Time.deltaTime;
			force = new Vector3(0, 0, 0);
		}
	}

	public enum FFTWindow { BlackmanHarris }

	public class AudioClip : Object {
		public float[] samples;
		public int frequency;
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool isPlaying;
		public float time;

		public virtual void Play () {
			time = 0;
			isPlaying = true;
		}

		// Blackman-Harris windowed FFT of 2 * samples.Length samples from the play position; a sine of
		// amplitude A centred on a bin reads about A there.
		public virtual void GetSpectrumData (float[] samples, int channel, FFTWindow window) {
			// The channel and window arguments are ignored here: the clip is already mono and the
			// window is always Blackman-Harris. Unity reads the given channel and applies the
			// chosen window.
			int n = samples.Length * 2, start = (int) (time * clip.frequency);
			Complex[] x = new Complex[n];
			double sum = 0;
			for (int i = 0; i < n; i++) {
				double t = 2 * System.Math.PI * i / n;
				double w = 0.35875 - 0.48829 * System.Math.Cos(t) + 0.14128 * System.Math.Cos(2 * t) - 0.01168 * System.Math.Cos(3 * t);
				sum += w;
				x[i] = w * (start + i < clip.samples.Length ? clip.samples[start + i] : 0);
			}
			Complex[] bins = FFT(x);
			for (int k = 0; k < samples.Length; k++) samples[k] = (float) (bins[k].Magnitude * 2 / sum);
		}

		static Complex[] FFT (Complex[] x) {
			int n = x.Length;
			if (n == 1) return x;
			Complex[] even = new Complex[n / 2], odd = new Complex[n / 2], result = new Complex[n];
			for (int i = 0; i < n / 2; i++) {
				even[i] = x[2 * i];
				odd[i] = x[2 * i + 1];
			}
			even = FFT(even);
			odd = FFT(odd);
			for (int k = 0; k < n / 2; k++) {
				Complex turned = Complex.FromPolarCoordinates(1, -2 * System.Math.PI * k / n) * odd[k];
				result[k] = even[k] + turned;
				result[k + n / 2] = even[k] - turned;
			}
			return result;
		}
	}

	public class ParticleSystem : Component {
		public float startSpeed;
		public float startSize;
		public Color startColor;
	}

	public class Material : Object {
		public Color color;
	}

	public class Renderer : Component {
		/// <summary>
		/// A plain shared field: copies made by Instantiate share one Material. Unity's
		/// renderer.material getter gives each renderer its own instance.
		/// </summary>
		public Material material;
	}

	public class Camera : Behaviour {
	}

	public class TextMesh : Component {
		public string text;
	}

	public class GUIText : Behaviour {
		public string text;
		public Vector2 pixelOffset;

		// Anchored middle-centre: 20 px a character wide, 40 px high.
		public virtual bool HitTest (Vector3 screenPosition) {
			return Mathf.Abs(screenPosition.x - pixelOffset.x) <= text.Length * 10 && Mathf.Abs(screenPosition.y - pixelOffset.y) <= 20;
		}
	}

	public class GUITexture : Behaviour {
		public Rect pixelInset;

		public virtual bool HitTest (Vector3 screenPosition) {
			return screenPosition.x >= pixelInset.x && screenPosition.x <= pixelInset.x + pixelInset.width
				&& screenPosition.y >= pixelInset.y && screenPosition.y <= pixelInset.y + pixelInset.height;
		}
	}

	public struct Vector2 {
		public float x, y;

		public Vector2 (float x, float y) {
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public float magnitude => (float) System.Math.Sqrt(x * x + y * y + z * z);

		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static implicit operator Vector3 (Vector2 v) => new Vector3(v.x, v.y, 0);
	}

	public struct Quaternion {
		public Vector3 eulerAngles;

		public static Quaternion Euler (float x, float y, float z) {
			return new Quaternion { eulerAngles = new Vector3(x, y, z) };
		}
	}

	public struct Color {
		public float r, g, b, a;

		public Color (float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public struct Rect {
		public float x, y, width, height;

		public Rect (float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public static class Mathf {
		public static float Abs (float f) => System.Math.Abs(f);
		public static float Lerp (float a, float b, float t) => a + (b - a) * System.Math.Clamp(t, 0, 1);
	}

	public static class Random {
		static System.Random random = new System.Random();

		public static int Range (int min, int max) => random.Next(min, max);
	}

	public static class Time {
		/// <summary>
		/// A fixed step; Unity's Time.deltaTime varies with the frame rate outside FixedUpdate.
		/// </summary>
		public const float deltaTime = 0.02f;
	}

	public static class Screen {
		/// <summary>
		/// A fixed size, unlike Unity, which reports the real screen or window.
		/// </summary>
		public const int width = 1280, height = 720;
	}

	public enum TouchPhase { Began, Stationary, Ended }

	public enum KeyCode { A, D }

	public struct Touch {
		public TouchPhase phase;
		public Vector2 position;
	}

	// Set by the start for each frame.
	public static class Input {
		public static Touch[] touches = new Touch[0];
		public static Vector3 acceleration;
		public static List<KeyCode> keys = new List<KeyCode>();

		public static int touchCount => touches.Length;

		public static bool GetKey (KeyCode key) => keys.Contains(key);
	}

	// Ints kept in a text file, a key=value line each, read at first use and written at each SetInt.
	public static class PlayerPrefs {
		static string file = "PlayerPrefs.txt";
		static Dictionary<string, int> values;

		public static string path {
			get { return file; }
			set { file = value; values = null; }
		}

		static Dictionary<string, int> Values => values ??= File.Exists(file)
			? File.ReadAllLines(file).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]))
			: new Dictionary<string, int>();

		public static int GetInt (string key) => Values.GetValueOrDefault(key);

		public static void SetInt (string key, int value) {
			Values[key] = value;
			File.WriteAllLines(file, values.Select(pair => pair.Key + "=" + pair.Value));
		}
	}

	// The engine's own part: the levels the start registers, the scene in play and the frame loop.
	public static class Application {
		public static List<(string name, System.Action build)> levels = new List<(string name, System.Action build)>();
		public static List<GameObject> scene = new List<GameObject>();
		internal static List<Object> destroyed = new List<Object>();
		public static int loadedLevel;
		static int next = -1;

		public static void LoadLevel (int index) {
			next = index;
		}

		public static void LoadLevel (string name) {
			next = levels.FindIndex(level => level.name == name);
		}

		public static void Frame () {
			Call("Start", false);
			Call("FixedUpdate", true);
			foreach (GameObject o in scene.Where(o => o.activeSelf && o.rigidbody != null)) o.rigidbody.Step();
			Call("Update", true);
			foreach (AudioSource source in scene.SelectMany(o => o.components).OfType<AudioSource>().Where(s => s.isPlaying)) source.time += Time.deltaTime;
			scene.RemoveAll(destroyed.Contains);
			destroyed.Clear();
			if (next < 0) return;
			scene.Clear();
			loadedLevel = next;
			next = -1;
			levels[loadedLevel].build();
		}

		// Scripts of an inactive object are not called; Start runs once, before the others.
		static void Call (string method, bool started) {
			foreach (GameObject o in scene.ToArray()) {
				foreach (MonoBehaviour script in o.components.OfType<MonoBehaviour>().ToArray()) {
					if (!o.activeSelf || script.started != started) continue;
					script.started = true;
					// GetMethod finds only public methods, while Unity also calls private Start,
					// FixedUpdate and Update.
					script.GetType().GetMethod(method)?.Invoke(script, null);
				}
			}
		}
	}
}
