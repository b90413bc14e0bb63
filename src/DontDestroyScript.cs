/*
 * Keeps its own game object alive across scene loads once it starts.
 */
using UnityEngine;

public class DontDestroyScript : MonoBehaviour {

	void Start () {
		DontDestroyOnLoad (this.gameObject);
	}
}
