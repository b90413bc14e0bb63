// Shared set-up: one engine for all tests, so they run one at a time, each on a clean world with
// its own saves and a fixed random seed.
using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public abstract class Game {
	protected Game() {
		PlayerPrefs.Open(Path.Combine(Path.GetTempPath(), "platformer-tests-" + Guid.NewGuid()));
		UnityEngine.Random.InitState(7);
		Host.Clear();
	}

	// Holds the inputs for the given frames, then lets go.
	protected static void Press(string inputs, int frames = 1) {
		Level.Hold(inputs.Split('+'));
		Host.Step(frames);
		Level.Hold(new string[0]);
	}
}
