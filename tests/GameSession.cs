using System;
using System.IO;
using UnityEngine;

// Boots the game on the engine stand-in, as the example does, in a data folder of its own.
public sealed class GameSession : IDisposable
{
	public readonly StringWriter Output = new StringWriter();
	public readonly string DataPath;
	public readonly Player Player;

	public GameSession(string scene = "Game", int seed = 1, string dataPath = null)
	{
		// A GUID gives each session a folder of its own, so saved data is shared only when a
		// dataPath is passed in.
		DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "rpsrunner-test-" + Guid.NewGuid().ToString("N"));
		Player = new Player(Output, DataPath, seed);
		Player.Start(scene);
	}

	/// <summary>Runs the commands and returns what they printed.</summary>
	public string Run(params string[] commands)
	{
		// The buffer is cleared first, so Run returns only what these commands printed.
		Output.GetStringBuilder().Clear();
		foreach (string command in commands) Player.Execute(command);
		return Output.ToString();
	}

	public static UserProfile Self { get { return Service.Get<ProfileService>().Self; } }

	public void Dispose()
	{
		Player.Stop();
		Host.Reset(DataPath);
	}
}
