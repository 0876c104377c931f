/*
 * Builds a grid of laser lines as child LineRenderers, then flickers it by hiding and showing
 * random lines at random intervals. Start creates the grid once and schedules the first Blink, and
 * each Blink schedules the next one through Invoke.
 */
using UnityEngine;
using System.Collections.Generic;

class LaserMesh : MonoBehaviour
{
    public Material LaserMaterial;

    public float Width = 5;
    public float Height = 5;
    public float Distance = 1f;
    public float Thickness = 0.1f;

    /// <summary>
    /// Every created renderer; visibleLines and invisibleLines split these same renderers by their
    /// enabled state.
    /// </summary>
    private List<LineRenderer> lines = new List<LineRenderer>();
    private List<LineRenderer> visibleLines = new List<LineRenderer>();
    private List<LineRenderer> invisibleLines = new List<LineRenderer>();

    void Start()
    {
        CreateLines();
        BlinkNextTime();
    }

    void Update()
    {
    }

    void BlinkNextTime()
    {
        Invoke("Blink", Random.Range(0f, 0.5f));
    }

    void Blink()
    {
        // Both checks need two lines, so the first call only hides one. Every later call hides one
        // line and then shows one, so one line stays hidden after each Blink.
        if (visibleLines.Count > 1)
        {
            var index = Random.Range(0, visibleLines.Count);
            var line = visibleLines[index];
            visibleLines.RemoveAt(index);
            line.enabled = false;
            invisibleLines.Add(line);
        }
        if (invisibleLines.Count > 1)
        {
            var index = Random.Range(0, invisibleLines.Count);
            var line = invisibleLines[index];
            invisibleLines.RemoveAt(index);
            line.enabled = true;
            visibleLines.Add(line);
        }
        BlinkNextTime();
    }

    LineRenderer CreateLine(Vector3 a, Vector3 b)
    {
        var go = new GameObject();
        go.transform.parent = transform;
        go.transform.position = transform.position;
        go.transform.rotation = transform.rotation;
        
        var renderer = go.AddComponent<LineRenderer>();
        // Local space lets the points a and b follow the child, which copies this object's
        // position and rotation, so the grid moves with its parent.
        renderer.useWorldSpace = false;
        renderer.SetPositions(new[] { a, b });
        renderer.material = LaserMaterial;
        renderer.SetWidth(Thickness, Thickness);
        return renderer;
    }

    void CreateLines()
    {
        // With Width=Height=5 and Distance=1, y runs 0..5, giving six horizontal lines plus six
        // vertical ones. A Distance of zero or less never ends these loops.
        for (float y = 0; y <= Height; y += Distance)
        {
            lines.Add(CreateLine(new Vector3(0, y), new Vector3(Width, y)));
        }

        for (float x = 0; x <= Width; x += Distance)
        {
            lines.Add(CreateLine(new Vector3(x, 0), new Vector3(x, Height)));
        }

        visibleLines.AddRange(lines);
    }
}
