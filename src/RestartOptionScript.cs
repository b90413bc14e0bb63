/*
 * Menu entry that resets the player stats and fades back to the Title scene.
 */
using UnityEngine;

public class RestartOptionScript : OptionScript {

	public PanelFIFOScript pffs;

	public override bool action () {
		SingletonScript<GameManagerScript>.Instance.reset();
		pffs.fifoLoad ("Title");
		return true;
	}
}
