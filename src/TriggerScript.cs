/*
 * Sets the listed objects active to match disabler at start, then inverts them when a collider
 * carrying PlayerMoveScript enters.
 */
using UnityEngine;
using UnityEngine.UI;

public class TriggerScript : MonoBehaviour {
	public bool disabler;
	public GameObject[]gos;
	public bool once = true;
	// Use this for initialization

	void Start(){
		foreach(GameObject g in gos){
			g.SetActive(disabler);
		}
	}
	void OnTriggerEnter2D(Collider2D collider){
		if(collider.gameObject.GetComponent<PlayerMoveScript>()){
			foreach(GameObject g in gos){
				g.SetActive(!disabler);
			}
			if(once){
				// Deactivating this object stops later trigger entries from firing.
				gameObject.SetActive(false);
			}
		}
	}

}
