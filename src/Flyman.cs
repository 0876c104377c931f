/*
 * Only caches the object's Animation component when the object starts.
 */
using UnityEngine;

class Flyman : MonoBehaviour
{
    const string WalkAnimationName = "FlyWalk";
    const string IdleAnimationName = "FlymanIdle";

    Animation animation;

	void Start()
    {
        animation = GetComponent<Animation>();
	}
}
