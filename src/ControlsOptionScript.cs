/*
 * Menu entry that fades to the Controls scene and returns true, so the menu stops taking input.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ControlsOptionScript : OptionScript {

	public PanelFIFOScript pffs;

	public override bool action () {
		pffs.fifoLoad ("Controls");
		return true;
	}
}
