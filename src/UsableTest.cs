/*
 * Minimal usable object that logs USE to the console whenever used.
 */
using UnityEngine;

class UsableTest : MonoBehaviour, IPlayerUsable {
    public void Use(GameObject user)
    {
        Debug.Log("USE");
    }
}
