/*
 * Keeps the lose screen music playing by starting audioClip whenever the music manager reports a
 * different clip.
 */
using UnityEngine;

public class LoseManagerScript : MonoBehaviour {

  public AudioClip audioClip;

  void Update() {
    if (SingletonScript<MusicManagerScript>.Instance.getClip() != audioClip) {
      SingletonScript<MusicManagerScript>.Instance.play(audioClip);
    }
  }
}
