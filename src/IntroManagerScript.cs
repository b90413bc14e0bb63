/*
 * Every frame, it has the music manager play this scene's clip, restarting only when a different
 * clip is current, and loads Level0 once the input manager reports Startb.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class IntroManagerScript : MonoBehaviour {
	public PanelFIFOScript pffs;
	public AudioClip audioClip;

	void Update () {
		if (SingletonScript<MusicManagerScript>.Instance.getClip() != audioClip) {
			SingletonScript<MusicManagerScript>.Instance.play(audioClip);
		}

		if (SingletonScript<InputManagerScript>.Instance.Startb) {
			pffs.fifoLoad("Level0");
		}
	}
}
