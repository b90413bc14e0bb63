/*
 * Drives an enemy that pushes itself sideways with a constant force, turns around when blocked on
 * one side, and jumps on a timer while standing. Move force, jump force and jump delay are rolled
 * once per instance from the min/max fields. The base side flags are widened with EnemyBorders
 * hits, and with OneWays platforms whose collision is active, so borders act as walls and one-way
 * platforms act as ground.
 */
using System.Collections;
using UnityEngine;

public class CreatureMoveScripts : BoxMoveScript {
	public float moveForceMin, moveForceMax;
	public float jumpForceMin, jumpForceMax;
	public float jumpDelayMin, jumpDelayMax;
	public bool randomDir = false;
    public bool jumpOnStart = false;
    public float xVelMax, yVelMax;

	private int bordersLayerMask;
	private float moveForce, jumpForce, jumpDelay;
	private bool jump;
	private int oneWaysLayerMask;

	public AudioClip acJump;

	protected override void Start () {
		base.Start ();

		bordersLayerMask = 1 << LayerMask.NameToLayer ("EnemyBorders");
		oneWaysLayerMask = 1 << LayerMask.NameToLayer ("OneWays");

		moveForce = Random.Range (moveForceMin, moveForceMax);
		jumpForce = Random.Range (jumpForceMin, jumpForceMax);
		jumpDelay = Random.Range (jumpDelayMin, jumpDelayMax);

		if (randomDir) {
			// The integer Random.Range excludes its maximum, so this yields 0 or 1 and picks each
			// direction half the time.
			moveForce *= Random.Range(0, 2) == 0 ? 1 : -1;
		}
		if (jumpOnStart) {
			jump = true;
        }

	}

	void OnEnable() {
		// A zero or negative bound disables timed jumping; the coroutine is started again on each
		// enable because disabling the object stops it.
		if (jumpDelayMin > 0 && jumpDelayMax > 0) {
			StartCoroutine (coroutineJumps ());
        }
    }

	private IEnumerator coroutineJumps() {
		// Waits a frame, so that Start has rolled jumpDelay before the first wait.
		yield return null;
        while (true) {
			yield return new WaitForSeconds (jumpDelay);

			// Skips this turn while something is overhead or nothing is underfoot.
			if (uCheck || dCheck == false) {
				continue;
			}
			
			// Queues a jump only when the creature is not already rising; FixedUpdate applies it
			// and clears the flag.
			if(rb2d.velocity.y <= 0.01f) {
				jump = true;
			}
		}
	}
	
	protected override void FixedUpdate () {
		base.FixedUpdate ();

		// Using |= after base.FixedUpdate keeps the Blocks results and adds any EnemyBorders hits.
		uCheck |= Physics2D.Linecast(uCheckS + transform.position,
		                             uCheckF + transform.position,
		                             bordersLayerMask);
		dCheck |= Physics2D.Linecast(dCheckS + transform.position,
		                             dCheckF + transform.position,
		                             bordersLayerMask);
		lCheck |= Physics2D.Linecast(lCheckS + transform.position,
		                             lCheckF + transform.position,
		                             bordersLayerMask);
		rCheck |= Physics2D.Linecast(rCheckS + transform.position,
		                             rCheckF + transform.position,
		                             bordersLayerMask);

		RaycastHit2D rch2D = Physics2D.Linecast (dCheckS + transform.position,
		                                         dCheckF + transform.position,
		                                         oneWaysLayerMask);
		if (rch2D) {
			// A one-way platform counts as ground only while physics is not ignoring its collision
			// with this body.
			if(Physics2D.GetIgnoreCollision(bc2d, rch2D.collider) == false) {
				dCheck = true;
			}
        }

		rb2d.AddForce (Vector2.right * moveForce);

		// Each axis is clamped separately; for example, with xVelMax 2 a velocity of (-3,1)
		// becomes (-2,1).
		if (Mathf.Abs (rb2d.velocity.x) > xVelMax) {
			rb2d.velocity = new Vector2(Mathf.Sign(rb2d.velocity.x) * xVelMax, rb2d.velocity.y);
		}
        if (Mathf.Abs(rb2d.velocity.y) > yVelMax) {
			rb2d.velocity = new Vector2(rb2d.velocity.x, Mathf.Sign(rb2d.velocity.y) * yVelMax);
		}

		if (jump) {
			rb2d.AddForce (new Vector2(0, jumpForce));
			jump = false;

			if (acJump) {
				SingletonScript<SoundManagerScript>.Instance.play (acJump);
            }
		}
	}

	void OnCollisionEnter2D(Collision2D collision) {
		// Reverses only when exactly one side is blocked, so contacts with both or neither side
		// flagged, such as landing on a floor, keep the direction.
		if ((lCheck && !rCheck) || (rCheck && !lCheck)) {
			moveForce *= -1;
        }
	}
}
