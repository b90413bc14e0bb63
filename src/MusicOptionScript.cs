/*
 * Menu toggle for music: it shows the music manager's state and, when chosen, flips it and saves
 * the settings.
 */
using UnityEngine;

public class MusicOptionScript : OptionScript {

	void Start() {
		setAnimationState (SingletonScript<MusicManagerScript>.Instance.isPlaying);
	}

	void OnEnable() {
		setAnimationState (SingletonScript<MusicManagerScript>.Instance.isPlaying);
	}

	/// <summary>
	/// Returns false so the menu stays active after toggling.
	/// </summary>
	public override bool action () {
		SingletonScript<MusicManagerScript>.Instance.inversePlaying();
		SingletonScript<GameManagerScript>.Instance.saveParams ();
		setAnimationState (SingletonScript<MusicManagerScript>.Instance.isPlaying);
		return false;
	}
}
