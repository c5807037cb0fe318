using System;

static class Program
{
	/// <summary>Reads device commands from standard input; PROGRESS_FILE names the saved-progress file.</summary>
	static void Main()
	{
		Host.Run(Console.In, Console.WriteLine, Environment.GetEnvironmentVariable("PROGRESS_FILE") ?? "progress.prefs");
	}
}
