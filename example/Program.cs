// The start: plays the Unity player for the game. Options: --scene <first scene> (Game), --data <persistentDataPath>,
// --seed <random seed>. Reads commands from standard input, one a line, and quits at the end of its input.
using System;
using System.IO;

public static class Program
{
	public static int Main(string[] args)
	{
		string scene = "Game";
		string data = Path.Combine(Path.GetTempPath(), "rpsrunner-data");
		int seed = 0;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			switch (args[i])
			{
				case "--scene": scene = args[i + 1]; break;
				case "--data": data = args[i + 1]; break;
				case "--seed": seed = int.Parse(args[i + 1]); break;
				default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
			}
		}
		Player player = new Player(Console.Out, data, seed);
		player.Start(scene);
		string line;
		while ((line = Console.ReadLine()) != null && player.Execute(line)) { }
		player.Stop();
		return 0;
	}
}
