/*
 * When the player touches this trigger, restores 40 health, capped by Health.RestoreHealth, plays
 * a sound and removes the pickup.
 */
using UnityEngine;

class HealthPickup : MonoBehaviour, ISpawnable
{
    public AudioClip SoundEffect;

    public string SpawnTag { get; set; }

    public void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            var health = other.gameObject.GetComponent<Health>();
            
            health.RestoreHealth(40);
            AudioHelper.PlayClip(SoundEffect);
            Destroy(gameObject);
        }
    }
}
