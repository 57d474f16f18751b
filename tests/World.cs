/*
 * Test setup helpers. Load clears engine, usage, logging and random state before registering
 * levels, which keeps tests independent; the shared static state is also why parallel runs are
 * turned off.
 */
using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test from a reset engine with the example's levels registered.
/// </summary>
public static class World
{
	public static void Load(string level)
	{
		Host.Reset();
		Usage.isUsing = false;
		Playtomic.Log.Events.Clear();
		PlaytomicGameVarStorage.vars = null;
		UnityEngine.Random.seed = 1;
		Levels.Register();
		Host.LoadLevel(level);
	}

	public static void P1()
	{
		Load("P1");
		Host.Run(0.1f);
	}

	public static void ContinueP1()
	{
		// The level is reloaded without a reset, so the current saved prefs carry into the
		// continued game.
		PlayerPrefs.SetInt("Continue", 1);
		Host.LoadLevel("P1");
		Host.Run(0.1f);
	}

	public static GameObject Add(Func<GameObject> build)
	{
		GameObject go = null;
		// The builder runs inside Host.Build, and the object it returns is captured for the
		// caller.
		Host.Build(() => go = build());
		return go;
	}
}
