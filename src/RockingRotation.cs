/*
 * Rocks the object by slerping from its current rotation toward a random offset of up to MaxAngle
 * per axis, picking a new target after a random delay of up to MaxTimeInterval seconds.
 */
using UnityEngine;

class RockingRotation : MonoBehaviour
{
    public float MaxAngle = 20f;
    
    public float MaxTimeInterval = 5f;

    private float t;

    private Quaternion start;

    private Quaternion end;

    void Start()
    {
        start = end = transform.rotation;
        SetNextRotationTarget();
    }

    void SetNextRotationTarget()
    {
        Invoke("SetRotationTarget", Random.Range(0, MaxTimeInterval));
    }

    void SetRotationTarget()
    {
        start = transform.rotation;
        end = start * Quaternion.Euler(new Vector3(
            Random.Range(0, MaxAngle),
            Random.Range(0, MaxAngle),
            Random.Range(0, MaxAngle)));

        t = 0;

        SetNextRotationTarget();
    }

    void Update () {
        transform.rotation = Quaternion.Slerp(start, end, t);
        // Slerp clamps t to 1, so about one second after a target is set the rotation rests at end
        // until the next target resets t.
        t += Time.deltaTime;
    }
}
