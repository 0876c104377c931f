/*
 * Looks up the Player-tagged object on each access; returns null when none exists.
 */
using UnityEngine;

public static class TaggedObjects
{ 
    public static GameObject Player
    {
        get { return GameObject.FindGameObjectWithTag("Player"); }
    }
}
