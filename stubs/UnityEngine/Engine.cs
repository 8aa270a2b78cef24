// A plain stand-in for the Unity engine, which can't be had here. It holds only the members that src/ and
// the start call, and does their work in the small: a scene of objects, a frame loop and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The engine's own part: the scene's root objects and the frame loop that the start drives.</summary>
	public static class Host
	{
		public static readonly List<GameObject> Scene = new List<GameObject> ();
		internal static readonly List<Routine> routines = new List<Routine> ();
		static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour> ();
		internal static long now; // milliseconds since the first frame

		/// <summary>
		/// Runs frames of 20 ms for the given seconds. Each frame calls Start once on new behaviours, then
		/// Update, then resumes the coroutines that are due. Run (0) only calls Start.
		/// </summary>
		public static void Run (float seconds)
		{
			for (long end = now + Ms (seconds); ; ) {
				var behaviours = Scene.SelectMany (Active).SelectMany (o => o.components).OfType<MonoBehaviour> ().ToList ();
				foreach (var b in behaviours.Where (started.Add))
					Call (b, "Start");
				if (now >= end)
					return;
				now += 20;
				Time.deltaTime = 0.02f;
				foreach (var b in behaviours)
					Call (b, "Update");
				foreach (var r in routines.ToList ())
					if (!r.owner.gameObject.activeInHierarchy)
						routines.Remove (r);
					else if (now >= r.at)
						r.Step ();
			}
		}

		static void Call (MonoBehaviour b, string method)
			=> b.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke (b, null);

		internal static long Ms (float seconds) => (long) Math.Round (seconds * 1000.0);

		/// <summary>The object and its descendants, where they and their parents are active.</summary>
		internal static IEnumerable<GameObject> Active (GameObject o)
			=> o.activeSelf ? o.transform.children.SelectMany (c => Active (c.gameObject)).Prepend (o) : Enumerable.Empty<GameObject> ();
	}

	internal class Routine
	{
		internal MonoBehaviour owner;
		internal IEnumerator steps;
		internal long at;

		/// <summary>Runs the coroutine up to its next yield: a WaitForSeconds, or null for the next frame.</summary>
		internal void Step ()
		{
			if (!steps.MoveNext ())
				Host.routines.Remove (this);
			else
				at = Host.now + (steps.Current is WaitForSeconds wait ? Host.Ms (wait.seconds) : 1);
		}
	}

	public class GameObject
	{
		public string name;
		public string tag = "Untagged";
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component> ();

		public GameObject (string name)
		{
			this.name = name;
			transform = AddComponent<Transform> ();
		}

		public bool activeSelf { get; private set; } = true;

		public bool activeInHierarchy
			=> activeSelf && (transform.parent != null ? transform.parent.gameObject.activeInHierarchy : Host.Scene.Contains (this));

		public void SetActive (bool value) => activeSelf = value;

		public T AddComponent<T> () where T : Component, new ()
		{
			var component = new T { gameObject = this };
			components.Add (component);
			return component;
		}

		public T GetComponent<T> () => components.OfType<T> ().FirstOrDefault ();

		public T[] GetComponentsInChildren<T> () => Host.Active (this).SelectMany (o => o.components).OfType<T> ().ToArray ();

		public static GameObject FindGameObjectWithTag (string tag) => FindGameObjectsWithTag (tag).FirstOrDefault ();

		public static GameObject[] FindGameObjectsWithTag (string tag)
			=> Host.Scene.SelectMany (Host.Active).Where (o => o.tag == tag).ToArray ();
	}

	public class Component
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public T GetComponent<T> () => gameObject.GetComponent<T> ();

		internal Component Copy () => (Component) MemberwiseClone ();
	}

	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform> ();
		public Transform parent { get; private set; }
		public string name => gameObject.name;
		public int childCount => children.Count;

		public Transform GetChild (int index) => children [index];

		/// <summary>Moves the object under p, or to the scene's roots when p is null.</summary>
		public void SetParent (Transform p)
		{
			if (parent != null)
				parent.children.Remove (this);
			else
				Host.Scene.Remove (gameObject);
			parent = p;
			if (p != null)
				p.children.Add (this);
			else
				Host.Scene.Add (gameObject);
		}
	}

	public class MonoBehaviour : Component
	{
		/// <summary>Runs the coroutine at once up to its first yield; the frame loop resumes it.</summary>
		public void StartCoroutine (IEnumerator routine)
		{
			var r = new Routine { owner = this, steps = routine };
			Host.routines.Add (r);
			r.Step ();
		}

		/// <summary>Copies the object with its children and components into the scene.</summary>
		public static GameObject Instantiate (GameObject original)
		{
			var copy = new GameObject (original.name) { tag = original.tag };
			copy.SetActive (original.activeSelf);
			foreach (var c in original.components.Where (c => !(c is Transform))) {
				var component = c.Copy ();
				component.gameObject = copy;
				copy.components.Add (component);
			}
			foreach (var child in original.transform.children)
				Instantiate (child.gameObject).transform.SetParent (copy.transform);
			Host.Scene.Add (copy);
			return copy;
		}

		public static void Destroy (GameObject obj)
		{
			obj.transform.SetParent (null);
			Host.Scene.Remove (obj);
		}
	}

	/// <summary>Keeps the triggers that it was given, so that they can be seen.</summary>
	public class Animator : Component
	{
		public readonly List<string> triggers = new List<string> ();

		public void SetTrigger (string name) => triggers.Add (name);
	}

	public class Sprite
	{
		public string name;
	}

	public static class Resources
	{
		/// <summary>The sprite named after the file when the build output holds Resources/path.png, else null.</summary>
		public static T Load<T> (string path) where T : Sprite, new ()
			=> File.Exists (Path.Combine (AppContext.BaseDirectory, "Resources", path + ".png")) ? new T { name = Path.GetFileName (path) } : null;
	}

	public static class Random
	{
		public static int Range (int min, int max) => System.Random.Shared.Next (min, max);
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds (float seconds) => this.seconds = seconds;
	}

	public static class Debug
	{
		public static void Log (object message) => Console.Error.WriteLine (message);
	}

	/// <summary>Keeps its values in PlayerPrefs.txt, key=value a line, in the build output folder.</summary>
	public static class PlayerPrefs
	{
		static readonly string file = Path.Combine (AppContext.BaseDirectory, "PlayerPrefs.txt");
		static readonly Dictionary<string, int> values = File.Exists (file)
			? File.ReadAllLines (file).Select (l => l.Split ('=')).ToDictionary (p => p [0], p => int.Parse (p [1]))
			: new Dictionary<string, int> ();

		public static void SetInt (string key, int value) => values [key] = value;

		public static void Save () => File.WriteAllLines (file, values.Select (p => p.Key + "=" + p.Value));
	}
}
