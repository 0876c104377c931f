/*
 * When an object tagged Player first enters this trigger, sets that player's IsUprising flag and
 * plays Sound; the used flag makes it fire once.
 */
using UnityEngine;

class ExitPortalUpstream : MonoBehaviour
{
    public AudioClip Sound;

    private bool used;
    
    public void OnTriggerEnter(Collider other)
    {
        if (used)
            return;
        
        if (other.gameObject.CompareTag("Player"))
        {
            used = true;
            PlayerControl playerControl = other.gameObject.GetComponent<PlayerControl>();
            playerControl.IsUprising = true;
            AudioHelper.PlayClip(Sound);
        }
    }
}
