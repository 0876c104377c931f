/*
 * On start, takes the object's Animation component, makes the idle and walk clips loop at speeds
 * 0.4 and 3, and starts the walk clip playing.
 */
using UnityEngine;

class Fly : MonoBehaviour
{
    const string WalkAnimationName = "FlyWalk";
    const string IdleAnimationName = "FlyIdle";

    Animation animation;

    void Start()
    {
        animation = GetComponent<Animation>();

        animation[IdleAnimationName].speed = 0.4f;
        animation[IdleAnimationName].clip.wrapMode = WrapMode.Loop;

        animation[WalkAnimationName].speed = 3f;
        animation[WalkAnimationName].clip.wrapMode = WrapMode.Loop;

        animation.Play(WalkAnimationName);
    }

    void OnTriggerEnter(Collider other)
    {
    }

    void Update()
    {
    }
}
