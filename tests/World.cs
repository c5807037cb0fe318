using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh engine with the host's main camera and a temporary progress file, for tests that need no scene.</summary>
static class World
{
	public static void Fresh()
	{
		PlayerPrefs.filePath = Path.GetTempFileName();
		Engine.output = null;
		Engine.Reset();
		Random.seed = 1;
		GameObject cam = new GameObject("Main Camera");
		Camera c = cam.AddComponent<Camera>();
		c.orthographicSize = 8;
		cam.transform.position = new Vector3(0, 20, 0);
		cam.transform.rotation = Quaternion.Euler(90, 180, 0);
	}

	public static void Near(Vector2 expected, Vector2 actual)
	{
		Xunit.Assert.True((expected - actual).magnitude < 0.01f, "expected " + expected + ", got " + actual);
	}

	/// <summary>The first component of that type on an active object.</summary>
	public static T Find<T>() where T : Component
	{
		return (T)Object.FindObjectOfType(typeof(T));
	}

	public static T Add<T>(string name) where T : Component
	{
		return new GameObject(name).AddComponent<T>();
	}
}

/// <summary>The phone through the host: each Start is a new start of the program on the same progress file.</summary>
class Phone
{
	public readonly string progressFile = Path.GetTempFileName();
	System.Text.StringBuilder printed = new System.Text.StringBuilder();
	int seen;

	public Phone() { File.Delete(progressFile); }

	/// <summary>Starts the program at Menu and runs the commands; returns what was printed.</summary>
	public string Start(params string[] commands)
	{
		printed.Clear();
		seen = 0;
		Host.Start(line => printed.AppendLine(line), progressFile);
		Do(commands);
		return printed.ToString();
	}

	/// <summary>A new game, then the level opened directly; returns what was printed.</summary>
	public string StartLevel(int number)
	{
		return Start("press newGameButton", "press normalGameButton", "load ScrollingLevel " + number);
	}

	/// <summary>Runs more commands; returns what was printed since the last call.</summary>
	public string Do(params string[] commands)
	{
		foreach (string command in commands) Host.Do(command);
		string text = printed.ToString(seen, printed.Length - seen);
		seen = printed.Length;
		return text;
	}

	public string Gui() { return Do("gui"); }
}
