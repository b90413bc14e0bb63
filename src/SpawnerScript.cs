/*
 * Spawns pooled copies of objectToSpawn on a repeating timer. Each spawn uses a random count and
 * pushes every copy with spawnForce, mirrored by the facing direction. The period is rolled once
 * per enable, and other scripts can change it through Period while it runs. block skips spawning
 * but the timer keeps running.
 */
using UnityEngine;
using System.Collections;

public class SpawnerScript : MonoBehaviour {
  
  public float periodMin, periodMax;
  float period;
  public float Period {
    get {
      return period;
    }
    set {
      period = value;
    }
  }
  public int countMin, countMax;
  public GameObject objectToSpawn, spawnPoint;
  public Vector2 spawnForce;
  public bool block;
  
  SpriteFlipScript sfs;
  public float dir = 1.0f;
  
  public AudioClip acSpawn;
  
  void Start() {
    sfs = GetComponent<SpriteFlipScript>();
  }

  void OnEnable() {
    // With periodMin 1 and periodMax 3 the period is a float from 1 to 3. The loop starts only if
    // both bounds are positive, so otherwise nothing spawns even if Period is set later.
    period = Random.Range(periodMin, periodMax);
    if (periodMin > 0 && periodMax > 0) {
      StartCoroutine(coroutineSpawn());
    }
  }
  
  IEnumerator coroutineSpawn() {
    while (true) {

      // The period is read again on each pass, so a new Period takes effect from the next wait.
      yield return new WaitForSeconds(period);
  
      if (!block) {
        
        // The integer Range excludes its top value, so adding 1 makes countMax inclusive: bounds 1
        // and 3 give 1 to 3.
        int count = Random.Range (countMin, countMax + 1);
        
        // Without a SpriteFlipScript, dir keeps whatever value it has been given.
        if (sfs) {
          dir = sfs.facingRight ? 1.0f : -1.0f;
        }
      
        for (int x = 0; x < count; x++) {
          GameObject spawnedObject = SingletonScript<PoolManagerScript>.Instance.create(objectToSpawn, spawnPoint == null ? transform.position : spawnPoint.transform.position, Quaternion.identity);

          Rigidbody2D rb2d = spawnedObject.GetComponent<Rigidbody2D>();
          if (rb2d != null) {
            rb2d.AddForce(new Vector2(spawnForce.x * dir, spawnForce.y));
          }
          
          if (acSpawn) {
            // The sound plays once for each object spawned.
            SingletonScript<SoundManagerScript>.Instance.play(acSpawn);
          }
        }
      }
    }
  }
}
