// Stand-in for the Unity engine: the player loop. Scene loads, Awake/Start/Update/OnGUI in creation
// order, Invoke, delayed Destroy, Instantiate's copy and the serializer's defaults. The members marked
// "host" are what a host program (standing in for Unity's player) uses to drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal class PendingInvoke { public MonoBehaviour target; public string method; public float due; }

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Object> pendingDestroy = new List<Object>();
		internal static List<PendingInvoke> invokes = new List<PendingInvoke>();
		internal static bool sceneReady = true;
		internal static string pendingLevel;

		/// <summary>Host: builds the objects of a scene by name (the scene's setup).</summary>
		public static Action<string> sceneBuilder;
		/// <summary>Host: the scenes in the build, by index (Application.loadedLevel).</summary>
		public static List<string> levels = new List<string>();
		/// <summary>Host: receives each line the player prints (scene, sound, error, quit).</summary>
		public static Action<string> output = Console.WriteLine;
		/// <summary>Host: fixed frame step in seconds.</summary>
		public static float frameStep = 1f / 30f;
		public static bool quitRequested;

		/// <summary>Host: a fresh player, as a new start of the program; game time keeps running on.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) DestroyNow(go);
			objects.Clear();
			behaviours.Clear();
			pendingDestroy.Clear();
			invokes.Clear();
			pendingLevel = null;
			quitRequested = false;
			sceneReady = true;
			Time.timeScale = 1;
			Input.Clear();
			GUI.color = Color.white;
			RenderSettings.ambientLight = new Color(0.2f, 0.2f, 0.2f);
			PlayerPrefs.Reload();
		}

		internal static void Print(string line) { if (output != null) output(line); }

		/// <summary>Host: loads a scene at once: everything not kept is destroyed, then the scene is built and awoken.</summary>
		public static void LoadScene(string name)
		{
			foreach (GameObject go in objects.ToArray())
				if (go && !go.transform.root.gameObject.keep) DestroyNow(go);
			invokes.RemoveAll(i => !i.target);
			Application.loadedLevel = levels.IndexOf(name);
			Print("scene " + name);
			sceneReady = false;
			try { sceneBuilder(name); }
			finally { sceneReady = true; }
			foreach (MonoBehaviour b in behaviours.ToArray()) AwakeBehaviour(b);
		}

		/// <summary>Host: runs one frame with the input already set on Input.</summary>
		public static void Step()
		{
			Time.Advance(frameStep);
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (Runs(b) && !b.started) { b.started = true; Call(b, "Start"); }
			// Only Update runs in the frame loop. This stub never calls LateUpdate or FixedUpdate,
			// whereas Unity calls them on enabled behaviours.
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (Runs(b) && b.started) Call(b, "Update");
			foreach (PendingInvoke i in invokes.ToArray())
			{
				if (!i.target) { invokes.Remove(i); continue; }
				if (i.due > Time.time) continue;
				invokes.Remove(i);
				Call(i.target, i.method);
			}
			GUI.BeginFrame(Input.FinishedTap());
			// OnGUI is called once per frame here. Unity calls it several times per frame, once
			// for each GUI event such as layout, repaint and input.
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (Runs(b) && b.started) Call(b, "OnGUI");
			EndFrame();
		}

		static void EndFrame()
		{
			foreach (Object o in pendingDestroy.ToArray()) DestroyNow(o);
			pendingDestroy.Clear();
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadScene(level);
			}
		}

		/// <summary>Host: the app goes to the background (true) or comes back (false).</summary>
		public static void ApplicationPause(bool pause)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (Runs(b)) Call(b, "OnApplicationPause", pause);
		}

		static bool Runs(MonoBehaviour b) { return b && b.enabled && b.gameObject.active && b.awoken; }

		internal static void AwakeObject(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour) AwakeBehaviour((MonoBehaviour)c);
		}

		static void AwakeBehaviour(MonoBehaviour b)
		{
			if (!b || b.awoken || !b.gameObject.active) return;
			b.awoken = true;
			Call(b, "Awake");
		}

		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		internal static void Call(MonoBehaviour b, string name, params object[] args)
		{
			Type type = b.GetType();
			string key = type.FullName + "." + name;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m))
			{
				for (Type t = type; t != null && m == null; t = t.BaseType)
					foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (candidate.Name == name && candidate.GetParameters().Length == args.Length) { m = candidate; break; }
				methods[key] = m;
			}
			if (m == null) return;
			try { m.Invoke(b, args); }
			catch (TargetInvocationException e)
			{
				Exception inner = e.InnerException;
				Print("exception " + inner.GetType().Name + ": " + inner.Message + " in " + type.Name + "." + name);
				if (Environment.GetEnvironmentVariable("UNITY_STUB_TRACE") != null) Console.Error.WriteLine(inner);
			}
		}

		static void DestroyNow(Object o)
		{
			if (!o) return;
			GameObject go = o as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) DestroyNow(c);
				go.destroyed = true;
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				objects.Remove(go);
				return;
			}
			Component comp = (Component)o;
			MonoBehaviour b = comp as MonoBehaviour;
			if (b != null && b.awoken) Call(b, "OnDestroy");
			comp.destroyed = true;
			comp.gameObject.components.Remove(comp);
			if (b != null) behaviours.Remove(b);
		}

		/// <summary>Unity's serializer never leaves a public array, list or GUIStyle null.</summary>
		internal static void ApplySerializedDefaults(Component c)
		{
			if (!(c is MonoBehaviour)) return;
			// Only public fields of array, List<> or GUIStyle type are filled here. Unity's
			// serializer also fills private [SerializeField] fields, turns a null public string
			// into an empty one, and creates instances of [Serializable] classes held in fields.
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (f.GetValue(c) != null) continue;
				Type t = f.FieldType;
				if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(t));
				else if (t == typeof(GUIStyle)) f.SetValue(c, new GUIStyle { name = f.Name });
			}
		}

		/// <summary>Instantiate: the hierarchy with its components; references inside it point at the copies.</summary>
		internal static GameObject Copy(GameObject source)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(new ReferenceComparer());
			List<GameObject> copies = new List<GameObject>();
			bool wasReady = sceneReady;
			sceneReady = false;
			GameObject root = CopyObjects(source, null, map, copies);
			foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
			sceneReady = wasReady;
			if (sceneReady)
				foreach (GameObject go in copies) if (go.active) AwakeObject(go);
			return root;
		}

		static GameObject CopyObjects(GameObject source, Transform parent, Dictionary<Object, Object> map, List<GameObject> copies)
		{
			GameObject go = new GameObject(parent == null ? source.name + "(Clone)" : source.name);
			go.activeSelf = source.activeSelf;
			map[source] = go;
			map[source.transform] = go.transform;
			copies.Add(go);
			go.transform.parent = parent;
			// The copy's root stands where the original stands in the world; children keep their local place.
			bool root = parent == null;
			go.transform.localPosition = root ? source.transform.position : source.transform.localPosition;
			go.transform.localRotation = root ? source.transform.rotation : source.transform.localRotation;
			go.transform.localScale = root ? source.transform.lossyScale : source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType());
				copy.gameObject = go;
				copy.name = go.name;
				go.components.Add(copy);
				if (copy is MonoBehaviour) behaviours.Add((MonoBehaviour)copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children) CopyObjects(child.gameObject, go.transform, map, copies);
			return go;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			bool engineType = from.GetType().Assembly == typeof(Engine).Assembly;
			// For behaviours outside this assembly only public fields are copied, including public
			// [NonSerialized] ones. Unity's Instantiate instead copies what it serializes: it also
			// copies private [SerializeField] fields and leaves [NonSerialized] fields uncopied.
			BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | (engineType ? BindingFlags.NonPublic : 0);
			for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(flags | BindingFlags.DeclaredOnly))
				{
					if (f.Name == "awoken" || f.Name == "started") continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			Renderer r = to as Renderer;
			if (r != null && r.ownMaterial != null) r.ownMaterial = new Material(r.ownMaterial);
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value == null) return null;
			if (value is GUIStyle) return new GUIStyle((GUIStyle)value);
			Object o = value as Object;
			if (o != null)
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Array array = value as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			Type t = value.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value) list.Add(CopyValue(item, map));
				return list;
			}
			// Any other reference, such as an instance of a [Serializable] plain class, ends up
			// shared between the original and the copy here. Unity's Instantiate gives the copy
			// its own instance.
			return value;
		}

		class ReferenceComparer : IEqualityComparer<Object>
		{
			public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(Object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
		}
	}
}
