/*
 * Counts lives from 0 to livesMax, and reaching 0 triggers death. changeLives returns false and
 * changes nothing when livesMax is 0. Example: lives 2 plus -3 clamps to 0 and calls death.
 */
using UnityEngine;

public class DeathLivesScript : DeathScript {
	public int livesMax;
	public int lives;

	protected override void Start () {
		base.Start();
		lives = livesMax;
	}

	public override void death () {
		lives = 0;
		base.death();
	}

	public virtual bool changeLives(int livesAdd) {
		if (livesMax > 0) {
			lives += livesAdd;
			if (lives <= 0) {
				lives = 0;
				death ();
			}
			if (lives > livesMax) {
				lives = livesMax;
			}
			return true;
		}
		return false;
	}
}
