/*
 * Applies the pickups that the player overlaps. It reads the BonusScript type and changes lives,
 * max lives, weapon, score, keys or big lives on the player's components. It then plays the bonus
 * sound and kills the pickup through its DeathScript. The components are cached in Start, and each
 * case expects its component on the player.
 */
using UnityEngine;

public class PlayerBonusScript : MonoBehaviour {
	private DeathLivesScript dls;
	private PlayerCardShotsScript pcss;
	private PlayerScoreScript pss;
    private PlayerKeyScript pks;
    private PlayerBigLivesScript pbls;

	void Start() {
		dls = GetComponent<DeathLivesScript> ();
		pcss = GetComponent<PlayerCardShotsScript> ();
		pss = GetComponent<PlayerScoreScript> ();
        pks = GetComponent<PlayerKeyScript>();
        pbls = GetComponent<PlayerBigLivesScript>();
    }

	/// <summary>
	/// This runs every physics step during an overlap, so a pickup without a DeathScript is applied
	/// again on each step.
	/// </summary>
	void OnTriggerStay2D(Collider2D collider) {
		BonusScript bonusScript = collider.gameObject.GetComponent<BonusScript> ();
        if (bonusScript) {
			switch(bonusScript.type) {
			case BonusScript.BonusType.Lives1:
				// changeLives handles any limits; MaxLives1 raises the cap directly, with no upper
				// bound.
				dls.changeLives(1);
				break;
			case BonusScript.BonusType.Lives2:
				dls.changeLives(2);
				break;
			case BonusScript.BonusType.MaxLives1:
				++dls.livesMax;
				break;
			case BonusScript.BonusType.CardShot0:
				// currentCardShot selects both the cardShots entry and the firing pattern in
				// PlayerCardShotsScript; -1 means unarmed.
				pcss.currentCardShot = 0;
				break;
			case BonusScript.BonusType.CardShot1: {
				pcss.currentCardShot = 1;
				break;
            }
			case BonusScript.BonusType.CardShot2: {
				pcss.currentCardShot = 2;
				break;
			}
			case BonusScript.BonusType.CardShot3: {
				pcss.currentCardShot = 3;
				break;
			}
			case BonusScript.BonusType.CardShot4: {
				pcss.currentCardShot = 4;
				break;
			}
			case BonusScript.BonusType.Score: {
                // Score is capped at 9999 and big lives at 99; a pickup taken at the cap is still
                // consumed.
                if (pss.score + 1 <= 9999) {
					++pss.score;
                }
				break;
			}
			case BonusScript.BonusType.Key: {
                // Stores the key parent's object name in the first empty slot of the game
                // manager's list; if no slot is empty, the name is not stored, but the key still
                // counts.
                if (bonusScript.bssParent) {
                    bonusScript.bssParent.blockKey = true;

					for (int i = 0; i < SingletonScript<GameManagerScript>.Instance.usedGlobalsNames.Length; ++i) {
						if (SingletonScript<GameManagerScript>.Instance.usedGlobalsNames[i].Equals(string.Empty)) {
							SingletonScript<GameManagerScript>.Instance.usedGlobalsNames[i] = bonusScript.bssParent.gameObject.name;
                            break;
                        }
                    }
                }
                ++pks.keys;
                break;
			}
			case BonusScript.BonusType.BigLive: {
				if (pbls.bigLives + 1 <= 99) {
					++pbls.bigLives;
				}
				break;
			}
			}

			bonusScript.playSound();

			DeathScript deathScript = collider.gameObject.GetComponent<DeathScript>();
			if (deathScript) {
				deathScript.death ();
			}
		}
	}
}
