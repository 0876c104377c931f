/*
 * Draws a line hanging down from this object whose length drifts back and forth between LengthFrom
 * and LengthTo. Start picks random widths and a starting length; SetNextVelocity reverses the
 * direction of growth at random times and schedules itself again, and Update redraws the line and
 * moves the length by the velocity.
 */
using UnityEngine;

class Icicle : MonoBehaviour
{
    public float LengthFrom = 1f;
    public float LengthTo = 5f;

    public float ChangeTimeFrom = 1f;
    public float ChangeTimeTo = 5f;

    public float SpeedFrom = 1f;
    public float SpeedTo = 3f;

    public float StartWidthFrom = 0.1f;
    public float StartWidthTo = 0.2f;

    public float EndWidthFrom = 0.01f;
    public float EndWidthTo = 0.02f;

    LineRenderer lineRenderer;
    float currentLength;
    float currentVelocity;

    void Start()
    {
        lineRenderer = GetComponent<LineRenderer>();
        lineRenderer.useWorldSpace = true;
        lineRenderer.SetWidth(UnityEngine.Random.Range(StartWidthFrom, StartWidthTo),
            UnityEngine.Random.Range(EndWidthFrom, EndWidthTo));
        SetInitialLength();
        SetLine();
        SetNextVelocity();
    }

    void SetInitialLength()
    {
        currentLength = UnityEngine.Random.Range(LengthFrom, LengthTo);
    }

    /// <summary>
    /// The sign is the opposite of the current velocity, so growing and shrinking alternate. At
    /// start the velocity is 0 and Mathf.Sign(0) is 1, so the first move shrinks; outside the range
    /// the sign is forced back toward it.
    /// </summary>
    void SetNextVelocity()
    {
        var growthSign = -Mathf.Sign(currentVelocity);

        if (currentLength < LengthFrom)
            growthSign = 1f;
        if (currentLength > LengthTo)
            growthSign = -1f;

        currentVelocity = UnityEngine.Random.Range(SpeedFrom, SpeedTo) * growthSign;

        Invoke("SetNextVelocity", UnityEngine.Random.Range(ChangeTimeFrom, ChangeTimeTo));
    }

    /// <summary>
    /// The points are in world space, so the line follows the object's current position and always
    /// points straight down, whatever its rotation.
    /// </summary>
    void SetLine()
    {
        lineRenderer.SetPositions(new Vector3[]
        {
            transform.position,
            transform.position + Vector3.down * currentLength
        });
    }

    void Update()
    {
        SetLine();

        // Once the length leaves the range, the velocity is turned back at once instead of waiting
        // for the timed change.
        if (currentLength < LengthFrom || currentLength > LengthTo)
            SetNextVelocity();

        currentLength += currentVelocity * Time.deltaTime;
    }
}
