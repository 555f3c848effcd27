// Stand-in for the Unity engine (namespace UnityEngine): the classes and members that the game's
// scripts call, with Unity's rules for components, messages, activity and the hierarchy. There is
// no renderer and no sound card: a sound and the mute are printed. The player loop is in Engine.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	public enum RuntimePlatform
	{
		LinuxPlayer,
		Android,
		IPhonePlayer
	}

	public enum TouchPhase
	{
		Began,
		Ended
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }

		public Vector3 normalized
		{
			get
			{
				float length = (float)Math.Sqrt(x * x + y * y + z * z);
				return length > 0 ? this * (1f / length) : zero;
			}
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			return a + (b - a) * Mathf.Clamp01(t);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
	}

	public struct Quaternion
	{
		public static Quaternion identity { get { return new Quaternion(); } }
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct Touch
	{
		public int fingerId;
		public Vector3 position;	// Screen pixels, from the bottom left corner.
		public TouchPhase phase;
	}

	public static class Mathf
	{
		public static bool Approximately(float a, float b)
		{
			return Math.Abs(b - a) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), 1e-44f);
		}

		public static float Clamp01(float value)
		{
			return Math.Max(0f, Math.Min(1f, value));
		}
	}

	public static class Random
	{
		private static System.Random generator = new System.Random();

		public static float value { get { return (float)generator.NextDouble(); } }

		public static float Range(float min, float max)
		{
			return min + value * (max - min);
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
	}

	public static class Screen
	{
		public static int width { get { return 800; } }
		public static int height { get { return 480; } }
	}

	public static class Input
	{
		internal static Touch[] touches = new Touch[0];

		public static int touchCount { get { return touches.Length; } }

		public static Touch GetTouch(int index)
		{
			return touches[index];
		}
	}

	public static class Application
	{
		/// <summary>
		/// A desktop player unless the start program sets the device.
		/// </summary>
		public static RuntimePlatform platform { get; set; }

		public static void LoadLevel(string name)
		{
			Engine.LoadLevel(name);
		}
	}

	/// <summary>
	/// Kept in memory for the run.
	/// </summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, int> ints = new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue)
		{
			int value;
			return ints.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			ints[key] = value;
		}

		public static void DeleteAll()
		{
			ints.Clear();
		}
	}

	public static class AudioListener
	{
		internal static bool paused;

		public static bool pause
		{
			get { return paused; }
			set
			{
				if (paused != value)
				{
					Console.WriteLine(value ? "sound muted" : "sound unmuted");
				}
				paused = value;
			}
		}
	}

	public class Object
	{
		public string name { get; set; }

		/// <summary>
		/// Copies a game object and its components into the game; their Awake runs at once.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = (GameObject)original;
			GameObject copy = new GameObject(source.name + "(Clone)", false);
			copy.SetActive(source.activeSelf);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (Component component in source.components)
			{
				copy.Attach(component.Copy());
			}
			Engine.Enter(copy);
			return copy;
		}

		public static void Destroy(Object obj)
		{
			Engine.Destroy((GameObject)obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			((GameObject)target).kept = true;
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool destroyed;
		internal bool kept;

		public GameObject(string name) : this(name, true)
		{
		}

		internal GameObject(string name, bool inGame)
		{
			this.name = name;
			activeSelf = true;
			transform = new Transform();
			transform.gameObject = this;
			if (inGame)
			{
				Engine.Enter(this);
			}
		}

		public Transform transform { get; private set; }
		public bool activeSelf { get; private set; }
		internal bool inGame { get; set; }

		/// <summary>
		/// An inactive parent makes its children inactive.
		/// </summary>
		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		/// <summary>
		/// The active object of that name, or null.
		/// </summary>
		public static GameObject Find(string name)
		{
			return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			Attach(component);
			return component;
		}

		internal void Attach(Component component)
		{
			component.gameObject = this;
			components.Add(component);
			if (inGame)
			{
				Engine.Awake(component);
			}
		}

		public T GetComponent<T>() where T : class
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T[] GetComponents<T>() where T : class
		{
			return components.OfType<T>().ToArray();
		}

		public T[] GetComponentsInChildren<T>() where T : class
		{
			return Tree().SelectMany(o => o.components.OfType<T>()).ToArray();
		}

		/// <summary>
		/// Calls the method on every behaviour of this object that has it, private ones too.
		/// </summary>
		public void SendMessage(string methodName)
		{
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
			{
				behaviour.Call(methodName);
			}
		}

		public void BroadcastMessage(string methodName)
		{
			foreach (GameObject o in Tree().Where(o => o.activeInHierarchy))
			{
				o.SendMessage(methodName);
			}
		}

		/// <summary>
		/// This object and all its children, the children's children too.
		/// </summary>
		internal List<GameObject> Tree()
		{
			List<GameObject> tree = new List<GameObject> { this };
			foreach (GameObject child in Engine.objects.Where(o => o.transform.parent == transform).ToList())
			{
				tree.AddRange(child.Tree());
			}
			return tree;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public T GetComponent<T>() where T : class
		{
			return gameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>() where T : class
		{
			return gameObject.GetComponents<T>();
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			gameObject.BroadcastMessage(methodName);
		}

		internal Component Copy()
		{
			return (Component)MemberwiseClone();
		}
	}

	/// <summary>
	/// The position of a child is kept relative to its parent's; there is no rotation or scale
	/// between them.
	/// </summary>
	public class Transform : Component
	{
		private Transform parentTransform;

		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Quaternion rotation;

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		/// <summary>
		/// Setting a parent keeps the position in the world.
		/// </summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 world = position;
				parentTransform = value;
				position = world;
			}
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		/// <summary>
		/// Calls the method, private ones too, after the delay unless the object is gone by then.
		/// </summary>
		public void Invoke(string methodName, float time)
		{
			Engine.Invoke(this, methodName, time);
		}

		internal void Call(string methodName)
		{
			for (Type type = GetType(); type != null; type = type.BaseType)
			{
				MethodInfo method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (method != null)
				{
					method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
					return;
				}
			}
		}
	}

	/// <summary>
	/// Looks along +z from its position, with a vertical field of view and the screen's aspect.
	/// </summary>
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;

		public Ray ScreenPointToRay(Vector3 position)
		{
			float slope = (float)Math.Tan(fieldOfView * Math.PI / 360.0);
			float x = (position.x / Screen.width * 2f - 1f) * slope * Screen.width / Screen.height;
			float y = (position.y / Screen.height * 2f - 1f) * slope;
			return new Ray(transform.position, new Vector3(x, y, 1f));
		}
	}

	public class AudioSource : Behaviour
	{
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
			Console.WriteLine("sound " + gameObject.name + " plays");
		}

		public void Pause()
		{
			isPlaying = false;
			Console.WriteLine("sound " + gameObject.name + " paused");
		}

		public void Stop()
		{
			isPlaying = false;
			Console.WriteLine("sound " + gameObject.name + " stopped");
		}
	}
}
