using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The engine stand-in is one world, as the game's statics are: each test starts from fresh prefs
/// and an empty world, and fails on any engine error printed.
/// </summary>
public abstract class World : IDisposable
{
	protected World()
	{
		string prefs = Path.Combine(Path.GetTempPath(), "speedway-test-prefs");
		File.Delete(prefs);
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
		Engine.Reset();
		UnityEngine.Random.seed = 7;
	}

	public void Dispose()
	{
		Assert.Empty(Engine.Errors);
	}
}
