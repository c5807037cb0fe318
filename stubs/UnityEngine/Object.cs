// Stand-in for the Unity engine: objects, game objects, components and behaviours, with Unity 3's
// per-object active state, delayed Destroy and Instantiate's copy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's object model. A null or destroyed object tests false and compares equal to
	/// null. Destroy puts the object on a shared engine list. Each new game object registers with
	/// the engine and gets a transform as its first component. Object searches go through the
	/// registered objects in creation order and skip inactive ones.
	/// </summary>
	public class Object
	{
		public string name = "";
		internal bool destroyed;

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = !a, bn = !b;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy(Object obj) { if (obj) Engine.pendingDestroy.Add(obj); }

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component).gameObject;
			go.transform.root.gameObject.keep = true;
		}

		/// <summary>The components on active objects, in creation order.</summary>
		static IEnumerable<Component> ActiveComponents()
		{
			foreach (GameObject go in Engine.objects)
				if (go && go.active)
					foreach (Component c in go.components) if (c) yield return c;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Component c in ActiveComponents()) if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (Component c in ActiveComponents()) if (c is T) found.Add((T)c);
			return found.ToArray();
		}

		public static Object Instantiate(Object original)
		{
			GameObject source = original as GameObject ?? (original as Component).gameObject;
			GameObject copy = Engine.Copy(source);
			if (original is Component) return copy.GetComponent(original.GetType());
			return copy;
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeSelf = true;
		internal bool keep;
		public Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { name = name };
			transform.gameObject = this;
			components.Add(transform);
			Engine.objects.Add(this);
		}

		/// <summary>Unity 3: sets this object only; Awake runs on first activation.</summary>
		public bool active
		{
			get { return activeSelf; }
			set
			{
				activeSelf = value;
				if (value && Engine.sceneReady) Engine.AwakeObject(this);
			}
		}

		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach (Transform child in transform.children.ToArray()) child.gameObject.SetActiveRecursively(state);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			c.name = name;
			Engine.ApplySerializedDefaults(c);
			components.Add(c);
			if (c is MonoBehaviour) Engine.behaviours.Add((MonoBehaviour)c);
			if (Engine.sceneReady && active) Engine.AwakeObject(this);
			return c;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (c && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
		{
			List<T> found = new List<T>();
			Collect(found, includeInactive);
			return found.ToArray();
		}
		void Collect<T>(List<T> found, bool includeInactive) where T : Component
		{
			if (!includeInactive && !active) return;
			foreach (Component c in components) if (c && c is T) found.Add((T)c);
			foreach (Transform child in transform.children) child.gameObject.Collect(found, includeInactive);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component { return gameObject.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		/// <summary>Calls the named method after that much game time, even while the object is inactive.</summary>
		public void Invoke(string methodName, float time)
		{
			Engine.invokes.Add(new Engine.PendingInvoke { target = this, method = methodName, due = Time.time + time });
		}
	}
}
