/*
 * Adds a period of immunity after damage, plus blinking, a hurt sound and an optional upward
 * knock, on top of DeathLivesScript. Damage in changeLives starts the immunity coroutine and sets
 * a flag, and the next FixedUpdate applies the knock. While immune, every change to lives is
 * refused, healing included.
 */
using UnityEngine;
using System.Collections;

public class DeathLivesImmortalScript : DeathLivesScript {
	public float immortalTime;
	public float damageJumpForce;
	public BlinkParamsScript blinkParamsScript;
	public AudioClip hurtSound;

	private bool isImmortal;
	private bool activateDamageJump;
	private BlinkScript blinkScript;
	private Rigidbody2D rb2d;

	public bool IsImmortal {
		get {
			return isImmortal;
		}
	}

	protected override void Start () {
		base.Start();
		blinkScript = GetComponent<BlinkScript>();
		rb2d = GetComponent<Rigidbody2D>();
	}

	void OnEnable () {
		isImmortal = false;
	}

	/// <summary>
	/// Restores full lives, clears immunity and any pending knock, and stops the body.
	/// </summary>
	public void reset() {
		lives = livesMax;
		isImmortal = false;
		activateDamageJump = false;
		rb2d.velocity = new Vector2 (0, 0);
	}

	void FixedUpdate () {
		if (activateDamageJump) {
			// The knock applies only if the body is not rising. The flag is cleared either way, so
			// each hit gets one chance.
			if (rb2d.velocity.y < 0.001f) {
				rb2d.velocity = new Vector2(0f, 0f);
				rb2d.AddForce(Vector2.up * damageJumpForce);
			}
			activateDamageJump = false;
		}
	}

	IEnumerator coroutineImmortal() {
		isImmortal = true;
		yield return new WaitForSeconds (immortalTime);
		isImmortal = false;
	}

	public void makeImmortal () {
		if (blinkScript != null && blinkParamsScript != null) {
			blinkScript.startBlinking (blinkParamsScript);
		}
		StartCoroutine (coroutineImmortal ());
	}

	/// <summary>
	/// It returns false, and lives stay as they were, while immune or when livesMax is 0.
	/// </summary>
	public override bool changeLives(int livesAdd) {
		// nomes si pot rebre dany o canviar la vida
		if (!isImmortal && livesMax > 0) {
			if (livesAdd < 0) {
				makeImmortal ();
				if (damageJumpForce != 0 && rb2d != null) {
					activateDamageJump = true;
				}
				if (hurtSound) {
					SingletonScript<SoundManagerScript>.Instance.play(hurtSound);
				}
			}
			return base.changeLives (livesAdd);
		}
		return false;
	}
}
