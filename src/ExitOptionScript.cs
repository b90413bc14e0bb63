/*
 * Menu entry that quits the application; false keeps the menu active.
 */
using UnityEngine;

public class ExitOptionScript : OptionScript {

	public override bool action () {
		Application.Quit ();
		return false;
	}
}
