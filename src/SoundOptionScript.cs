/*
 * Menu toggle for sound effects: it shows the sound manager's state and, when chosen, flips it and
 * saves the settings.
 */
using UnityEngine;

public class SoundOptionScript : OptionScript {

	void Start() {
		setAnimationState (SingletonScript<SoundManagerScript>.Instance.isPlaying);
	}

	void OnEnable() {
		setAnimationState (SingletonScript<SoundManagerScript>.Instance.isPlaying);
	}

	/// <summary>
	/// Returns false so the menu stays active after toggling.
	/// </summary>
	public override bool action () {
		SingletonScript<SoundManagerScript>.Instance.inversePlaying();
		SingletonScript<GameManagerScript>.Instance.saveParams ();
		setAnimationState (SingletonScript<SoundManagerScript>.Instance.isPlaying);
		return false;
	}
}
