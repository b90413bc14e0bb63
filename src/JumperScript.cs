/*
 * Plays the pad animation on any collision, and the sound only when the collider has
 * PlayerMoveScript.
 */
using UnityEngine;

public class JumperScript : MonoBehaviour {

  public AudioClip ac;
  public Animator animator;
	// Use this for initialization
	void Start () {
    // Replaces any Inspector-assigned Animator with this object's own.
    animator = GetComponent<Animator>();
  }
  void OnCollisionEnter2D(Collision2D collision) {
    PlayerMoveScript pms = collision.gameObject.GetComponent<PlayerMoveScript>();
    animator.SetTrigger("active");
    if (pms) {
      SoundManagerScript.Instance.play(ac); // play sound
    }
  }
}
