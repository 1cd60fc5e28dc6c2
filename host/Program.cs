// The start: a console program that stands in for the engine's player. It registers the game's scenes, loads scene 0,
// runs the frame loop and reads the player's touches as typed commands, one a line, from the keyboard or a file.
using System;

public static class Program
{
	public static int Main(string[] args)
	{
		string data = "savedata";
		int seed = 1;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--data") data = args[i + 1];
			else if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
			else { Console.Error.WriteLine("usage: Host [--data DIR] [--seed N]"); return 2; }
		}
		var host = new GameHost(data, seed);
		host.Start();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string answer = host.Execute(line);
			if (answer.Length > 0) Console.WriteLine(answer);
			if (host.Quit) break;
		}
		return 0;
	}
}
