// The host's commands: tap, touch, drag, wait, look, signin and quit, each run over the engine's frames.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public class GameHost
{
	readonly string _dataPath;
	readonly int _seed;

	public GameHost(string dataPath, int seed)
	{
		_dataPath = dataPath;
		_seed = seed;
	}

	/// <summary>True once the quit command has run.</summary>
	public bool Quit { get; private set; }

	/// <summary>Resets the engine, registers the scenes and loads scene 0.</summary>
	public void Start()
	{
		Engine.Reset();
		HostInput.Clear();
		ResetStatics();
		System.IO.Directory.CreateDirectory(_dataPath);
		Application.persistentDataPath = _dataPath;
		SocialSystem.Reset();
		UnityEngine.Random.seed = _seed;
		Scenes.Register();
		Application.LoadLevel(0);
		Engine.Step();
	}

	/// <summary>
	/// Sets the game's static fields back to their first values, as a new process of the player would have them, so that
	/// a host started again in the same process (the tests) starts the game afresh.
	/// </summary>
	static void ResetStatics()
	{
		foreach (Type type in typeof(GamePreparation).Assembly.GetTypes())
		{
			if (type.IsGenericTypeDefinition || type.Name.Contains("<")) continue;
			foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
			if (type.TypeInitializer != null) RunTypeInitializer(type);
		}
	}

	/// <summary>Runs a type's static constructor again (reflection's Invoke does not run one that has already run).</summary>
	static void RunTypeInitializer(Type type)
	{
		var method = new System.Reflection.Emit.DynamicMethod("cctor", null, Type.EmptyTypes, type.Module, true);
		System.Reflection.Emit.ILGenerator il = method.GetILGenerator();
		il.Emit(System.Reflection.Emit.OpCodes.Call, type.TypeInitializer);
		il.Emit(System.Reflection.Emit.OpCodes.Ret);
		((System.Action)method.CreateDelegate(typeof(System.Action)))();
	}

	/// <summary>Runs frames for the given seconds.</summary>
	public void Wait(float seconds)
	{
		for (int i = Mathf.CeilToInt(seconds / Engine.FrameTime - 1e-3f); i > 0; i--) Engine.Step();
	}

	/// <summary>Runs one command line; returns what it answers beside the game's log (the look listing, or an error).</summary>
	public string Execute(string line)
	{
		string[] w = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return "";
		try
		{
			switch (w[0])
			{
				case "tap":
					tk2dUIItem item = FindItem(line.Trim().Substring(4).Trim());
					if (item == null) return "no such item: " + line.Trim().Substring(4).Trim();
					item.SimulateClick();
					Engine.Step();
					return "";
				case "touch":
					HostInput.Press(new Vector2(F(w[1]), F(w[2])));
					Engine.Step();
					HostInput.Release();
					Engine.Step();
					return "";
				case "drag":
					Vector2 from = new Vector2(F(w[1]), F(w[2])), to = new Vector2(F(w[3]), F(w[4]));
					HostInput.Press(from);
					Engine.Step();
					for (int i = 1; i <= 10; i++)
					{
						HostInput.Move(Vector2.Lerp(from, to, i / 10f));
						Engine.Step();
					}
					HostInput.Release();
					Engine.Step();
					return "";
				case "wait":
					Wait(F(w[1]));
					return "";
				case "look":
					return Look();
				case "signin":
					SocialSystem.Authenticate(true);
					Engine.Step();
					return "";
				case "quit":
					Engine.Quit();
					Quit = true;
					return "";
			}
		}
		catch (IndexOutOfRangeException) { }
		catch (FormatException) { }
		return "commands: tap NAME | touch X Y | drag X1 Y1 X2 Y2 | wait SECONDS | look | signin | quit";
	}

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>The active, enabled UI items, in scene order.</summary>
	public static List<tk2dUIItem> Items()
	{
		return Engine.SceneObjects().Where(g => g.activeInHierarchy)
			.SelectMany(g => g.GetComponents<tk2dUIItem>()).Where(i => i.enabled).ToList();
	}

	/// <summary>The item named NAME, a path a/b/c ending at it, or NAME#2 for the second of that name.</summary>
	public static tk2dUIItem FindItem(string name)
	{
		int nth = 1, hash = name.LastIndexOf('#');
		if (hash > 0 && int.TryParse(name.Substring(hash + 1), out nth)) name = name.Substring(0, hash);
		string[] path = name.Split('/');
		return Items().Where(i => Matches(i.transform, path)).Skip(nth - 1).FirstOrDefault();
	}

	static bool Matches(Transform t, string[] path)
	{
		for (int k = path.Length - 1; k >= 0; k--, t = t.parent)
			if (t == null || t.name != path[k]) return false;
		return true;
	}

	/// <summary>What the player sees: the scene, the UI items, the texts shown and the state the jobs change.</summary>
	public string Look()
	{
		var sb = new StringBuilder();
		sb.AppendLine("scene: " + Application.loadedLevel + " " + Application.loadedLevelName);
		sb.AppendLine("items: " + string.Join(", ", Items().Select(i => i.name).Distinct()));
		var texts = Engine.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<tk2dTextMesh>())
			.Where(t => !string.IsNullOrEmpty(t.text)).Select(t => t.name + ": \"" + t.text.Replace("\n", " ") + "\"");
		foreach (string t in texts) sb.AppendLine("text " + t);
		foreach (string s in Scenes.State()) sb.AppendLine(s);
		return sb.ToString().TrimEnd();
	}
}
