/*
 * When the button fires, unlocks the SlidingDoor found by DoorName and stores Checkpoint with the
 * level controller.
 */
using UnityEngine;

class ButtonDoorOpener : MonoBehaviour, IButtonActionListener {
    public string DoorName;

    public SpawnPoint Checkpoint;

    SlidingDoor door;

    public void OnAction() {
        // A found door is cached. A failed lookup is tried again on the next action, and the
        // checkpoint is still set.
        if (door == null) {
            var doorObj = GameObject.Find(DoorName);
            if (doorObj != null) {
                door = doorObj.GetComponent<SlidingDoor>();
                if (door == null) {
                    door = doorObj.GetComponentInChildren<SlidingDoor>();
                }
            }
        }

        if (door != null) {
            door.IsLocked = false;
        }

        LevelManagementService.GetLevelController().SetLastCheckpoint(Checkpoint);
    }
}
