/*
 * Menu entry that starts a new game by wiping the saved game, keeping the settings, and fading to
 * Level0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class NewgameOptionScript : OptionScript {

	public PanelFIFOScript pffs;

	public override bool action () {
		SingletonScript<GameManagerScript>.Instance.flushSaves();
		pffs.fifoLoad ("Level0");
		return true;
	}
}
