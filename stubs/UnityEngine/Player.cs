// Stand-in for the Unity engine: time, screen, application, saved preferences and random numbers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		/// <summary>At 0 game time stands still, while Update and OnGUI still run.</summary>
		public static float timeScale = 1;

		internal static void Advance(float step)
		{
			deltaTime = step * timeScale;
			time += deltaTime;
		}
	}

	public static class Screen
	{
		public static int width = 480;
		public static int height = 800;
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; }

		/// <summary>Takes effect at the end of the frame; an unknown name is reported and nothing loads.</summary>
		public static void LoadLevel(string name)
		{
			if (!Engine.levels.Contains(name))
			{
				Engine.Print("error: Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			Engine.pendingLevel = name;
		}

		public static void LoadLevel(int index)
		{
			if (index < 0 || index >= Engine.levels.Count)
			{
				Engine.Print("error: Level " + index + " couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			Engine.pendingLevel = Engine.levels[index];
		}

		public static void Quit()
		{
			if (Engine.quitRequested) return;
			Engine.quitRequested = true;
			PlayerPrefs.Save();
			Engine.Print("quit");
		}
	}

	/// <summary>Kept in a file, one "key=value" a line, so progress survives a restart.</summary>
	public static class PlayerPrefs
	{
		/// <summary>Host: where the preferences are kept.</summary>
		public static string filePath = "progress.prefs";
		static Dictionary<string, int> values;

		static Dictionary<string, int> Values
		{
			get
			{
				if (values == null) Reload();
				return values;
			}
		}

		internal static void Reload()
		{
			values = new Dictionary<string, int>();
			if (!File.Exists(filePath)) return;
			foreach (string line in File.ReadAllLines(filePath))
			{
				int eq = line.LastIndexOf('=');
				int v;
				if (eq > 0 && int.TryParse(line.Substring(eq + 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out v))
					values[line.Substring(0, eq)] = v;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static int GetInt(string key) { int v; return Values.TryGetValue(key, out v) ? v : 0; }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void DeleteAll() { Values.Clear(); }

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, int> pair in Values) lines.Add(pair.Key + "=" + pair.Value.ToString(CultureInfo.InvariantCulture));
			File.WriteAllLines(filePath, lines);
		}
	}

	public static class Random
	{
		static System.Random generator = new System.Random(0);

		/// <summary>Host and tests: seeds the generator so runs repeat.</summary>
		public static int seed { set { generator = new System.Random(value); } }

		public static float value { get { return (float)generator.NextDouble(); } }
		/// <summary>The maximum is exclusive for integers; max equal to min gives min.</summary>
		public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }
		/// <summary>Both ends inclusive for floats.</summary>
		public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }

		public static Vector3 onUnitSphere
		{
			get
			{
				float z = Range(-1f, 1f), a = Range(0f, 2 * Mathf.PI), r = Mathf.Sqrt(1 - z * z);
				return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), z);
			}
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				float a = Range(0f, 2 * Mathf.PI), r = Mathf.Sqrt(value);
				return new Vector2(r * Mathf.Cos(a), r * Mathf.Sin(a));
			}
		}
	}
}
