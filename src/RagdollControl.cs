using UnityEngine;

/// <summary>
/// Enables Ragdoll mode.
/// </summary>
class RagdollControl : MonoBehaviour
{
    void Awake()
    {
    }

    /// <summary>
    /// Rigidbodies start kinematic so the body follows its animation until EnableRagdoll is called.
    /// </summary>
    void Start() {
        DisableRagdoll();
    }

    /// <summary>
    /// Enables ragdoll mode by making all rigigbodies non-kinematic.
    /// </summary>
    public void EnableRagdoll() {
        Rigidbody[] rigidbodies = gameObject.GetComponentsInChildren<Rigidbody>();
        foreach (var rb in rigidbodies) {
            rb.isKinematic = false;
            // Woken explicitly so bodies that were sleeping respond to gravity and Slam at once.
            rb.WakeUp();
        }
    }

    /// <summary>
    /// Disables ragdoll mode by making all rigigbodies kinematic.
    /// </summary>
    public void DisableRagdoll() {
        Rigidbody[] rigidbodies = gameObject.GetComponentsInChildren<Rigidbody>();
        foreach (var rb in rigidbodies) {
            rb.isKinematic = true;
        }
    }

    /// <summary>
    /// Applies the same force to every child body, so heavier parts move less.
    /// </summary>
    public void Slam(Vector3 slam) {
        Rigidbody[] rigidbodies = gameObject.GetComponentsInChildren<Rigidbody>();
        foreach (var rb in rigidbodies) {
            rb.AddForce(slam);
        }
    }
}
