// Stand-in for the Unity engine (UnityEngine): objects, components, transforms and the frame loop that
// the game's scripts run on, with only the members that they call. No physics and no renderer: the host
// (example/, tests/) builds the scene, delivers touches and messages, and runs frames with Engine.Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// A destroyed object does not compare equal to null in this stub, unlike Unity, whose ==
	/// treats a destroyed object as null.
	/// </summary>
	public class Object
	{
		public string name;
		internal bool destroyed;

		/// <summary>
		/// Destruction takes effect at once here, removing the component or the object from the
		/// scene. Unity delays it until the end of the current frame.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj == null || obj.destroyed) return;
			obj.destroyed = true;
			if (obj is Component component) {
				component.gameObject.components.Remove(component);
				return;
			}
			GameObject gameObject = (GameObject)obj;
			GameObject.scene.Remove(gameObject);
			foreach (Transform child in gameObject.transform) Destroy(child.gameObject);
			gameObject.transform.parent = null;
		}
	}

	public class GameObject : Object
	{
		internal static List<GameObject> scene = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public Transform transform;
		public bool activeSelf { get; private set; } = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			scene.Add(this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			// Only the flag changes in this stub; Unity also calls OnEnable or OnDisable on the
			// object's scripts.
			activeSelf = value;
		}

		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this, name = name };
			components.Add(component);
			return component;
		}

		// A name, or a path of names ("Tractor1/WheelColliders") that ends at the object; active objects only.
		public static GameObject Find(string name)
		{
			string[] path = name.Split('/');
			return scene.FirstOrDefault(o => o.activeInHierarchy && o.IsAt(path, path.Length - 1));
		}

		private bool IsAt(string[] path, int last) => name == path[last] && (last == 0 || transform.parent != null && transform.parent.gameObject.IsAt(path, last - 1));

		public static GameObject[] FindGameObjectsWithTag(string tag) => scene.Where(o => o.activeInHierarchy && o.tag == tag).ToArray();

		// Calls the method on each script of the object; one that returns IEnumerator runs as a coroutine.
		public void SendMessage(string methodName, object value = null)
		{
			bool received = false;
			foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToArray()) {
				MethodInfo method = script.GetType().GetMethod(methodName, Engine.flags);
				if (method == null) continue;
				received = true;
				if (Engine.Call(script, method, method.GetParameters().Length == 0 ? null : new[] { value }) is IEnumerator routine) script.StartCoroutine(routine);
			}
			if (!received) Console.WriteLine("SendMessage " + methodName + " has no receiver!");
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;

		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine { owner = this, routine = routine };
			Engine.Resume(coroutine);
			return coroutine;
		}

		public void StopAllCoroutines() => Engine.coroutines.RemoveAll(coroutine => coroutine.owner == this);
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal float wait;
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	// The engine's loop, which the host calls: a frame of 0.02 s runs Start once before a script's first
	// Update, then FixedUpdate, Update, the coroutines and LateUpdate, on enabled scripts of active objects.
	public static class Engine
	{
		internal const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
		internal static List<Coroutine> coroutines = new List<Coroutine>();

		public static void Frame()
		{
			Time.deltaTime = 0.02f * Time.timeScale;
			Time.timeSinceLevelLoad += Time.deltaTime;
			// FixedUpdate runs once every frame here, even at a timeScale of 0. Unity runs it on
			// its own fixed timestep and not while time is stopped.
			foreach (string message in new[] { "Start", "FixedUpdate", "Update", "LateUpdate" }) {
				if (message == "LateUpdate") {
					foreach (Coroutine coroutine in coroutines.ToArray()) {
						coroutine.wait -= Time.deltaTime;
						if (coroutine.wait <= 0) Resume(coroutine);
					}
				}
				foreach (MonoBehaviour script in GameObject.scene.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray()) {
					if (script.destroyed || !script.enabled || script.started == (message == "Start")) continue;
					script.started = true;
					MethodInfo method = script.GetType().GetMethod(message, flags, Type.EmptyTypes);
					if (method != null) Call(script, method, null);
				}
			}
		}

		internal static void Resume(Coroutine coroutine)
		{
			coroutines.Remove(coroutine);
			if (coroutine.owner.destroyed || coroutine.owner.gameObject.destroyed || !coroutine.routine.MoveNext()) return;
			// Any yielded value but WaitForSeconds resumes on the next frame in this stub. Unity
			// waits for a yielded Coroutine to finish.
			coroutine.wait = coroutine.routine.Current is WaitForSeconds wait ? wait.seconds : 0;
			coroutines.Add(coroutine);
		}

		// As Unity's console does, an error in a script is printed and the game goes on.
		internal static object Call(MonoBehaviour script, MethodInfo method, object[] args)
		{
			try {
				return method.Invoke(script, args);
			} catch (TargetInvocationException e) {
				Console.WriteLine(e.InnerException);
				return null;
			}
		}
	}

	public class Transform : Component, IEnumerable
	{
		private Transform parentTransform;
		private List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent {
			get { return parentTransform; }
			// Setting the parent keeps the local position and rotation, so the world pose moves.
			// Unity's parent setter keeps the world pose instead.
			set {
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
			set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
		}

		public Quaternion rotation {
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
		}

		public Vector3 right => rotation * Vector3.right;

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion turn = Quaternion.AngleAxis(angle, axis);
			position = point + turn * (position - point);
			rotation = turn * rotation;
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 to = worldPosition - position;
			rotation = Quaternion.Euler(-MathF.Atan2(to.y, MathF.Sqrt(to.x * to.x + to.z * to.z)) * Mathf.Rad2Deg, MathF.Atan2(to.x, to.z) * Mathf.Rad2Deg, 0);
		}

		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
	}

	public class Camera : Behaviour { }
	public class Collider : Behaviour { }
	public class CharacterController : Collider { }
	public class Collision { public GameObject gameObject; }
	public class Rigidbody : Component { public bool isKinematic; public Vector3 centerOfMass; }
	public class CharacterJoint : Component { public Rigidbody connectedBody; public Vector3 connectedAnchor; }
	public class AudioClip : Object { }
	public class AnimationClip : Object { public float length; }
	public class TextAsset : Object { public string text; }
	public class Sprite : Object { }
	public struct RaycastHit { }
	/// <summary>
	/// The attribute has no effect in this stub, unlike Unity, which adds the named component along
	/// with the script.
	/// </summary>
	public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

	public class WheelCollider : Collider
	{
		public float steerAngle, rpm, motorTorque, brakeTorque;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;

		public void PlayOneShot(AudioClip clip, float volumeScale) => Console.WriteLine(name + " plays sound " + clip.name);
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;

		public void Play(string animation) => Console.WriteLine(name + " plays " + animation);
	}

	public class GUITexture : Behaviour
	{
		public Rect pixelInset;

		public bool HitTest(Vector2 screenPosition) => pixelInset.Contains(screenPosition);
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public float magnitude => MathF.Sqrt(x * x + y * y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static float SignedAngle(Vector2 from, Vector2 to) => MathF.Atan2(from.x * to.y - from.y * to.x, from.x * to.x + from.y * to.y) * Mathf.Rad2Deg;
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 right => new Vector3(1, 0, 0);
		public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);
		public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			float half = angle / Mathf.Rad2Deg / 2;
			axis = axis * (MathF.Sin(half) / axis.magnitude);
			return new Quaternion(axis.x, axis.y, axis.z, MathF.Cos(half));
		}

		// Unity's order: round z, then x, then y.
		public static Quaternion Euler(float x, float y, float z) => AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, new Vector3(0, 0, 1));

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Quaternion turned = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
			return new Vector3(turned.x, turned.y, turned.z);
		}
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public Vector2 center => new Vector2(x + width / 2, y + height / 2);
		public bool Contains(Vector2 point) => point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public float deltaTime;
		public TouchPhase phase;
	}

	public static class Mathf
	{
		public const float Rad2Deg = 57.29578f;

		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
		public static float MoveTowards(float current, float target, float maxDelta) => MathF.Abs(target - current) <= maxDelta ? target : current + MathF.Sign(target - current) * maxDelta;
	}

	public static class Time
	{
		public static float deltaTime, timeScale = 1, timeSinceLevelLoad;
	}

	// The host sets the touches of the next frame.
	public static class Input
	{
		public static Touch[] touches = new Touch[0];
		public static int touchCount => touches.Length;
	}

	public static class AudioListener
	{
		public static bool pause;
	}

	public static class Application
	{
		public static string loadedLevelName = "";
		public static int loadedLevel;

		/// <summary>
		/// Each overload updates only its own field, unlike Unity, where both loadedLevel and
		/// loadedLevelName follow any load.
		/// </summary>
		public static void LoadLevel(string name)
		{
			loadedLevelName = name;
			Unload(name);
		}

		public static void LoadLevel(int index)
		{
			loadedLevel = index;
			Unload(index);
		}

		// The scene that was loaded goes; the host builds the next one.
		private static void Unload(object level)
		{
			Console.WriteLine("LoadLevel " + level);
			foreach (GameObject gameObject in GameObject.scene.ToArray()) Object.Destroy(gameObject);
			Time.timeSinceLevelLoad = 0;
		}
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live only in memory for the process, and only ints are kept, unlike Unity, which
		/// saves preferences to disk.
		/// </summary>
		private static Dictionary<string, int> ints = new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int value) ? value : defaultValue;

		public static void SetInt(string key, int value)
		{
			ints[key] = value;
		}
	}

	// Reads Assets/Resources, which the build puts beside the game's assembly.
	public static class Resources
	{
		public static Object Load(string path)
		{
			string[] files = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), path + ".*");
			return files.Length == 0 ? null : new TextAsset { name = path, text = File.ReadAllText(files[0]) };
		}
	}
}
