/*
 * Runs a bonus slot machine and its HUD. generateBonus starts one spin at a time. The spin draws a
 * prize from the bonus set, blinks the machine and its slots, shuffles the slot sprites three
 * times, shows the result, and then spawns the prize, a blast for a blocked key, a ground blast or
 * a fail blast. A separate loop sets the key animation flag every two seconds. updateGUI draws
 * hearts, key flags, the card shot icon, the score and the big lives count from values passed in
 * by the caller.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class SlotMachineScript : MonoBehaviour {

	public BonusSetScript bonusSetScript;
	public Transform[] slotTransforms;
	public BlinkParamsScript blinkParamsSlotMachine;
	public BlinkParamsScript blinkParamsSlots;

	public Transform spawnPointTransform;
	int blocksLayerMask;

	Coroutine coroutineGenerateBonusObject;

	bool generationActive;

	BlinkScript thisBlinkScript;
	BlinkScript[] slotsBlinkScripts;
	SpriteRenderer[] slotsSpriteRenderers;

	public Animator[] heartsAnimators;

	public GameObject goKeyFlag;
	public Animator cardShotFlagAnimator;

	public Text scoreText;
	public Text scoreTextBack;
	public Text bigLivesText;
	public Text bigLivesTextBack;

	int keyFlagsToShow;
	GameObject[] keyFlags;
	public Transform keyFlagsSpawnPoint;

	GameObject goCurrentKey;

	public GameObject goBlockBonusBlast;
	public GameObject goGroundBonusBlast;
	public GameObject goFailBonusBlast;

	Animator anim;
	public GameObject[] prefsSmEnemies;

	void Start() {

		// One bit for each layer, so the linecast later hits both Blocks and OneWays.
		blocksLayerMask = (1 << LayerMask.NameToLayer("Blocks")) | (1 << LayerMask.NameToLayer("OneWays"));

		thisBlinkScript = GetComponent<BlinkScript>();
		// These arrays line up index for index with slotTransforms.
		slotsBlinkScripts = new BlinkScript[slotTransforms.Length];
		for (int x = 0; x < slotTransforms.Length; x++) {
			slotsBlinkScripts[x] = slotTransforms[x].gameObject.GetComponent<BlinkScript>();
		}
		slotsSpriteRenderers = new SpriteRenderer[slotTransforms.Length];
		for (int x = 0; x < slotTransforms.Length; x++) {
			slotsSpriteRenderers[x] = slotTransforms[x].gameObject.GetComponent<SpriteRenderer>();
		}

		// Generate 32 objects to show keys got.
		keyFlags = new GameObject[32];
		for (int x = 0; x < keyFlags.Length; x++) {
			// The flags start 0.125 units apart and hidden; updateGUI repositions and shows only
			// as many as there are keys.
			keyFlags[x] = SingletonScript<PoolManagerScript>.Instance.create(goKeyFlag, new Vector3(keyFlagsSpawnPoint.position.x + x * 2 / 16.0f, keyFlagsSpawnPoint.position.y, transform.position.z), Quaternion.identity);
			// Parenting makes the flags move with the machine.
			keyFlags[x].transform.parent = transform;
			keyFlags[x].GetComponent<SpriteRenderer>().enabled = false;
		}

		anim = GetComponent<Animator>();
	}

	void OnEnable() {
		StartCoroutine(coroutineAnimation());
	}

	IEnumerator coroutineAnimation() {
		while (true) {
			bool isKeyAnimation = false;
			BonusSetScript bssCurrent = bonusSetScript;
			// Guards against a missing set, a null array or an empty array, and null entries are
			// skipped, so the flag just falls back to false.
			if (bssCurrent && bssCurrent.bonuses != null && bssCurrent.bonuses.Length > 0) {
				for (int x = 0; x < bssCurrent.bonuses.Length; x++) {
					if (bssCurrent.bonuses[x] == null) continue;
					BonusScript bs = bssCurrent.bonuses[x].GetComponent<BonusScript>();
					// The flag is true while any key bonus is in the set and keys are not blocked.
					if (bs && bs.type == BonusScript.BonusType.Key && bssCurrent.blockKey == false) {
						isKeyAnimation = true;
						break;
					}
				}
			}
			if (anim) {
				anim.SetBool("ke", isKeyAnimation);
			}
			yield return new WaitForSeconds(2.0f);
		}
	}
  
	IEnumerator coroutineGenerateBonus() {
		// Works from a snapshot, so changing bonusSetScript mid-spin does not affect this spin.
		BonusSetScript bssCurrent = bonusSetScript;
		// Here we need cards but no keys or no more then first key.
		GameObject prefabBonus = null;
		// Makes up to 7 draws. It stops at a null draw, at a prefab without BonusScript, or at any
		// prize that is not a blocked key. If all 7 draws are keys while blockKey is set, the last
		// key is kept and turned into a block blast later.
		for (int x = 0; x < 7; x++) {
			prefabBonus = bssCurrent.getBonus();
			if (prefabBonus) {
				BonusScript bs = prefabBonus.GetComponent<BonusScript>();
				if (bs) {
					if (bs.type != BonusScript.BonusType.Key || bssCurrent.blockKey == false) {
						break;
					}
				} else break;
			} else break;
		}
    
		// Start blink front with wheels blink.
		thisBlinkScript.startBlinking(blinkParamsSlotMachine);

		// Each slot blinks with its own parameters, alongside the machine front.
		for (int x = 0; x < slotTransforms.Length; x++) {
			slotsBlinkScripts[x].startBlinking(blinkParamsSlots);
		}

		// Change cards for 3 times.
		for (int x = 0; x < slotTransforms.Length; x++) {
			// Every entry in bonuses must be non-null and carry a SpriteRenderer, or these random
			// picks throw.
			slotsSpriteRenderers[x].sprite = bssCurrent.bonuses[Random.Range(0, bssCurrent.bonuses.Length)].GetComponent<SpriteRenderer>().sprite;
		}   
		// Three shuffles a third of a second apart take about one second before the result
		// appears.
		yield return new WaitForSeconds(1.0f/3.0f);
		for (int x = 0; x < slotTransforms.Length; x++) {
			slotsSpriteRenderers[x].sprite = bssCurrent.bonuses[Random.Range(0, bssCurrent.bonuses.Length)].GetComponent<SpriteRenderer>().sprite;
		}
		yield return new WaitForSeconds(1.0f/3.0f);
		for (int x = 0; x < slotTransforms.Length; x++) {
			slotsSpriteRenderers[x].sprite = bssCurrent.bonuses[Random.Range(0, bssCurrent.bonuses.Length)].GetComponent<SpriteRenderer>().sprite;
		}
		// 4 time show present object picture.
		yield return new WaitForSeconds(1.0f/3.0f);
		// A drawn prize shows its sprite in every slot.
		if (prefabBonus != null) {
			for (int x = 0; x < slotTransforms.Length; x++) {
				slotsSpriteRenderers[x].sprite = prefabBonus.GetComponent<SpriteRenderer>().sprite;
			}
		}
		else {
			if (bssCurrent.bonuses.Length > 1) {
				// Show first only "x".
				slotsSpriteRenderers[0].sprite = bssCurrent.bonuses[bssCurrent.bonuses.Length - 1].GetComponent<SpriteRenderer>().sprite;
				slotsSpriteRenderers[1].sprite = bssCurrent.bonuses[Random.Range(0, bssCurrent.bonuses.Length - 1)].GetComponent<SpriteRenderer>().sprite;
				slotsSpriteRenderers[2].sprite = bssCurrent.bonuses[Random.Range(0, bssCurrent.bonuses.Length)].GetComponent<SpriteRenderer>().sprite;
			}
			else {
				// With one bonus there is nothing to exclude, so every slot shows it.
				for (int x = 0; x < slotTransforms.Length; x++) {
					slotsSpriteRenderers[x].sprite = bssCurrent.bonuses[Random.Range(0, bssCurrent.bonuses.Length)].GetComponent<SpriteRenderer>().sprite;
				}
			}
		}
    
		// True when a Blocks or OneWays collider lies between the machine and the spawn point,
		// which sends the spin to the ground blast branch.
		bool ground = Physics2D.Linecast(transform.position, spawnPointTransform.position, blocksLayerMask);

		// Plays the enemy animation only when the prize is one of the listed enemy prefabs and the
		// spawn point is clear.
		if (prefabBonus != null && ground == false) {
			for (int x = 0; x < prefsSmEnemies.Length; x++) {
				if (prefsSmEnemies[x] == prefabBonus) {
					anim.SetTrigger("en");
					break;
				}
			}
		}

		// The half-second pause lets the result and animation show before anything spawns.
		yield return new WaitForSeconds(0.5f);

		if (prefabBonus != null && ground == false) {
			BonusScript bs = prefabBonus.GetComponent<BonusScript>();
			bool blockBonus = false; // If active now key block card for it.
			bool isCurrentKeyActive = false;
			// A key counts as still out while the last spawned key is active in the hierarchy.
			if (goCurrentKey) {
				isCurrentKeyActive = goCurrentKey.activeInHierarchy; // If last key does not taking, then...
			}
			if (bs && bs.type == BonusScript.BonusType.Key) {
				// A key prize becomes only a blast when the previous key is still out or the set
				// blocks keys.
				if (isCurrentKeyActive || bssCurrent.blockKey) {
					blockBonus = true;
				}
			}
			if (blockBonus) {
				// Spawn blast only.
				SingletonScript<PoolManagerScript>.Instance.create(goBlockBonusBlast, spawnPointTransform.position, Quaternion.identity);
			}
			else {
				GameObject goBonus = SingletonScript<PoolManagerScript>.Instance.create(prefabBonus, spawnPointTransform.position, Quaternion.identity);
				if (bs) {
					if (bs.type == BonusScript.BonusType.Score) {
						// The integer range gives 0, 1 or 2 extra copies, so 1 to 3 score objects
						// appear, 0.15 seconds apart.
						int max = Random.Range(0, 3); // It is ok if 0.
						for (int x = 0; x < max; x++) {
							SingletonScript<PoolManagerScript>.Instance.create(prefabBonus, spawnPointTransform.position, Quaternion.identity);
							yield return new WaitForSeconds(0.15f);
						}
					}
					else if (bs.type == BonusScript.BonusType.Key) {
						// The key is linked to its set and remembered, so the next key is blocked
						// while this one is still active.
						goBonus.GetComponent<BonusScript>().bssParent = bssCurrent;
						goCurrentKey = goBonus; // Remember last key.
					}
				}
			}
		}
		else if (ground) {
			// Three blasts at x offsets of minus 0.5, 0 and plus 0.5, each 0.2 below the spawn
			// point.
			SingletonScript<PoolManagerScript>.Instance.create(goGroundBonusBlast, new Vector3(spawnPointTransform.position.x - 0.5f, spawnPointTransform.position.y - 0.2f, spawnPointTransform.position.z), Quaternion.identity);
			SingletonScript<PoolManagerScript>.Instance.create(goGroundBonusBlast, new Vector3(spawnPointTransform.position.x + 0.0f, spawnPointTransform.position.y - 0.2f, spawnPointTransform.position.z), Quaternion.identity);
			SingletonScript<PoolManagerScript>.Instance.create(goGroundBonusBlast, new Vector3(spawnPointTransform.position.x + 0.5f, spawnPointTransform.position.y - 0.2f, spawnPointTransform.position.z), Quaternion.identity);
		}
		else { // fail
			// Reached when the draw gave no prize and the path is clear.
			SingletonScript<PoolManagerScript>.Instance.create(goFailBonusBlast, new Vector3(spawnPointTransform.position.x - 0.5f, spawnPointTransform.position.y - 0.2f, spawnPointTransform.position.z), Quaternion.identity);
			SingletonScript<PoolManagerScript>.Instance.create(goFailBonusBlast, new Vector3(spawnPointTransform.position.x + 0.0f, spawnPointTransform.position.y - 0.2f, spawnPointTransform.position.z), Quaternion.identity);
			SingletonScript<PoolManagerScript>.Instance.create(goFailBonusBlast, new Vector3(spawnPointTransform.position.x + 0.5f, spawnPointTransform.position.y - 0.2f, spawnPointTransform.position.z), Quaternion.identity);
		}

		// Cleared only here, so generateBonus calls made during the roughly 1.5 second spin are
		// ignored.
		generationActive = false;
	}

	public void generateBonus() {
		// Does nothing when no bonus set is assigned or a spin is running.
		if (bonusSetScript && generationActive == false) {
			// Stop only generate bonus coroutine.
			if (coroutineGenerateBonusObject != null) StopCoroutine(coroutineGenerateBonusObject);
			generationActive = true;
			coroutineGenerateBonusObject = StartCoroutine(coroutineGenerateBonus());
		}
	}

	// All data taking from player death lives script.
	public void updateGUI(int showLives, int showMaxLives, int showCardShot, int showKeys, int showScore, int showBigLives) {
		// Hearts below showLives get state 1 and the rest up to showMaxLives get state 2. Hearts
		// past the maximum are left as they are, and heartsAnimators must hold at least
		// showMaxLives entries.
		for (int x = 0; x < showLives; x++) {
			heartsAnimators[x].SetInteger("state", 1);
		}
		for (int x = showLives; x < showMaxLives; x++) {
			heartsAnimators[x].SetInteger("state", 2);
		}

		// The layout is rebuilt only when the key count changes.
		if (keyFlagsToShow != showKeys) {
			keyFlagsToShow = showKeys;
			for (int x = 0; x < keyFlags.Length; x++) {
				keyFlags[x].GetComponent<SpriteRenderer>().enabled = (x < keyFlagsToShow);
			}
			float xOffsetPlus = 0;
			float xOffsetMinus = 0;
			float xOffset = 0;
			// Up to 3 keys sit in one row, spaced 5/16 apart in the order centre, left, right. An
			// even count shifts right by half a space, so 2 keys land at plus and minus 0.15625,
			// and 3 keys at 0, minus 0.3125 and plus 0.3125.
			if (keyFlagsToShow < 4) {
				for (int x = 0; x < keyFlagsToShow; x++) {
					if (x != 0) {
						if (x % 2 == 0) {
							xOffsetPlus++;
							xOffset = xOffsetPlus * 5 / 16.0f;
						}
						else {
							xOffsetMinus++;
							xOffset = xOffsetMinus * -5 / 16.0f;
						}
					}
					// xOffset carries over from the last step that changed it, so index 0 uses its
					// starting value of 0.
					keyFlags[x].transform.position = new Vector3(keyFlagsSpawnPoint.position.x + xOffset + (keyFlagsToShow % 2 == 0 ? 5 / 16.0f / 2.0f : 0), keyFlagsSpawnPoint.position.y, transform.position.z);
				}
			}
			else {
				// first line of keys
				for (int x = 0; x < 3; x++) {
					// With 4 or more keys, indexes 0 to 2 form a full top row 0.3 above the spawn
					// point, with no shift for even counts.
					if (x != 0) {
						if (x % 2 == 0) {
							xOffsetPlus++;
							xOffset = xOffsetPlus * 5 / 16.0f;
						}
						else {
							xOffsetMinus++;
							xOffset = xOffsetMinus * -5 / 16.0f;
						}
					}
					keyFlags[x].transform.position = new Vector3(keyFlagsSpawnPoint.position.x + xOffset, keyFlagsSpawnPoint.position.y + 0.3f, transform.position.z);
				}
        
				// second line of keys
				xOffsetPlus = 0;
				xOffsetMinus = 0;
				xOffset = 0;
				// The rest of the keys form a row 0.3 below, and the half-space shift depends on
				// how many are in that row. With 5 keys the row holds 2, at plus and minus
				// 0.15625.
				for (int x = 3; x < keyFlagsToShow; x++) {
					if (x - 3 != 0) {
						if ((x - 3) % 2 == 0) {
							xOffsetPlus++;
							xOffset = xOffsetPlus * 5 / 16.0f;
						}
						else {
							xOffsetMinus++;
							xOffset = xOffsetMinus * -5 / 16.0f;
						}
					}
					keyFlags[x].transform.position = new Vector3(keyFlagsSpawnPoint.position.x + xOffset + ((keyFlagsToShow - 3) % 2 == 0 ? 5 / 16.0f / 2.0f : 0), keyFlagsSpawnPoint.position.y - 0.3f, transform.position.z);
				}
			}
		}
    
		// The card shot animator state is the shot index passed in.
		cardShotFlagAnimator.SetInteger("state", showCardShot);

		// The score gets a dollar prefix, and both score fields receive the same string.
		string scoreShowString = "$" + showScore;
		scoreText.text = scoreShowString;
		scoreTextBack.text = scoreShowString;

		string bigLivesShowString = showBigLives.ToString();
		// Both big lives fields receive the same text.
		bigLivesText.text = bigLivesShowString;
		bigLivesTextBack.text = bigLivesShowString;
	}
}
