/*
 * Keeps the win screen music playing by starting audioClip whenever the current clip differs.
 */
using UnityEngine;

public class WinManagerScript : MonoBehaviour {

  public AudioClip audioClip;

  void Update() {
    if (SingletonScript<MusicManagerScript>.Instance.getClip() != audioClip) {
      SingletonScript<MusicManagerScript>.Instance.play(audioClip);
    }
  }
}
