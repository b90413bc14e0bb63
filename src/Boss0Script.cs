/*
 * Drives a boss that turns to face the player and, every five seconds, switches its SpawnerScript
 * period between the value it had at enable time and that value times periodFactor. Once goFriend
 * is destroyed it enters rage. Rage restores full lives, freezes the body during a 2.4 second
 * wind-up, doubles gravity, fixes the spawn period to periodRage and randomizes the spawn force
 * from then on. Setting the rage flag stops the period switching.
 */
using UnityEngine;
using System.Collections;

public class Boss0Script : MonoBehaviour {

  public GameObject goPlayer;
  public GameObject goFriend;
  
  Transform playerTransform;
  Transform thisTransform;
  SpriteFlipScript sfs;
  SpawnerScript ss;
  Animator anim;
  Rigidbody2D rb2d;
  
  DeathLivesScript dls;

  float oldPeriod;
  public float periodFactor = 1.0f, periodRage = 1.0f;
  
  bool rage;

  IEnumerator coroutineChangeShooting() {
    while (true) {
      yield return new WaitForSeconds(5.0f);
      if (!rage) {
        // With oldPeriod 2 and periodFactor 0.5 the period goes 2, 1, 2, 1; a periodFactor of 1
        // leaves it unchanged.
        ss.Period = ss.Period == oldPeriod ? ss.Period * periodFactor : oldPeriod;
      }
    }
  }
  
  void Start() {
    playerTransform = goPlayer.GetComponent<Transform>();
    thisTransform = GetComponent<Transform>();
    sfs = GetComponent<SpriteFlipScript>();
    ss = GetComponent<SpawnerScript>();
    anim = GetComponent<Animator>();
    rb2d = GetComponent<Rigidbody2D>();
    dls = GetComponent<DeathLivesScript>();
  }

  void OnEnable() {
    // Unity calls OnEnable before Start, so ss can still be unset here on the first enable.
    if (!ss) {
      ss = GetComponent<SpawnerScript>();
    }
    oldPeriod = ss.Period;
    StartCoroutine(coroutineChangeShooting());
  }

  IEnumerator coroutineRage() {
    // The flag is set before the first yield, so the check in Update never starts a second rage
    // coroutine.
    rage = true;
    anim.SetBool("rage", true);
    rb2d.isKinematic = true;
    dls.lives = dls.livesMax;
    yield return new WaitForSeconds(2.4f);
    rb2d.gravityScale *= 2.0f;
    ss.Period = periodRage;
    rb2d.isKinematic = false;
    while (true) {
      // A new random force is rolled each periodRage seconds, the same interval the spawner now
      // uses.
      ss.spawnForce = new Vector2(Random.Range(50.0f, 200.0f), Random.Range(250.0f, 300.0f));
      yield return new WaitForSeconds(periodRage);
    }
  }
  
  void Update() {
    
    sfs.facingRight = playerTransform.position.x > thisTransform.position.x;
    
    // Unity's null check on a GameObject is true once it is destroyed, so rage starts after the
    // friend dies.
    if (!rage && !goFriend) {
      StartCoroutine(coroutineRage());
    }
  }
}
