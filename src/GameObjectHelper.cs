/*
 * Static helpers that walk Unity transform hierarchies up and down, match tags, set layers and
 * delay an action by one frame with a coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

static class GameObjectHelper
{
    /// <summary>
    /// Walks up the parents until it meets parent or passes the root. A transform counts as its own
    /// child, and a null parent gives true for any child, since the walk then ends at null.
    /// </summary>
    public static bool IsChildOf(Transform child, Transform parent)
    {
        Transform tr = child;

        while (tr != parent && tr != null)
            tr = tr.parent;

        return tr == parent;
    }

    public static GameObject FindChildWithTag(GameObject parent, string tag)
    {
        return FindChildrenWithTag(parent, tag).FirstOrDefault();
    }

    /// <summary>
    /// Lazy: the hierarchy is read when enumeration starts. GetComponentsInChildren includes the
    /// parent itself and by default skips inactive objects, so FindChildWithTag can return the
    /// parent.
    /// </summary>
    public static IEnumerable<GameObject> FindChildrenWithTag(GameObject parent, string tag)
    {
        var children = parent.GetComponentsInChildren<Transform>();

        foreach (var child in children)
        {
            var go = child.gameObject;
            if (go.CompareTag(tag))
            {
                yield return go;
            }
        }
    }

    /// <summary>
    /// Recurses depth-first through every descendant; a null object does nothing.
    /// </summary>
    public static void SetLayerRecursively(GameObject obj, int newLayer)
    {
        if (null == obj)
        {
            return;
        }

        obj.layer = newLayer;

        foreach (Transform child in obj.transform)
        {
            if (null == child)
            {
                continue;
            }
            SetLayerRecursively(child.gameObject, newLayer);
        }
    }

    /// <summary>
    /// Tests the object itself first and then each ancestor, returning null if none up to the root
    /// has the tag.
    /// </summary>
    public static GameObject FindParentWithTag(GameObject child, string tag)
    {
        var currentTransform = child.transform;
        while (currentTransform != null)
        {
            if (currentTransform.CompareTag(tag))
            {
                return currentTransform.gameObject;
            }

            currentTransform = currentTransform.parent;
        }
        return null;
    }

    /// <summary>
    /// Yields only direct children, in sibling order; the count is read once, so children must not
    /// be removed during enumeration.
    /// </summary>
    public static IEnumerable<Transform> GetChildren(GameObject parent)
    {
        int childCount = parent.transform.childCount;

        for (int i = 0; i < childCount; i++)
        {
            yield return parent.transform.GetChild(i);
        }
    }

    /// <summary>
    /// Only an exception thrown while starting the coroutine is caught and logged; the action runs
    /// a frame later, outside this try.
    /// </summary>
    public static void InvokeNextFrame(MonoBehaviour mb, Action action)
    {
        try
        {
            mb.StartCoroutine(_InvokeNextFrame(action));
        }
        catch
        {
            UnityEngine.Debug.Log("Trying to invoke " + action + " but it doesnt seem to exist");
        }
    }

    /// <summary>
    /// Yielding null resumes on the next frame, and then the action runs once.
    /// </summary>
    static IEnumerator _InvokeNextFrame(Action action)
    {
        yield return null;
        action();
    }
}
