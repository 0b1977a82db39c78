using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>What the tests share: a fresh save folder, and a launch of the scene through the host's code.</summary>
static class Launch
{
	/// <summary>The save folders of this test run, deleted when the run ends.</summary>
	static readonly string root = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);

	static Launch()
	{
		AppDomain.CurrentDomain.ProcessExit += (sender, e) => { try { Directory.Delete(root, true); } catch (IOException) { } };
	}

	/// <summary>A new empty folder for Application.persistentDataPath, so each test starts with no save.</summary>
	public static string NewFolder()
	{
		string path = Path.Combine(root, Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(path);
		return path;
	}

	/// <summary>Builds the scene on the save in folder (a fresh one if none) and runs it to the end of the start, which
	/// raises no exception; before runs once the start level's objects woke, before their Start.</summary>
	public static string Start(string folder = null, Action before = null)
	{
		folder = folder ?? NewFolder();
		StandIn.throwExceptions = false;
		Scene.Build(folder);
		if (before != null)
			before();
		Assert.True(StandIn.RunUntil(() => Main.isStartDone, 600), string.Join("\n", StandIn.exceptions));
		Assert.Empty(StandIn.exceptions);
		return folder;
	}

	/// <summary>Loads the start level again from the debug control panel, as a player can (the levels' objects are
	/// destroyed and built anew), and runs the new start to its end.</summary>
	public static void Reload()
	{
		Program.Command("menu", "");
		Program.Command("gui", "UnityApplicationControlPanel");
		Program.Command("gui", "Load level 0");
		Program.Command("menu", "");
		Assert.True(StandIn.RunUntil(() => Main.isStartDone, 600));
		StandIn.Frames(10);
	}
}
