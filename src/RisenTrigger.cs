/*
 * The first time the player enters this trigger, sets the level controller's Exiting flag and
 * plays the clap sound; later entries do nothing.
 */
using UnityEngine;

class RisenTrigger : MonoBehaviour
{
    public AudioClip ClapSound;

    bool used;

    public void OnTriggerEnter(Collider other)
    {
        if (used == true)
            return;

        if (other.gameObject.CompareTag("Player"))
        {
            used = true;
            LevelManagementService.GetLevelController().Exiting= true;
            AudioHelper.PlayClip(ClapSound);
        }
    }
}
