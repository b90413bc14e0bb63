/*
 * Gates a sibling SpawnerScript so that it spawns only while the player is within 15 units
 * horizontally and 45 units vertically. It starts blocked and stays blocked if no player exists.
 */
using UnityEngine;

public class BubbleSpawnerScript : MonoBehaviour {

  PlayerMoveScript pms;
  Transform thisTransform, playerTransform;
  SpawnerScript ss;
  
  void OnEnable() {
    ss = GetComponent<SpawnerScript>();
    ss.block = true;
    thisTransform = transform;
    pms = (PlayerMoveScript)FindObjectOfType(typeof(PlayerMoveScript));
    if (pms) {
      playerTransform = pms.transform;
    }
  }
  
  void Update() {
    if (pms) {
      ss.block = !(Mathf.Abs(playerTransform.position.x - thisTransform.position.x) <= 15.0f && Mathf.Abs(playerTransform.position.y - thisTransform.position.y) <= 45.0f);
    }
  }
}
