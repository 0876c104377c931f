/*
 * Plays a sound loudly as a voice-over through the level controller the first time the player
 * enters this trigger; later entries are ignored.
 */
using UnityEngine;

class ForestTrigger : MonoBehaviour
{
    public AudioClip SoundEffect;

    bool used;

	public void OnTriggerEnter(Collider other)
    {
        if (used == true)
            return;

        if (other.gameObject.CompareTag("Player"))
        {
            used = true;
            LevelManagementService.GetLevelController()
                .PlayLoudVoiceOver(SoundEffect);
        }
    }
}
