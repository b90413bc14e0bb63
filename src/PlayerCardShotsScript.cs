/*
 * Fires the player's current card weapon while the shot input is held. A coroutine, started on
 * each enable, polls every frame. When firing is allowed, it checks for a nearby MinismScript,
 * then spawns one or three pooled bullets with a force pattern chosen by currentCardShot and
 * mirrored by the facing direction. It plays the shot animation for 0.3 seconds and then waits
 * shotCooldown before polling again.
 */
using System.Collections;
using UnityEngine;

public class PlayerCardShotsScript : MonoBehaviour {
	public GameObject[] cardShots;
	public GameObject shotPoint;
	/// <summary>
	/// -1 means no weapon; other values index cardShots and choose the pattern in
	/// coroutineShooting.
	/// </summary>
	public int currentCardShot = -1;
	public float shotCooldown;

	public AudioClip shotSound;

	private SpriteFlipScript sfs;
	private Animator anim;

    private int layerMinism;

	void Start() {
		sfs = GetComponent<SpriteFlipScript> ();
		anim = GetComponent<Animator> ();

        // Only the Default layer is probed for Minism objects.
        layerMinism = 1 << LayerMask.NameToLayer("Default");
	}

	void OnEnable() {
		StartCoroutine (coroutineShooting ());
        // Clears the animation flag in case the object was disabled mid-shot, since disabling
        // stops the coroutine before it can reset the flag.
        GetComponent<Animator>().SetBool("Shot", false);
    }

	/// <summary>
	/// Spawns from the pool at shotPoint, or at the player if none is set; a bullet without a
	/// Rigidbody2D is placed but not pushed.
	/// </summary>
	public virtual void shot(GameObject bullet, Vector2 shotForce) {
		GameObject go = SingletonScript<PoolManagerScript>.Instance.create (bullet,
		                                                                    shotPoint == null ? transform.position : shotPoint.transform.position, 
		                                                                    Quaternion.identity);
		Rigidbody2D rb2d = go.GetComponent<Rigidbody2D> ();
		if (rb2d) {
			rb2d.AddForce (shotForce);
		}
	}

	IEnumerator coroutineShooting() {
		while (true) {
			// The timeScale check stops firing while the game is paused.
			if (SingletonScript<InputManagerScript>.Instance.Shot && currentCardShot >= 0 && Time.timeScale > 0.1f) {
                //block-shooting             
                bool minismActive = false;
                // A 0.6-unit horizontal segment through the player's position finds any Minism
                // overlapping the player.
                RaycastHit2D[] rch2ds = Physics2D.LinecastAll(new Vector2(transform.position.x - 0.3f, transform.position.y),
                                                              new Vector2(transform.position.x + 0.3f, transform.position.y),
                                                              layerMinism);
                foreach (RaycastHit2D rch2d in rch2ds) {
                    MinismScript ms = rch2d.collider.gameObject.GetComponent<MinismScript>();
                    if (ms != null) {
                        // Firing is blocked when the first Minism found costs no more than the
                        // player's score or is already generating; only that first Minism is
                        // checked.
                        if (ms.price <= gameObject.GetComponent<PlayerScoreScript>().score || ms.generationActive) {
                            minismActive = true;
                        }
                        break;
                    }
                }

                if (!minismActive) {
                    //shot
                    float dir = sfs.facingRight ? 1f : -1f;
                    switch (currentCardShot) {
                        case 0: {
                            if (shotSound) {
                                SingletonScript<SoundManagerScript>.Instance.play(shotSound);
                            }

                            shot(cardShots[currentCardShot], new Vector2(dir * 350, 0));
                            break;
                        }
                        case 1: {
                            if (shotSound) {
                                SingletonScript<SoundManagerScript>.Instance.play(shotSound);
                            }

                            shot(cardShots[currentCardShot], new Vector2(dir * 300, 0));
                            break;
                        }
                        case 2: {
                            if (shotSound) {
                                SingletonScript<SoundManagerScript>.Instance.play(shotSound);
                            }

                            shot(cardShots[currentCardShot], new Vector2(dir * 350, 0));
                            shot(cardShots[currentCardShot], new Vector2(dir * 320, -45));
                            shot(cardShots[currentCardShot], new Vector2(dir * 320, 45));
                            break;
                        }
                        case 3: {
                            if (shotSound) {
                                SingletonScript<SoundManagerScript>.Instance.play(shotSound);
                            }

                            // Cases 3 and 4 lob the bullet upward with (150,220), mirrored by dir.
                            shot(cardShots[currentCardShot], new Vector2(dir * 150, 220));
                            break;
                        }
                        case 4: {
                            if (shotSound) {
                                SingletonScript<SoundManagerScript>.Instance.play(shotSound);
                            }

                            shot(cardShots[currentCardShot], new Vector2(dir * 150, 220));
                            break;
                        }
                    }
                    anim.SetBool("Shot", true);
                    // This wait uses scaled time, so pausing during it delays clearing the
                    // animation flag.
                    yield return new WaitForSeconds(0.3f);
                    anim.SetBool("Shot", false);
                }
				// The cooldown follows the 0.3-second animation wait, so shotCooldown 0.2 gives a
				// shot every 0.5 seconds; a blocked attempt also waits the cooldown.
				yield return new WaitForSeconds (shotCooldown);
			}
			// Yielding every frame keeps the loop from spinning within a single frame when nothing
			// fires.
			yield return null;
		}
	}
}
