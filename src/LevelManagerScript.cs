/*
 * Sets up each loaded level and routes transitions to other scenes. Awake seeds the checkpoint
 * from the level marker and sets the main camera's bounds from the borders object. The load,
 * restart, lose and win methods deactivate the player door object and hand a scene name to the
 * panel's fifoLoad.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelManagerScript : MonoBehaviour {
    public PanelFIFOScript panelFifoScript;

    public GameObject goCameraBorders;
	public GameObject goLevelMarker;

	private CameraScript cameraScript;

	public PlayerDoorScript pds;

	public GameObject background;

	void Awake() {
		// A checkpoint at (0, 0) counts as unset and is replaced by the marker position.
		if (SingletonScript<GameManagerScript>.Instance.checkpoint.x == 0 && SingletonScript<GameManagerScript>.Instance.checkpoint.y == 0) {
			SingletonScript<GameManagerScript>.Instance.checkpoint.x = goLevelMarker.transform.position.x;
			SingletonScript<GameManagerScript>.Instance.checkpoint.y = goLevelMarker.transform.position.y;
        }

		cameraScript = Camera.main.GetComponent<CameraScript> ();
        // The borders object's position gives the map origin and its scale gives the map size,
        // each truncated toward zero; for example, a scale of 40.7 gives a width of 40.
        cameraScript.mapX = (int)goCameraBorders.transform.position.x;
		cameraScript.mapY = (int)goCameraBorders.transform.position.y;
		cameraScript.mapWidth = (int)goCameraBorders.transform.localScale.x;
		cameraScript.mapHeight = (int)goCameraBorders.transform.localScale.y;

        // setup runs only after all four bounds have been assigned.
        cameraScript.setup ();
	}

    public void loadLocal(string levelName) {
		pds.gameObject.SetActive (false);
        panelFifoScript.fifoLoad (levelName);
    }

	public void restartLocal() {
		loadLocal(SceneManager.GetActiveScene().name);
	}

    public void lose() {
		pds.gameObject.SetActive (false);
        panelFifoScript.fifoLoad ("Lose");
    }

    public void win() {
		pds.gameObject.SetActive (false);
		panelFifoScript.fifoLoad ("Win");
    }
}
