/*
 * Object pool singleton: in Awake each configured pool instantiates its objects inactive under
 * this transform and links each to its pool through PoolerScript. create() reuses an inactive
 * pooled object for a prefab that has a pool and instantiates normally when the pool is full or
 * the prefab has none. destroy() deactivates pooled objects and destroys the rest.
 */
using UnityEngine;

public class PoolManagerScript : SingletonScript<PoolManagerScript> {

	public Pool[] pools;

	public override void Awake () {
		base.Awake ();
		if (this) {
			Transform parentTransform = transform;
			for (int i = 0; i < pools.Length; i++) {
				pools [i].instantiate (parentTransform);
			}
		}
	}

	public GameObject create(GameObject prefab, Vector3 position, Quaternion rotation) {
		PoolerScript ps = prefab.GetComponent<PoolerScript> ();
		// Only prefabs with a PoolerScript are matched against pools.
		if (ps) {
			for (int i = 0; i < pools.Length; i++) {
				// Pools are matched by reference to the prefab's game object, and the first match
				// wins.
				if (pools [i].psPrefab.gameObject == prefab) {
					GameObject gameObject = pools [i].create (position, rotation);
					if (gameObject == null) {
						// When every object in the pool is active, a plain instance is made. It
						// has no pool link, so destroy() really destroys it.
						gameObject = (GameObject)Instantiate (prefab, position, rotation);
					}
					return gameObject;
				}
			}
		}
		return (GameObject)Instantiate (prefab, position, rotation);
	}

	public void destroy(GameObject gameObject) {
		PoolerScript ps = gameObject.GetComponent<PoolerScript> ();
		// Only objects created in Pool.instantiate have hasParent set.
		if (ps && ps.hasParent) {
			ps.parentPool.destroy (gameObject);
		} else {
			Destroy (gameObject);
		}
	}

	public void reset() {
		// Deactivates every pooled object, for example to clear a level.
		for (int i = 0; i < pools.Length; i++) {
			pools [i].reset ();
		}
	}

	[System.Serializable]
	public class Pool {
		public PoolerScript psPrefab;
		public int count;
		protected GameObject[] gameObjects;

		/// <summary>
		/// Makes count inactive copies of the prefab and marks each copy with its owning pool. Zero
		/// gives an empty pool, so every create() for that prefab falls back to instantiating.
		/// </summary>
		public void instantiate(Transform parentTransform) {
			gameObjects = new GameObject[count];
			for (int i = 0; i < gameObjects.Length; i++) {
				gameObjects [i] = (GameObject)Instantiate (psPrefab.gameObject, Vector3.zero, Quaternion.identity);
				gameObjects [i].SetActive (false);
				gameObjects [i].GetComponent<PoolerScript> ().parentPool = this;
				gameObjects [i].GetComponent<PoolerScript> ().hasParent = true;
				gameObjects [i].transform.parent = parentTransform;
			}
		}

		/// <summary>
		/// Uses the first inactive object, placing it and restoring its visible start state.
		/// </summary>
		public GameObject create(Vector3 position, Quaternion rotation) {
			for (int i = 0; i < gameObjects.Length; i++) {
				if (gameObjects [i] && !gameObjects [i].activeInHierarchy) {
					gameObjects [i].SetActive (true);
					gameObjects [i].transform.position = position;
					gameObjects [i].transform.rotation = rotation;
					Animator anim = gameObjects [i].GetComponent<Animator> ();
					if (anim) {
						// Resets the animator so a reused object starts from its initial animation
						// state.
						anim.Rebind ();
					}
					// Turns the renderer back on in case the object was hidden before it was
					// returned.
					gameObjects [i].GetComponent<SpriteRenderer> ().enabled = true;
					return gameObjects [i];
				}
			}
			return null;
		}

		public void destroy(GameObject gameObject) {
			gameObject.SetActive (false);
		}

		public void reset() {
			for (int i = 0; i < gameObjects.Length; i++) {
				if (gameObjects [i] && gameObjects [i].activeInHierarchy) {
					gameObjects [i].SetActive (false);
				}
			}
		}
	}
}
