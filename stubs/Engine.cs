// Stand-in for the Unity player loop, which the start program and the tests drive: the scenes by
// name, the objects in the game, the frames with their touches, the Invoke calls and the scene
// loads.
using System;
using System.Collections.Generic;
using System.Linq;
using UnionAssets.FLE;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static Dictionary<Type, object> singletons = new Dictionary<Type, object>();
		private static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		private static List<Tuple<MonoBehaviour, string, float>> invokes = new List<Tuple<MonoBehaviour, string, float>>();
		private static float clock;
		private static string nextScene;
		private static bool building;
		private static bool inFrame;

		/// <summary>
		/// The last scene loaded.
		/// </summary>
		public static string LoadedScene { get; private set; }

		/// <summary>
		/// The objects in the game now.
		/// </summary>
		public static GameObject[] Objects { get { return objects.ToArray(); } }

		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;
		}

		/// <summary>
		/// An object kept out of the game until Instantiate copies it in.
		/// </summary>
		public static GameObject Prefab(string name)
		{
			return new GameObject(name, false);
		}

		/// <summary>
		/// One frame: Start for the behaviours that have not started, the frame's input, Update,
		/// the Invoke calls that are due, then the scene load asked for during the frame.
		/// </summary>
		public static void Step(float deltaTime, Touch[] touches, Action input)
		{
			inFrame = true;
			Time.deltaTime = deltaTime;
			clock += deltaTime;
			Input.touches = touches;
			foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started))
			{
				if (IsRunning(behaviour))
				{
					behaviour.started = true;
					behaviour.Call("Start");
				}
			}
			if (input != null)
			{
				input();
			}
			foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.started))
			{
				if (IsRunning(behaviour))
				{
					behaviour.Call("Update");
				}
			}
			foreach (Tuple<MonoBehaviour, string, float> call in invokes.Where(c => c.Item3 <= clock).ToList())
			{
				invokes.Remove(call);
				if (!call.Item1.gameObject.destroyed)
				{
					call.Item1.Call(call.Item2);
				}
			}
			Input.touches = new Touch[0];
			inFrame = false;
			if (nextScene != null)
			{
				string name = nextScene;
				nextScene = null;
				Load(name);
			}
		}

		/// <summary>
		/// Starts the game afresh: no objects, scenes, calls, listeners, sign-in or dialog left, and
		/// PlayerPrefs empty.
		/// </summary>
		public static void Reset()
		{
			foreach (GameObject o in objects.ToList())
			{
				Destroy(o);
			}
			scenes.Clear();
			invokes.Clear();
			singletons.Clear();
			clock = 0;
			nextScene = null;
			LoadedScene = null;
			PlayerPrefs.DeleteAll();
			AudioListener.paused = false;
			Application.platform = RuntimePlatform.LinuxPlayer;
			UICamera.genericEventHandler = null;
			UICamera.currentTouch = null;
			AndroidPopUp.open = null;
		}

		/// <summary>
		/// Takes effect at the end of the frame, or at once between frames.
		/// </summary>
		internal static void LoadLevel(string name)
		{
			if (inFrame)
			{
				nextScene = name;
			}
			else
			{
				Load(name);
			}
		}

		private static void Load(string name)
		{
			foreach (GameObject o in objects.Where(o => o.transform.parent == null && !o.kept).ToList())
			{
				Destroy(o);
			}
			LoadedScene = name;
			Console.WriteLine("scene " + name + " loaded");
			Action build;
			if (scenes.TryGetValue(name, out build))
			{
				building = true;
				build();
				building = false;
				foreach (GameObject o in objects.ToList())
				{
					o.components.ToList().ForEach(Awake);
				}
			}
		}

		internal static void Enter(GameObject o)
		{
			o.inGame = true;
			objects.Add(o);
			o.components.ToList().ForEach(Awake);
		}

		/// <summary>
		/// Once for each behaviour, when its object is in the game and its scene is built.
		/// </summary>
		internal static void Awake(Component component)
		{
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (!building && behaviour != null && !behaviour.awoken)
			{
				behaviour.awoken = true;
				behaviour.Call("Awake");
			}
		}

		internal static void Destroy(GameObject target)
		{
			foreach (GameObject o in target.Tree().Where(o => !o.destroyed))
			{
				o.destroyed = true;
				objects.Remove(o);
				foreach (MonoBehaviour behaviour in o.components.OfType<MonoBehaviour>().Where(b => b.awoken))
				{
					behaviour.Call("OnDestroy");
				}
			}
		}

		internal static void Invoke(MonoBehaviour target, string methodName, float time)
		{
			invokes.Add(Tuple.Create(target, methodName, clock + time));
		}

		// Each is checked again when its turn comes: those before it may stop it.
		private static List<MonoBehaviour> Behaviours()
		{
			return objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
		}

		private static bool IsRunning(MonoBehaviour behaviour)
		{
			return behaviour.enabled && !behaviour.gameObject.destroyed && behaviour.gameObject.activeInHierarchy;
		}
	}
}
