// Starts the host on a fresh temporary save folder, for the tests to drive the game through its scenes and frames.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class TestHost
{
	/// <summary>A new save folder under the temporary folder.</summary>
	public static string NewDataPath()
	{
		string path = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(path);
		return path;
	}

	/// <summary>Starts the host on the given save folder (a new one when null) and runs it for a few seconds.</summary>
	public static GameHost Start(string dataPath = null, float seconds = 1)
	{
		var host = new GameHost(dataPath ?? NewDataPath(), 1);
		host.Start();
		host.Wait(seconds);
		return host;
	}

	/// <summary>Runs each command line in turn.</summary>
	public static string Run(this GameHost host, params string[] lines)
	{
		return string.Join("\n", lines.Select(host.Execute));
	}

	/// <summary>The text of a key in the sheets of the language in use; fails when no sheet has the key.</summary>
	public static string Text(string key, string sheets = "TUTORIALS")
	{
		string text = Language.Get(key, sheets);
		Assert.NotEqual(key, text);
		return text;
	}

	/// <summary>The texts of the keys (see Text).</summary>
	public static string[] Texts(params string[] keys)
	{
		return keys.Select(k => Text(k)).ToArray();
	}

	/// <summary>The lines that the game logged since the host started.</summary>
	public static string Log() { return string.Join("\n", Engine.log); }
}
