/*
 * Drives the engine from text commands. Start points all output at the given writer, resets the
 * engine, fixes the random seed, the 480 by 800 screen and the 1/30 frame step, registers the
 * scene names and builder, loads Menu and runs one frame. Run passes each input line to Do until
 * input ends or a quit is requested. Each command becomes a series of frames through Frame, which
 * sets that frame's input and steps the engine once; look, gui and inspect print state instead.
 * Command coordinates have y pointing down; touches are flipped to y up.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Plays Unity's player and the phone: starts at Menu, runs the frames and turns each command line
/// into touches, keys and waits, printing what the game shows and plays.
/// </summary>
public static class Host
{
	/// <summary>
	/// One frame step, so Frames gives 1 for a tap: a Began frame, an Ended frame, then an empty
	/// frame.
	/// </summary>
	const float TapSeconds = 1f / 30f;
	/// <summary>
	/// Set by Start and used by every printing command, so Start must run before Do.
	/// </summary>
	static Action<string> print;

	public static void Run(TextReader input, Action<string> output, string progressFile)
	{
		Start(output, progressFile);
		string line;
		while (!Engine.quitRequested && (line = input.ReadLine()) != null) Do(line);
	}

	/// <summary>A new start of the program at the Menu scene.</summary>
	public static void Start(Action<string> output, string progressFile)
	{
		print = output;
		PlayerPrefs.filePath = progressFile;
		Engine.output = output;
		Engine.Reset();
		// A fixed seed makes the same input give the same run.
		UnityEngine.Random.seed = 7;
		Screen.width = 480;
		Screen.height = 800;
		Engine.frameStep = 1f / 30f;
		Engine.levels = Scenes.Names();
		Engine.sceneBuilder = Scenes.Build;
		Engine.LoadScene("Menu");
		// One step lets Menu run its first frame before the first command.
		Engine.Step();
	}

	/// <summary>One command line; '#' starts a comment.</summary>
	public static void Do(string line)
	{
		int hash = line.IndexOf('#');
		// Text from '#' onward is dropped, so a line holding only a comment yields no words and is
		// ignored.
		if (hash >= 0) line = line.Substring(0, hash);
		string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || Engine.quitRequested) return;
		// Bad numbers, missing words and unknown key names print "bad command"; any other
		// exception propagates.
		try { Command(words); }
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
		{
			print("bad command: " + line.Trim());
		}
	}

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static void Command(string[] w)
	{
		switch (w[0])
		{
			case "tap": Gesture(new[] { new Vector2(F(w[1]), F(w[2])) }, new[] { new Vector2(F(w[1]), F(w[2])) }, TapSeconds); break;
			case "press": Press(w[1]); break;
			// With no duration given, the swipe takes 0.3 seconds, which is 9 frames.
			case "swipe": Gesture(new[] { new Vector2(F(w[1]), F(w[2])) }, new[] { new Vector2(F(w[3]), F(w[4])) }, w.Length > 5 ? F(w[5]) : 0.3f); break;
			case "hold": Gesture(new[] { new Vector2(F(w[1]), F(w[2])) }, new[] { new Vector2(F(w[1]), F(w[2])) }, F(w[3])); break;
			case "two":
				// The same array serves as start and end, so both fingers stay still for the given
				// seconds.
				Vector2[] points = { new Vector2(F(w[1]), F(w[2])), new Vector2(F(w[3]), F(w[4])) };
				Gesture(points, points, F(w[5]));
				break;
			case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); break;
			case "wait": Wait(F(w[1])); break;
			case "suspend": Engine.ApplicationPause(true); Frame(null); break;
			case "resume": Engine.ApplicationPause(false); Frame(null); break;
			// Scene names can contain spaces, such as "ScrollingLevel 3", so the remaining words
			// are joined back together; two frames then run.
			case "load": Application.LoadLevel(string.Join(" ", w, 1, w.Length - 1)); Frame(null); Frame(null); break;
			case "look": Look(); break;
			case "gui": foreach (GUI.Control c in GUI.controls) print(c.kind + " " + c.style + " " + Numbers(c.rect.x, c.rect.y, c.rect.width, c.rect.height)); break;
			case "inspect": Inspect(w[1]); break;
			case "quit": Application.Quit(); break;
			default: print("unknown command: " + w[0]); break;
		}
	}

	static string Numbers(params float[] values)
	{
		string[] parts = new string[values.Length];
		// Math.Round rounds halves to even, so 2.5 prints as 2 and 3.5 as 4.
		for (int i = 0; i < values.Length; i++) parts[i] = Math.Round(values[i]).ToString(CultureInfo.InvariantCulture);
		return string.Join(" ", parts);
	}

	static void Frame(Touch[] touches)
	{
		Frame(touches, null, null);
	}

	static void Frame(Touch[] touches, KeyCode[] down, KeyCode[] up)
	{
		// Once a quit is requested, no further frames run.
		if (Engine.quitRequested) return;
		Input.SetFrame(touches, down, up);
		Engine.Step();
	}

	static void Wait(float seconds)
	{
		int frames = Frames(seconds);
		for (int i = 0; i < frames; i++) Frame(null);
	}

	/// <summary>
	/// Always at least one frame: wait 0 still steps once, and wait 0.5 gives 15 frames.
	/// </summary>
	static int Frames(float seconds) { return Math.Max(1, (int)Math.Round(seconds / Engine.frameStep)); }

	/// <summary>Fingers go down at the start points, move in straight lines to the end points over the time, then lift.</summary>
	static void Gesture(Vector2[] from, Vector2[] to, float seconds)
	{
		int frames = Frames(seconds);
		Vector2[] last = new Vector2[from.Length];
		// Runs frames + 1 touch frames; a 1-second hold gives 31, with Began first, Ended last and
		// 29 stationary frames between.
		for (int f = 0; f <= frames; f++)
		{
			Touch[] touches = new Touch[from.Length];
			for (int i = 0; i < from.Length; i++)
			{
				// frames is at least 1, so the fraction never divides by zero.
				Vector2 gui = Vector2.Lerp(from[i], to[i], (float)f / frames);
				// GUI y runs downward and touch y upward: on the 800-high screen, y 100 becomes
				// 700.
				Vector2 pos = new Vector2(gui.x, Screen.height - gui.y);
				touches[i] = new Touch
				{
					fingerId = i,
					position = pos,
					deltaPosition = f == 0 ? Vector2.zero : pos - last[i],
					deltaTime = Engine.frameStep,
					tapCount = 1,
					phase = f == 0 ? TouchPhase.Began : f == frames ? TouchPhase.Ended : pos == last[i] ? TouchPhase.Stationary : TouchPhase.Moved
				};
				last[i] = pos;
			}
			Frame(touches);
		}
		// A trailing frame with no touches follows the lift.
		Frame(null);
	}

	static void Key(KeyCode key)
	{
		// The key goes down in one frame, up in the next, then an empty frame runs.
		Frame(null, new[] { key }, null);
		Frame(null, null, new[] { key });
		Frame(null);
	}

	static void Press(string style)
	{
		GUI.Control found = null;
		foreach (GUI.Control c in GUI.controls)
			if (c.kind == "button" && c.style == style) found = c;
		if (found == null)
		{
			print("no button " + style);
			return;
		}
		// The rect centre is in GUI coordinates, as a tap command's are.
		Vector2 centre = found.rect.center;
		Gesture(new[] { centre }, new[] { centre }, TapSeconds);
	}

	static void Look()
	{
		Camera cam = Camera.main;
		foreach (Renderer r in UnityEngine.Object.FindObjectsOfType<Renderer>())
		{
			if (!r.enabled) continue;
			Vector3 p = cam.WorldToScreenPoint(r.transform.position);
			// The screen y is flipped back to the downward convention the commands use.
			print(r.gameObject.name + " " + Numbers(p.x, Screen.height - p.y));
		}
	}

	static void Inspect(string typeName)
	{
		foreach (MonoBehaviour b in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
		{
			// Matches by short type name and prints only the first object found.
			if (b.GetType().Name != typeName) continue;
			foreach (FieldInfo f in b.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
				print(f.Name + " = " + Show(f.GetValue(b)));
			return;
		}
		print("no active " + typeName);
	}

	static string Show(object value)
	{
		if (value == null) return "null";
		UnityEngine.Object o = value as UnityEngine.Object;
		// The reference test catches any engine object, and its bool check then picks between its
		// name and "null".
		if (!ReferenceEquals(o, null)) return o ? o.name : "null";
		if (value is GUIStyle) return ((GUIStyle)value).name;
		// Collections print only their count, so a five-element array shows as [5].
		if (value is System.Collections.ICollection) return "[" + ((System.Collections.ICollection)value).Count + "]";
		// Floats show up to three decimals: 1.23456 prints as 1.235.
		if (value is float) return ((float)value).ToString("0.###", CultureInfo.InvariantCulture);
		return value.ToString();
	}
}
