// Stand-in for the Unity engine: immediate-mode GUI. Buttons answer a finished tap; every control is
// recorded with its style name and rectangle so a host can list what the screen shows.
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUIStyleState
	{
		public Texture2D background;
	}

	public class GUIStyle
	{
		public string name = "";
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyle() { }
		public GUIStyle(GUIStyle other)
		{
			name = other.name;
			normal = new GUIStyleState { background = other.normal.background };
		}
	}

	public static class GUI
	{
		/// <summary>Host: one control drawn in the last frame.</summary>
		public class Control
		{
			public string kind, style;
			public Rect rect;
		}

		public static Color color = Color.white;
		static Vector2[] tap;
		/// <summary>Host: the controls drawn in the latest frame, in drawing order.</summary>
		public static List<Control> controls = new List<Control>();

		internal static void BeginFrame(Vector2[] finishedTap)
		{
			tap = finishedTap;
			controls = new List<Control>();
		}

		static void Record(string kind, Rect rect, string style)
		{
			controls.Add(new Control { kind = kind, style = style, rect = rect });
		}

		/// <summary>True in the frame a tap pressed and released inside the rect; the first such button takes it.</summary>
		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Record("button", position, style.name);
			if (tap == null || !position.Contains(tap[0]) || !position.Contains(tap[1])) return false;
			tap = null;
			return true;
		}

		public static void Label(Rect position, string text, GUIStyle style) { Record("label", position, style.name); }

		public static void DrawTexture(Rect position, Texture image) { Record("texture", position, image != null ? image.name : ""); }
	}
}
