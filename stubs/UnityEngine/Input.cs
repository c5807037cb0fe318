// Stand-in for the Unity engine: the phone's touches and keys, as Input reports them for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { Escape, T, Space }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public float deltaTime;
		public int tapCount;
		public TouchPhase phase;
	}

	public static class Input
	{
		static Touch[] current = new Touch[0];
		static List<KeyCode> down = new List<KeyCode>(), up = new List<KeyCode>();
		static Dictionary<int, Vector2> pressedAt = new Dictionary<int, Vector2>();
		static Vector3 lastMouse;

		public static Touch[] touches { get { return (Touch[])current.Clone(); } }
		public static int touchCount { get { return current.Length; } }
		public static Touch GetTouch(int index) { return current[index]; }

		/// <summary>The first touch drives the mouse, as on a phone.</summary>
		public static Vector3 mousePosition { get { return lastMouse; } }
		public static bool GetMouseButton(int button) { return button == 0 && current.Length > 0 && current[0].phase != TouchPhase.Ended && current[0].phase != TouchPhase.Canceled; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && current.Length > 0 && current[0].phase == TouchPhase.Began; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && current.Length > 0 && current[0].phase == TouchPhase.Ended; }

		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

		/// <summary>Host: the touches and key changes of the next frame (bottom-left origin).</summary>
		public static void SetFrame(Touch[] frameTouches, KeyCode[] keysDown, KeyCode[] keysUp)
		{
			current = frameTouches ?? new Touch[0];
			down = new List<KeyCode>(keysDown ?? new KeyCode[0]);
			up = new List<KeyCode>(keysUp ?? new KeyCode[0]);
			if (current.Length > 0) lastMouse = current[0].position;
			foreach (Touch t in current)
				if (t.phase == TouchPhase.Began) pressedAt[t.fingerId] = t.position;
		}

		internal static void Clear() { SetFrame(null, null, null); pressedAt.Clear(); }

		/// <summary>A touch that ends this frame, as press and release points in GUI coordinates (top-left origin).</summary>
		internal static Vector2[] FinishedTap()
		{
			foreach (Touch t in current)
			{
				Vector2 from;
				if (t.phase != TouchPhase.Ended || !pressedAt.TryGetValue(t.fingerId, out from)) continue;
				return new Vector2[] { new Vector2(from.x, Screen.height - from.y), new Vector2(t.position.x, Screen.height - t.position.y) };
			}
			return null;
		}
	}
}
