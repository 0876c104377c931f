/*
 * Spins the object around a vertical axis through the centre of its combined renderer bounds,
 * starting at a random yaw and turning Speed degrees per second.
 */
using UnityEngine;

class RotateAroundCenter : MonoBehaviour {

    public float Speed = 1f;
    Vector3 center;

    // Use this for initialization
    void Start()
    {
        Bounds bounds = CalculateBounds();
        center = bounds.center;
        PerformRandomStartRotation();
    }

    Bounds CalculateBounds()
    {
        // Bounds are measured with rotation set to identity and the original rotation is restored
        // afterwards, so the centre comes from the unrotated pose.
        Quaternion originalRotation = transform.rotation;
        transform.rotation = Quaternion.Euler(0, 0, 0);

        Renderer renderer = GetComponent<Renderer>();
        // With no renderer on this object the box starts at zero size at its position; the child
        // loop also includes this object's own renderer.
        Bounds bounds = renderer == null ? new Bounds(transform.position, Vector3.zero) : renderer.bounds;

        Renderer[] childRenderers = GetComponentsInChildren<Renderer>();
        foreach (var childRenderer in childRenderers)
            bounds.Encapsulate(childRenderer.bounds);

        transform.rotation = originalRotation;

        return bounds;
    }

    void PerformRandomStartRotation()
    {
        transform.RotateAround(center, Vector3.up, Random.Range(0, 360));
    }

    // Update is called once per frame
    void Update()
    {
        transform.RotateAround(center, Vector3.up, Time.deltaTime * Speed);
    }
}
