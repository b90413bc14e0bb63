/*
 * Holds a tunable bubble force value that defaults to zero.
 */
using UnityEngine;

public class BubbleScript : MonoBehaviour {

  public float force = 0.0f;

}
