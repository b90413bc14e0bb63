/*
 * Menu toggle for the CRT shader flag: it mirrors the flag in its animation whenever it starts or
 * is re-enabled, and flips and saves it when chosen.
 */
using UnityEngine;

public class CrtOptionScript : OptionScript {

	void Start() {
		setAnimationState (SingletonScript<GameManagerScript>.Instance.shaderActive);
	}

	void OnEnable() {
		setAnimationState (SingletonScript<GameManagerScript>.Instance.shaderActive);
	}

	/// <summary>
	/// Returning false leaves the menu active, so the player can keep toggling.
	/// </summary>
	public override bool action () {
		SingletonScript<GameManagerScript>.Instance.shaderActive = !SingletonScript<GameManagerScript>.Instance.shaderActive;
		SingletonScript<GameManagerScript>.Instance.saveParams ();
		setAnimationState (SingletonScript<GameManagerScript>.Instance.shaderActive);
		return false;
	}
}
