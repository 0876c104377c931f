/*
 * Draws a world-space line between From and To, fixed at their positions at Start. It flickers the
 * line by swapping to a random material every 0.02 to 0.1 seconds.
 */
using UnityEngine;

class ElectroCharge : MonoBehaviour
{
    LineRenderer lineRenderer;
    public float Width = 0.05f;
    public Transform From;
    public Transform To;

    public Material[] Materials;
    int currentMaterialIndex;

    void Start()
    {
        lineRenderer = GetComponent<LineRenderer>();
        lineRenderer.useWorldSpace = true;
        lineRenderer.SetWidth(Width, Width);
        lineRenderer.SetPositions(new[] { From.position, To.position });

        SetNextMaterial();
    }

    void Update()
    {
    }

    /// <summary>
    /// With two or more materials, picks a random index different from the current one. With one
    /// material, reapplies it. With an empty array, it stops rescheduling itself.
    /// </summary>
    void SetNextMaterial()
    {
        var materialsLength = Materials.Length;
        if (materialsLength == 0)
            return;

        int newIndex = currentMaterialIndex;
        if (materialsLength > 1) {
            while (newIndex == currentMaterialIndex) {
                newIndex = Random.Range(0, materialsLength);
            }
        }

        lineRenderer.material = Materials[newIndex];
        currentMaterialIndex = newIndex;

        Invoke("SetNextMaterial", Random.Range(0.02f, 0.1f));
    }
}
