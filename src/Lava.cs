/*
 * Deals 100 damage, with no source, to the Health of any Player-tagged object entering this
 * trigger.
 */
using UnityEngine;

class Lava : MonoBehaviour
{
    public void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            var health = other.gameObject.GetComponent<Health>();
            health.DamageHealth(100, null);
        }
    }
}
