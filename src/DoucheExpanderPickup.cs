/*
 * A trigger pickup that, on the first player contact, sets the level controller's
 * PlayerHasExpander flag, hides the model and removes the highlight child.
 */
using UnityEngine;

internal class DoucheExpanderPickup : MonoBehaviour, ISpawnable
{
	public GameObject ExpanderModel;
	public AudioClip SoundEffect;
	bool taken;

	public string SpawnTag { get; set; }

	public void OnTriggerEnter(Collider other)
	{
		if (taken) {
			return;
		}

		if (other.gameObject.CompareTag("Player")) {
			taken = true;
			var levelController = LevelManagementService.GetLevelController();
			// The voice-over plays only if the player did not already hold the expander.
			if (!levelController.PlayerHasExpander) {
				LevelManagementService.GetLevelController ().PlayLoudVoiceOver (SoundEffect);
			}
			levelController.PlayerHasExpander = true;
			ExpanderModel.GetComponent<Renderer>().enabled = false;
			Destroy(GetComponentInChildren<PickupHighlight>().gameObject);
		}
	}
}
