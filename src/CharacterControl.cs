/*
 * Pushes the character along a horizontal offset over several frames.
 */
using UnityEngine;

class CharacterControl : MonoBehaviour  {
    const float SlamSpeed = 10.0f;
    bool doingSlam = false;
    Vector3 slamFrom;
    Vector3 slamTo;
    float slamCurveTime;

    public void SlamBack(Vector3 slam) {
        slamCurveTime = 0;

        slamFrom = transform.position;
        slamTo = slamFrom + slam;
        // Keeps the target at the starting height, so the push stays level.
        slamTo.y = slamFrom.y;

        doingSlam = true;
    }

    void Start() {
    }

    public void Update() {
        if (doingSlam) {
            transform.position = Vector3.Lerp(slamFrom, slamTo, slamCurveTime);
            // The position is set before this increment. At SlamSpeed 10 the parameter passes 1
            // after about 0.1 s of frame time, which ends the push.
            slamCurveTime += Time.deltaTime * SlamSpeed;
            if (slamCurveTime > 1.0f) {
                doingSlam = false;
            }
        }
    }

}
