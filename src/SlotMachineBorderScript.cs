/*
 * Names the bonus set the player's slot machine switches to.
 */
using UnityEngine;

public class SlotMachineBorderScript : MonoBehaviour {
    public BonusSetScript bonusSetScript;
}
