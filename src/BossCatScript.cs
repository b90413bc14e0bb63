/*
 * Controls a card-throwing boss. Every period seconds it fires the current card pattern toward the
 * player, but only when it is already facing the player's side. It also picks up bonus objects it
 * touches, which change its lives, its maximum lives or its shot pattern. Update feeds the
 * animator with ground, speed and fall values taken from the rigidbody and the box checks. All
 * shots go through shot, which takes the bullet from the pool and pushes it with a force.
 */
using UnityEngine;
using System.Collections;

public class BossCatScript : MonoBehaviour {

  public Transform playerTransform;
  public GameObject[] cardShots;
  public int currentCardShot;
  public float period;
  
  DeathLivesScript dls;
  SpriteFlipScript sfs;
  
  bool block;
  
  public AudioClip shotSound;
  
  Animator anim;
  Rigidbody2D rb2d;
  BoxMoveScript bms;
  
  void Start() {
    dls = GetComponent<DeathLivesScript>();
    sfs = GetComponent<SpriteFlipScript>();
    anim = GetComponent<Animator>();
    rb2d = GetComponent<Rigidbody2D>();
    bms = GetComponent<BoxMoveScript>();
  }
  
  void OnEnable() {
    StartCoroutine(coroutineSpawn());
  }
  
  void Update() {

    // Counts as grounded only when the down check is set and the vertical speed is almost zero, so
    // it is false at the top of a jump.
    anim.SetBool("Grounded", bms.dCheck && Mathf.Abs(rb2d.velocity.y) < 0.001f);
    anim.SetFloat("Speed", Mathf.Abs(rb2d.velocity.x));
    anim.SetBool("Fall", (rb2d.velocity.y < -0.001));
  }
  
  float dir = 1.0f;

  /// <summary>
  /// Virtual so a subclass can change how bullets are made. The bullet appears at the boss's
  /// position, and force is applied only if it has a Rigidbody2D.
  /// </summary>
  public virtual void shot(GameObject bullet, Vector2 shotForce) {
    GameObject goBullet = SingletonScript<PoolManagerScript>.Instance.create(bullet, transform.position, Quaternion.identity);
    Rigidbody2D rb2dBullet = goBullet.GetComponent<Rigidbody2D>();
    if (rb2dBullet) {
      rb2dBullet.AddForce(shotForce);
    }
  }
  
  IEnumerator coroutineSpawn() {
    while (true) {
      // The wait comes first, so the first shot happens one full period after enable.
      yield return new WaitForSeconds(period);
      
      // Decide is he can shot to that direction.
      block = (sfs.facingRight && (playerTransform.position.x < transform.position.x)) || (!sfs.facingRight && (playerTransform.position.x > transform.position.x));
  
      // Block is true when the boss faces away from the player, and then neither a shot nor the
      // shot animation happens in this cycle.
      if (!block) {
        // The direction sign mirrors the x component of every pattern's force below.
        dir = sfs.facingRight ? 1.0f : -1.0f;

        // Pattern 2 fires three cards (straight, down and up), patterns 3 and 4 lob upward, and a
        // value outside 0 to 4 fires nothing but still plays the shot animation.
        switch (currentCardShot) {
          case 0: {
            if (shotSound) SingletonScript<SoundManagerScript>.Instance.play(shotSound);
            shot(cardShots[currentCardShot], new Vector2(dir * 350.0f, 0.0f));
            break;
          }
          case 1: {
            if (shotSound) SingletonScript<SoundManagerScript>.Instance.play(shotSound);
            shot(cardShots[currentCardShot], new Vector2(dir * 300.0f, 0.0f));
            break;
          }
          case 2: {
            if (shotSound) SingletonScript<SoundManagerScript>.Instance.play(shotSound);
            shot(cardShots[currentCardShot], new Vector2(dir * 350.0f, 0.0f));
            shot(cardShots[currentCardShot], new Vector2(dir * 320.0f, -45.0f));
            shot(cardShots[currentCardShot], new Vector2(dir * 320.0f, 45.0f));
            break;
          }
          case 3: {
            if (shotSound) SingletonScript<SoundManagerScript>.Instance.play(shotSound);
            shot(cardShots[currentCardShot], new Vector2(dir * 150.0f, 220.0f));
            break;
          }
          case 4: {
            if (shotSound) SingletonScript<SoundManagerScript>.Instance.play(shotSound);
            shot(cardShots[currentCardShot], new Vector2(dir * 150.0f, 220.0f));
            break;
          }
        }

        anim.SetBool("Shot", true);
        // This pause adds to the period, so a full cycle lasts period plus 0.3 seconds.
        yield return new WaitForSeconds(0.3f);
        anim.SetBool("Shot", false);
      }
    }
  }

  /// <summary>
  /// Runs for each physics step while the boss overlaps a collider.
  /// </summary>
  void OnTriggerStay2D(Collider2D collider) {

    BonusScript bs = collider.gameObject.GetComponent<BonusScript>();
    if (bs) {
      switch (bs.type) {
      case BonusScript.BonusType.Lives1:
        dls.changeLives(1);
        break;
      case BonusScript.BonusType.Lives2:
        dls.changeLives(2);
        break;
      case BonusScript.BonusType.MaxLives1:
        // Raises only the cap, with no life added.
        dls.livesMax++;
        break;
      case BonusScript.BonusType.CardShot0:
        currentCardShot = 0;
        break;
      case BonusScript.BonusType.CardShot1:
        currentCardShot = 1;
        break;
      case BonusScript.BonusType.CardShot2:
        currentCardShot = 2;
        break;
      case BonusScript.BonusType.CardShot3:
        currentCardShot = 3;
        break;
      case BonusScript.BonusType.CardShot4:
        currentCardShot = 4;
        break;
      }
      
      // The sound plays for every BonusScript, including types the switch ignores, and after that
      // the bonus's DeathScript, if present, is triggered.
      bs.playSound();

      DeathScript death = collider.gameObject.GetComponent<DeathScript>();
      if (death) {
        death.death();
      }
    }
  }
}
