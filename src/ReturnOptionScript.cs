/*
 * Menu entry that fades to the Title scene without changing the game state.
 */
using UnityEngine;

public class ReturnOptionScript : OptionScript {

	public PanelFIFOScript pffs;

	public override bool action () {
		pffs.fifoLoad ("Title");
		return true;
	}
}
