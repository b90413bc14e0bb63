/*
 * Lets an object with lives take hits from DamagerScript contacts whose damage type matches its
 * own, either killing it outright or subtracting the damager's damage from its lives.
 */
using UnityEngine;

public class FearDamagerScript : MonoBehaviour {
	public DamagerScript.DamageType damageType;

	private DeathLivesScript deathLivesScript;

	void Start() {
		deathLivesScript = GetComponent<DeathLivesScript> ();
	}

	void OnTriggerStay2D(Collider2D collider) {
		// Once lives reach zero, further contacts are ignored.
		if (deathLivesScript.lives > 0) {
			DamagerScript damagerScript = collider.gameObject.GetComponent<DamagerScript> ();
			if (damagerScript != null) {
				if (damageType == damagerScript.damageType) {
					if(damagerScript.instantKill) {
						deathLivesScript.death ();
						damagerScript.onDamage ();
                    } else {
						// The damager's onDamage runs only when changeLives returns true.
						if (deathLivesScript.changeLives (-damagerScript.damage)) {
							damagerScript.onDamage ();
						}
					}
				}
			}
		}
	}
}
