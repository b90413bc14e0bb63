/*
 * Keeps the outro music playing by starting audioClip whenever the current clip differs, and loads
 * the Title scene through the panel fade when Start is pressed.
 */
using UnityEngine;

public class OutroManagerScript : MonoBehaviour {

  public PanelFIFOScript pffs;
  public AudioClip audioClip;
  
  void Update() {
    if (SingletonScript<MusicManagerScript>.Instance.getClip() != audioClip) {
      SingletonScript<MusicManagerScript>.Instance.play(audioClip);
    }

    if (SingletonScript<InputManagerScript>.Instance.Startb) {
      pffs.fifoLoad("Title");
    }
  }
}
