/*
 * Makes its spawn point the level's last checkpoint the first time the player enters this trigger;
 * later entries change nothing.
 */
using UnityEngine;

class InvisibleCheckpointTrigger : MonoBehaviour
{
    public SpawnPoint Checkpoint;

    bool used;

    public void OnTriggerEnter(Collider other)
    {
        if (used == true)
            return;

        if (other.gameObject.CompareTag("Player"))
        {
            used = true;
            ILevelController levelController = LevelManagementService.GetLevelController();
            levelController.SetLastCheckpoint(Checkpoint);
        }
    }
}
