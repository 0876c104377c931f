/*
 * Contract for things the player can use, receiving the using GameObject.
 */
using UnityEngine;

interface IPlayerUsable
{
    void Use(GameObject user);
}
