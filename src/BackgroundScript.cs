/*
 * Scrolls background layers in parallax with the player and tiles each one so its edges stay
 * covered. Start records every child layer's factors and adds two pooled copies of it, one for
 * each side. Update places each layer at the player position times its factor. The player position
 * is first held to the range the camera follows. The layer is then shifted by whole widths to stay
 * beside the player, with the copies one width to the left and right.
 */
using UnityEngine;

public class BackgroundScript : MonoBehaviour {
	private struct LayerTrio {
		public Transform centerTransform;
		public Transform leftTransform;
		public Transform rightTransform;
		public float width;
		public float height;
	}

	public Transform playerTransform;
	private CameraScript cameraScript;
	public float  xOff = 0;
	public float  yOff = 0;
	private float[] layerXFactors;
	private float[] layerYFactors;
	private LayerTrio[] layerTrios;

	void Start () {
		// Children are gathered before any copies exist, so the copies never join the layer list.
		LayerScript[] layerScripts = gameObject.transform.GetComponentsInChildren<LayerScript>();
		layerXFactors = new float[layerScripts.Length];
		layerYFactors = new float[layerScripts.Length];
		layerTrios = new LayerTrio[layerScripts.Length];
		for(int i = 0; i < layerScripts.Length; i++) {
			layerXFactors[i] = layerScripts[i].xFactor;
			layerYFactors[i] = layerScripts[i].yFactor;

			GameObject goLayer = layerScripts[i].gameObject;
			layerTrios[i] = new LayerTrio();
			layerTrios[i].centerTransform = goLayer.transform;
			layerTrios[i].leftTransform = SingletonScript<PoolManagerScript>.Instance.create(goLayer, goLayer.transform.position, Quaternion.identity).transform;
			layerTrios[i].rightTransform = SingletonScript<PoolManagerScript>.Instance.create(goLayer, goLayer.transform.position, Quaternion.identity).transform;
			layerTrios[i].leftTransform.parent = gameObject.transform;
			layerTrios[i].rightTransform.parent = gameObject.transform;
			// Width and height stay 0 for a layer without a SpriteRenderer. Otherwise they are the
			// sprite's world-space size, measured once here.
			layerTrios[i].width = 0;
			layerTrios[i].height = 0;
			SpriteRenderer spriteRenderer = goLayer.GetComponent<SpriteRenderer>();
			if (spriteRenderer != null) {
				layerTrios[i].width = spriteRenderer.bounds.extents.x * 2;
				layerTrios[i].height = spriteRenderer.bounds.extents.y * 2;
			}
		}

		cameraScript = Camera.main.GetComponent<CameraScript> ();
	}

	void Update () {
		for(int i = 0; i < layerTrios.Length; i++) {
			float posx = playerTransform.position.x;
			float posy = playerTransform.position.y;
			float x = posx * layerXFactors[i];
			float y = posy * layerYFactors[i];
			
			// Near the left and right map edges, the input is frozen where the camera stops, so
			// the layers hold still along with the camera.
			if (posx < cameraScript.mapX + cameraScript.XUnits / 2) {
				x = (cameraScript.mapX + cameraScript.XUnits / 2) * layerXFactors[i];
			}
			
			float middleX = cameraScript.mapX + cameraScript.mapWidth - cameraScript.XUnits / 2;
			if (posx > middleX) {
				x = middleX * layerXFactors[i];
			}
			
			// The vertical limits work the same way; only this upper limit also includes yOff.
			float maxY = cameraScript.mapY - (cameraScript.YUnits + yOff*2) / 2;
			if (posy > maxY) {
				y = maxY * layerYFactors[i];
			}
			
			float minY = -(-cameraScript.mapY + cameraScript.mapHeight) + cameraScript.YUnits / 2;
			if (posy < minY) {
				y = minY * layerYFactors[i];
			}

			float inverseXOffset = posx - x;
			float inverseYOffset = posy - y;
			// Adds the whole layer widths that fit in the gap between player and layer. Example:
			// factor 0.5, player x 50 and width 20 give x 25 and a gap of 25. One width is added,
			// so x becomes 45 and the copies sit at 25 and 65.
			x += (int)(inverseXOffset / layerTrios[i].width) * layerTrios[i].width + xOff;
			y += (int)(inverseYOffset / layerTrios[i].height) * layerTrios[i].height + yOff;

			layerTrios[i].centerTransform.position = new Vector3 (x, y, layerTrios[i].centerTransform.position.z);
			layerTrios[i].leftTransform.position = new Vector3 (x - layerTrios[i].width, y, layerTrios[i].centerTransform.position.z);
			layerTrios[i].rightTransform.position = new Vector3 (x + layerTrios[i].width, y, layerTrios[i].centerTransform.position.z);
		}
	}
}
