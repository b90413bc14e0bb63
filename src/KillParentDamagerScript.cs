/*
 * A damager whose hit kills its parent object through the parent's DeathScript, if the parent has
 * one.
 */
using UnityEngine;

public class KillParentDamagerScript : DamagerScript {
	public override void onDamage () {
		DeathScript deathScript = transform.parent.gameObject.GetComponent<DeathScript> ();
		if (deathScript) {
			deathScript.death ();
        }
	}
}
