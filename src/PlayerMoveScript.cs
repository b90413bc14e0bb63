/*
 * Adds horizontal force input, velocity caps, ground braking and jumping to BoxMoveScript. Jump
 * presses are latched in Update and consumed in the next FixedUpdate. A one-way platform below
 * counts as ground unless collisions with it are ignored. Each successful jump asks the slot
 * machine to generate a bonus.
 */
using UnityEngine;

public class PlayerMoveScript : BoxMoveScript {
    public float moveForce;
    public float jumpForce;
    public float xVelMax;
    public float yVelMax;

    int oneWaysLayerMask;

    public bool doJump;
    public SlotMachineScript slotMachineScript;
    public AudioClip jumpSound;

    Animator anim;

    protected override void Start () {
        base.Start();
        // The bit mask for the "OneWays" layer is used only by the ground linecast.
        oneWaysLayerMask = 1 << LayerMask.NameToLayer("OneWays");
        anim = GetComponent<Animator> ();
    }

    void Update () {
        // A time scale at or below 0.1 counts as paused, so no jump is queued.
        bool notPaused = Time.timeScale > 0.1f;
        if (SingletonScript<InputManagerScript>.Instance.Jump && notPaused) {
            doJump = true;
        }
    }

    protected override void FixedUpdate () {
        base.FixedUpdate();

        Vector2 from = dCheckS + transform.position;
        Vector2 to = dCheckF + transform.position;
        RaycastHit2D hit = Physics2D.Linecast(from, to, oneWaysLayerMask);
        if (hit && !Physics2D.GetIgnoreCollision(bc2d, hit.collider)) {
            dCheck = true;
        }

        InputManagerScript input = SingletonScript<InputManagerScript>.Instance;
        if (input.Left && !lCheck && Time.timeScale > 0.1f) {
            rb2d.AddForce(Vector2.left * moveForce);
        }
        else if (input.Right && !rCheck && Time.timeScale > 0.1f) {
            rb2d.AddForce(Vector2.right * moveForce);
        }

        // Each axis is clamped separately and keeps its sign: with xVelMax 5, an x velocity of -7
        // becomes -5.
        if (Mathf.Abs(rb2d.velocity.x) > xVelMax) {
            rb2d.velocity = new Vector2(Mathf.Sign(rb2d.velocity.x) * xVelMax, rb2d.velocity.y);
        }
        if (Mathf.Abs(rb2d.velocity.y) > yVelMax) {
            rb2d.velocity = new Vector2(rb2d.velocity.x, Mathf.Sign(rb2d.velocity.y) * yVelMax);
        }

        // торможение на земле без нажатых клавиш
        bool noMoveInput = !input.Left && !input.Right;
        // Dividing by 1.3 each step shrinks 1.3 to 1, then to about 0.77, but only below speed 2.
        if (noMoveInput && dCheck && rb2d.velocity.y <= 0.005f && Mathf.Abs(rb2d.velocity.x) < 2f) {
            rb2d.velocity = new Vector2(rb2d.velocity.x / 1.3f, rb2d.velocity.y);
        }

        anim.SetBool("Grounded", dCheck && Mathf.Abs(rb2d.velocity.y) < 0.001f);
        anim.SetFloat("Speed", Mathf.Abs(rb2d.velocity.x));
        anim.SetBool("Fall", rb2d.velocity.y < -0.001);

        if (doJump) {
            bool canJump = !uCheck && dCheck && rb2d.velocity.y <= 0.01f;
            if (canJump) {
                rb2d.AddForce(Vector2.up * jumpForce);
                slotMachineScript.generateBonus();
                if (jumpSound) {
                    SingletonScript<SoundManagerScript>.Instance.play(jumpSound);
                }
            }
            // The flag is cleared even when the jump is refused, so an airborne press is not held
            // until landing.
            doJump = false;
        }
    }
}
