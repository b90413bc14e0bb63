/*
 * Controls a boss whose first collision only arms rage. After that, a collision made while
 * standing on the ground with both side checks set, or with neither set, raises a flag. A polling
 * coroutine checks that flag every half second and answers it with a sound, a camera quake and a
 * random row of pooled rocks along trSpawnline. Update sets the ground and fall animator flags
 * from the box checks and the vertical velocity.
 */
using UnityEngine;
using System.Collections;

public class Boss1Script : MonoBehaviour {

  public Transform trSpawnline;
  public GameObject prefRock;
  public BlinkParamsScript cameraBlinkParams;
  public CameraScript cameraScript;
  
  public bool rage = false;
  bool spawnRocks;
  
  Rigidbody2D rb2d;
  BoxMoveScript bms;
  Animator anim;
  
  public AudioClip acRocks;
  
  void Start() {
    rb2d = GetComponent<Rigidbody2D>();
    bms = GetComponent<BoxMoveScript>();
    anim = GetComponent<Animator>();
  }

  void OnEnable() {
    StartCoroutine(coroutineSpawnRocks());
  }

  IEnumerator coroutineSpawnRocks() {
    while (true) {
      if (spawnRocks) {
        if (acRocks) {
          SingletonScript<SoundManagerScript>.Instance.play(acRocks);
        }
        cameraScript.quake(cameraBlinkParams.seconds, cameraBlinkParams.blinkPerSecond, cameraBlinkParams.quakePower);
        // The width of the spawn line is its x scale, cut down to a whole number, so 6.7 gives 6
        // rock columns.
        int count = (int)trSpawnline.localScale.x;
        for (int x = 0; x < count; x++) {
          // The integer Random.Range excludes its upper bound, so it returns 0 to 98, and 30 of
          // those 99 values drop a rock.
          if (Random.Range(0, 100 - 1) < 30) {
            // Adding 0.5 centres each rock in its one-unit column, 1.5 units below the line.
            SingletonScript<PoolManagerScript>.Instance.create(prefRock, new Vector3(trSpawnline.position.x + (x + 0.5f), trSpawnline.position.y - 1.5f, trSpawnline.position.z), Quaternion.identity);
            yield return new WaitForSeconds(Random.Range(0.3f, 0.9f));
          }
        }
        
        // Clearing the flag only after every column has been handled also throws away any trigger
        // raised while the rocks were being spawned.
        spawnRocks = false;
      }
      yield return new WaitForSeconds(0.5f);
    }
  }
  
  void Update() {
    if (bms.dCheck && Mathf.Abs(rb2d.velocity.y) < 0.01f) { anim.SetBool("onGround", true); } else { anim.SetBool("onGround", false); }

    if (rb2d.velocity.y < 0) { anim.SetBool("fall", true); } else { anim.SetBool("fall", false); }
  }
  
  void OnCollisionEnter2D(Collision2D collision) {
    if (rage) {
      if ((bms.lCheck && bms.rCheck && bms.dCheck) || (!bms.lCheck && !bms.rCheck && bms.dCheck)) {
        spawnRocks = true;
      }
    }
    
    // Set after the check, so the first collision can never trigger rocks.
    rage = true;
  }
}
