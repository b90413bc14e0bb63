/*
 * Base for box-shaped bodies that need to know which of their sides touch the Blocks layer. Start
 * derives four probe segments from the BoxCollider2D, each lying 0.1 units outside one edge. Every
 * FixedUpdate linecasts those segments at the current position into the public uCheck, dCheck,
 * lCheck and rCheck flags, which subclasses read and may widen. Subclasses that override Start or
 * FixedUpdate must call the base versions first, so the segments exist and the flags are fresh.
 */
using UnityEngine;

public abstract class BoxMoveScript : MonoBehaviour {
	private int blocksLayerMask;

	/// <summary>
	/// Start (S) and finish (F) points are offsets from the transform, not world points; every use
	/// adds transform.position.
	/// </summary>
	protected Vector3 uCheckS, uCheckF;
	protected Vector3 dCheckS, dCheckF;
	protected Vector3 lCheckS, lCheckF;
	protected Vector3 rCheckS, rCheckF;

	private Transform[] pointsTransforms;

	[HideInInspector]
	public bool uCheck, dCheck, lCheck, rCheck;

	protected Rigidbody2D rb2d;
	protected BoxCollider2D bc2d;

	protected virtual void Start () {
		// A bit mask with only the Blocks layer set, so the casts see nothing else.
		blocksLayerMask = 1 << LayerMask.NameToLayer ("Blocks");

		rb2d = GetComponent<Rigidbody2D> ();
		bc2d = GetComponent<BoxCollider2D> ();
		if (rb2d == null) {
			Debug.LogError ("No Rigidbody2D");
        }
		if (bc2d == null) {
			Debug.LogError ("No BoxCollider2D");
		}

		// Example: offset (0,0) and size (1,2) give a top segment from (-0.5,1.1) to (0.5,1.1),
		// just above the collider's top edge.
		uCheckS = new Vector3 (bc2d.offset.x - bc2d.size.x / 2, 
		                       bc2d.offset.y + bc2d.size.y / 2 + 0.1f, 
		                       transform.position.z);
		uCheckF = new Vector3 (bc2d.offset.x + bc2d.size.x / 2, 
		                       bc2d.offset.y + bc2d.size.y / 2 + 0.1f, 
		                       transform.position.z);
		
		dCheckS = new Vector3 (bc2d.offset.x - bc2d.size.x / 2, 
		                       bc2d.offset.y - bc2d.size.y / 2 - 0.1f, 
		                       transform.position.z);
		dCheckF = new Vector3 (bc2d.offset.x + bc2d.size.x / 2, 
		                       bc2d.offset.y - bc2d.size.y / 2 - 0.1f, 
		                       transform.position.z);
		
		// The side segments span the full collider height, 0.1 units past the left or right edge.
		lCheckS = new Vector3 (bc2d.offset.x - bc2d.size.x / 2 - 0.1f, 
		                       bc2d.offset.y + bc2d.size.y / 2, 
		                       transform.position.z);
		lCheckF = new Vector3 (bc2d.offset.x - bc2d.size.x / 2 - 0.1f, 
		                       bc2d.offset.y - bc2d.size.y / 2, 
		                       transform.position.z);
		
		rCheckS = new Vector3 (bc2d.offset.x + bc2d.size.x / 2 + 0.1f, 
		                       bc2d.offset.y + bc2d.size.y / 2, 
		                       transform.position.z);
		rCheckF = new Vector3 (bc2d.offset.x + bc2d.size.x / 2 + 0.1f, 
		                       bc2d.offset.y - bc2d.size.y / 2, 
		                       transform.position.z);

        // An optional DebugPoints child lets the probe endpoints be seen in the scene.
        Transform debugPointsTransform = transform.Find("DebugPoints");
        if(debugPointsTransform != null) {
			GameObject goDebugPoints = debugPointsTransform.gameObject;
			// The array holds the DebugPoints transform and its descendants; FixedUpdate reads its
			// first eight entries as marker positions.
			pointsTransforms = goDebugPoints.GetComponentsInChildren <Transform> ();
		}
	}

	/// <summary>
	/// The markers are moved before the casts, so they show the same segments the flags are
	/// computed from in this step.
	/// </summary>
	protected virtual void FixedUpdate () {
		if(pointsTransforms != null) {
			if(pointsTransforms[0] != null) {
				pointsTransforms[0].position = uCheckS + transform.position;
			}
			if(pointsTransforms[1] != null) {
				pointsTransforms[1].position = uCheckF + transform.position;
			}
			
			if(pointsTransforms[2] != null) {
				pointsTransforms[2].position = dCheckS + transform.position;
			}
			if(pointsTransforms[3] != null) {
				pointsTransforms[3].position = dCheckF + transform.position;
			}
			
			if(pointsTransforms[4] != null) {
				pointsTransforms[4].position = lCheckS + transform.position;
			}
			if(pointsTransforms[5] != null) {
				pointsTransforms[5].position = lCheckF + transform.position;
			}
			
			if(pointsTransforms[6] != null) {
				pointsTransforms[6].position = rCheckS + transform.position;
			}
			if(pointsTransforms[7] != null) {
				pointsTransforms[7].position = rCheckF + transform.position;
			}
		}

		// Each flag is true when its segment crosses any Blocks collider, recomputed every physics
		// step.
		uCheck = Physics2D.Linecast(uCheckS + transform.position,
		                            uCheckF + transform.position,
		                            blocksLayerMask);
		dCheck = Physics2D.Linecast(dCheckS + transform.position,
		                            dCheckF + transform.position,
		                            blocksLayerMask);
		lCheck = Physics2D.Linecast(lCheckS + transform.position,
		                            lCheckF + transform.position,
		                            blocksLayerMask);
		rCheck = Physics2D.Linecast(rCheckS + transform.position,
		                            rCheckF + transform.position,
		                            blocksLayerMask);
	}
}
