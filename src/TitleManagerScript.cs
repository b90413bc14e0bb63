/*
 * Keeps the title music playing by starting audioClip whenever the music manager reports a
 * different clip.
 */
using UnityEngine;

public class TitleManagerScript : MonoBehaviour {

  public AudioClip audioClip;

  void Start() {
  }

  void Update() {
    if (SingletonScript<MusicManagerScript>.Instance.getClip() != audioClip) {
      SingletonScript<MusicManagerScript>.Instance.play(audioClip);
    }
  }
}
