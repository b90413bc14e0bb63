// Shared set-up: one engine for all tests, so they run one at a time, each on a clean world with
// its own saves and a fixed random seed.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public abstract class Game {
	protected readonly string prefsPath = Path.Combine(Path.GetTempPath(), "platformer-tests-" + Guid.NewGuid());

	protected Game() {
		PlayerPrefs.Open(prefsPath);
		UnityEngine.Random.InitState(7);
		Host.Clear();
	}

	// The example level after its first frames, when every Start has run.
	protected static Level StartLevel() {
		Level.Start();
		Host.Step(2);
		return Level.current;
	}

	// Holds the inputs for the given frames, then lets go.
	protected static void Press(string inputs, int frames = 1) {
		Level.Hold(inputs.Split('+'));
		Host.Step(frames);
		Level.Hold(new string[0]);
	}

	protected static GameObject[] Active(string name) {
		return UnityEngine.Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>().Where(t => t.name == name).Select(t => t.gameObject).ToArray();
	}

	// A prefab kept with the example's prefabs, inactive until copied.
	protected static GameObject Prefab(string name) {
		GameObject go = Level.Make(name, Level.prefabs.transform, 0, 0);
		Level.Show(go);
		return go;
	}

	// The clips the sound manager has played, oldest first.
	protected static System.Collections.Generic.List<AudioClip> Sounds() {
		return SingletonScript<SoundManagerScript>.Instance.GetComponent<AudioSource>().oneShots;
	}
}

public abstract class MenuGame : Game {
	// An inactive menu with its cursor; options are added below it, then the menu is activated.
	protected static OptionsScript Menu(Transform parent = null) {
		GameObject root = Level.Make("Menu", parent, 0, 0);
		root.SetActive(false);
		OptionsScript os = root.AddComponent<OptionsScript>();
		os.goCursor = Level.Make("Cursor", root.transform, -1, 0);
		Level.Show(os.goCursor);
		os.acOptionChange = new AudioClip("change");
		os.acOptionPress = new AudioClip("press");
		return os;
	}

	protected static T Option<T>(OptionsScript menu, float y) where T : OptionScript, new() {
		GameObject go = Level.Make(typeof(T).Name, menu.transform, 0, y);
		Level.Show(go);
		go.AddComponent<Animator>();
		return go.AddComponent<T>();
	}
}
