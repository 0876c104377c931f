/*
 * Places a small remains object, with a random size and a random turn, on the ground below it, and
 * keeps at most four of them in the level by destroying the oldest.
 */
using System;
using UnityEngine;

class Remains : MonoBehaviour
{
    public void LayOnFloor()
    {
        var scale = UnityEngine.Random.Range(0.25f, 0.35f);
        transform.localScale = Vector3.one * scale;

        RaycastHit raycastHit;

        // Looks at most 10 units down; with no ground in reach the object keeps its height and
        // gets no random turn.
        if (Physics.Raycast(
            new Ray(transform.position, Vector3.down),
            out raycastHit, 10f))
        {
            transform.position = new Vector3(
                transform.position.x, raycastHit.point.y, transform.position.z);
            transform.Rotate(
                new Vector3(0f, UnityEngine.Random.Range(0f, 360f), 0f));
        }

        var queue = LevelManagementService.GetLevelController().RemainsQueue;
        queue.Enqueue(gameObject);
        if (queue.Count >= 5)
            Destroy(queue.Dequeue());
    }
}
