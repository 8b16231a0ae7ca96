using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The engine stand-in is one world, as the game's statics are: each test starts from fresh prefs
/// and an empty world, drives the scenes that host/ builds as a user would, and fails on any engine
/// error printed.
/// </summary>
public abstract class World : IDisposable
{
	protected World()
	{
		string prefs = Path.Combine(Path.GetTempPath(), "speedway-test-prefs");
		File.Delete(prefs);
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
		Engine.Reset();
		Scenes.Register();
		UnityEngine.Random.seed = 7;
		GUIGlobals.fullVersion = false;
	}

	public void Dispose()
	{
		Assert.Empty(Engine.Errors);
	}

	protected static void Wait(float seconds) { Engine.RunSeconds(seconds); }
	protected static void Key(KeyCode key) { Engine.PressKey(key); }
	protected static GameObject Find(string name) { return GameObject.Find(name); }
	protected static T Get<T>(string name) { return Find(name).GetComponent<T>(); }
	protected static string Text(string name) { return Get<TextMesh>(name).text; }
	protected static bool Visible(string name) { return Engine.Show().Any(l => l.StartsWith(name + " [")); }
	protected static string[] Rows() { return Enumerable.Range(1, 4).Select(i => Text("Result" + i)).ToArray(); }

	protected static void RunUntil(Func<bool> done, float maxSeconds)
	{
		for (int f = 0; f < maxSeconds * 60 && !done(); f++) Engine.RunFrames(1);
		Assert.True(done());
	}

	protected static void RunUntilStarted() { RunUntil(() => StartLine.instance.raceStarted, 6f); }

	protected static void Click(params string[] names)
	{
		foreach (string name in names)
		{
			Assert.True(Engine.Click(name), "nothing to click: " + name);
			Wait(0.5f);
		}
	}

	protected static void Menu()
	{
		Engine.LoadScene("Menu");
		Wait(0.5f);
	}

	/// <summary>From the menu to heat 1 of track 1, with these riders human and the rest CPU.</summary>
	protected static void Heat(bool team = false, params int[] humans)
	{
		Menu();
		string mode = team ? "Team" : "Individual";
		Click("PlayButton", mode + "Button");
		for (int i = 0; i < 4; i++)
			if (GUIGlobals.humanControlledPlayers[i] != humans.Contains(i)) Click(mode + "Player" + (i + 1));
		Click(mode + "Next", "Track1Button");
		Wait(1.1f);
		Assert.Equal("track 1", Application.loadedLevelName);
	}

	protected static void Retire()
	{
		Wait(0.3f);
		Key(KeyCode.Escape);
		Wait(0.6f);
		Click("RetireButton");
		Wait(5f);
	}
}
