/*
 * Menu toggle for fullscreen that shows the current mode and flips it when chosen.
 */
using UnityEngine;

public class FullscreenOptionScript : OptionScript {

	void Start() {
		setAnimationState (Screen.fullScreen);
	}

	void OnEnable() {
		setAnimationState (Screen.fullScreen);
	}

	public override bool action () {
		bool beforeFullscreen = Screen.fullScreen;
		Screen.fullScreen = !Screen.fullScreen;
		// Uses the value read before the toggle rather than reading Screen.fullScreen again after
		// the assignment.
		setAnimationState (!beforeFullscreen);
		return false;
	}
}
