/*
 * On the player's first entry into the trigger, grants the wand, records the checkpoint and level
 * flag, shows the shooting hint, removes the display model, unlocks and opens the door, plays an
 * effect and, one second later, a voice-over.
 */
using UnityEngine;

class WandWeaponPickup : MonoBehaviour
{
    public GameObject WandModel;
    public SlidingDoor Door;
    public AudioClip VoiceOver;
    public AudioClip Effect;
    public SpawnPoint Checkpoint;

    bool taken;

    public void OnTriggerEnter(Collider other)
    {
        if (taken)
            return;

        if (other.gameObject.CompareTag("Player"))
        {
            taken = true;

            PlayerWeapons playerWeapons = other.gameObject.GetComponent<PlayerWeapons>();
            playerWeapons.ActivateWeapon(PlayerWeaponType.Wand);

            ILevelController levelController = LevelManagementService.GetLevelController();
            levelController.SetLastCheckpoint(Checkpoint);
            levelController.PlayerHasDouche = true;
            LevelManagementService.GetLevelController().SetPlayerInstruction("Left  Mouse  Button  to  shoot  the  douche.");

            Destroy(WandModel);

            // Unlocking first lets the door's lock check pass unless the door only opens from the
            // other side.
            Door.IsLocked = false;
            Door.Use(other.gameObject);
            AudioHelper.PlayClip(Effect);

            Invoke("PlayVoiceOver", 1.0f);
        }
    }

    void PlayVoiceOver()
    {
        AudioHelper.PlayClip(VoiceOver);
    }
}
