using UnityEngine;

public class TouchToMouseScript : MonoBehaviour {
	void Update () {
	}
}
