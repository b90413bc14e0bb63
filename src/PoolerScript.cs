/*
 * Marker on pooled prefabs that holds the owning pool, set by the pool manager and used to return
 * the object.
 */
using UnityEngine;

public class PoolerScript : MonoBehaviour {

	[HideInInspector]
	public PoolManagerScript.Pool parentPool;
	[HideInInspector]
	public bool hasParent;
}
