/*
 * Passes the player entering and leaving this trigger to the IEnemyAI found on this object or a
 * parent, such as FlymanAI's chase and idle switches; without one, it does nothing.
 */
using UnityEngine;

class SimplePlayerProximityDetection : MonoBehaviour
{
    IEnemyAI ai;

    public void Start()
    {
        ai = GetComponentInParent<IEnemyAI>();
    }

    public void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player") && ai != null)
            ai.OnPlayerEnteredProximity();
    }

    public void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Player") && ai != null)
            ai.OnPlayerExitedProximity();
    }
}
