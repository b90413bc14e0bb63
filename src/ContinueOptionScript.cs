/*
 * Menu entry that resumes a saved game: at start it picks the enabled or disabled sprite and the
 * enabled flag from whether a save exists. When chosen, it loads the save into the game manager
 * and fades to the stored level.
 */
using UnityEngine;

public class ContinueOptionScript : OptionScript {

	public PanelFIFOScript pffs;
	public Sprite continueEnabled;
	public Sprite continueDisabledd;

	SpriteRenderer sr;

	void Start() {
		sr = GetComponent<SpriteRenderer> ();
		// Each check compares against the current sprite, so a renderer that already shows the
		// right sprite keeps its existing isEnabled value.
		if (SingletonScript<GameManagerScript>.Instance.isSavesExist () && sr.sprite != continueEnabled) {
			sr.sprite = continueEnabled;
			isEnabled = true;
		} 
		if (!SingletonScript<GameManagerScript>.Instance.isSavesExist () && sr.sprite != continueDisabledd) {
			sr.sprite = continueDisabledd;
			isEnabled = false;
		}
	}

	public override bool action () {
		if (SingletonScript<GameManagerScript>.Instance.isSavesExist ()) {
			// load() fills the player fields and returns the level name, which becomes the scene
			// to fade into.
			pffs.fifoLoad (SingletonScript<GameManagerScript>.Instance.load());
			return true;
		}
		return false;
	}
}
