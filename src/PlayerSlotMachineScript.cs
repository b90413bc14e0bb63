/*
 * Entering a border trigger switches the slot machine to that border's bonus set.
 */
using UnityEngine;

public class PlayerSlotMachineScript : MonoBehaviour {
    public SlotMachineScript slotMachineScript;

    void OnTriggerEnter2D(Collider2D collider) {
        SlotMachineBorderScript border = collider.gameObject.GetComponent<SlotMachineBorderScript>();
        if (border) {
            slotMachineScript.bonusSetScript = border.bonusSetScript;
        }
    }
}
