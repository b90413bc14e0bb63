/*
 * Colliding with a key wall while holding a key kills the wall and spends one key.
 */
using UnityEngine;

public class PlayerKeyScript : MonoBehaviour {
    public int keys;

    void OnCollisionEnter2D(Collision2D collision) {
        if (keys <= 0) {
            return;
        }
        KeyWallScript kws = collision.gameObject.GetComponent<KeyWallScript>();
        if (kws) {
            collision.gameObject.GetComponent<DeathScript>().death();
            keys--;
        }
    }
}
