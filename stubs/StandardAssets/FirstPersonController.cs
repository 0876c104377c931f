// A stand-in for the first-person controller of Unity's Standard Assets: it walks its object's
// CharacterController with the Horizontal and Vertical axes while keyboard input is on, turns the
// body by Mouse X and its child camera by Mouse Y (degrees), and applies gravity times
// m_GravityMultiplier.
using UnityEngine;

namespace UnityStandardAssets.Characters.FirstPerson
{
    [RequireComponent(typeof(CharacterController))]
    public class FirstPersonController : MonoBehaviour
    {
        const float WalkSpeed = 5f;

        public bool DisableKeyboardInput;
        public float m_GravityMultiplier = 2f;

        CharacterController characterController;
        Transform cameraTransform;
        float cameraPitch;
        float verticalSpeed;

        void Start()
        {
            characterController = GetComponent<CharacterController>();
            cameraTransform = GetComponentInChildren<Camera>().transform;
        }

        void Update()
        {
            transform.Rotate(new Vector3(0, Input.GetAxis("Mouse X"), 0));
            cameraPitch = Mathf.Clamp(cameraPitch - Input.GetAxis("Mouse Y"), -90, 90);
            cameraTransform.localRotation = Quaternion.Euler(cameraPitch, 0, 0);

            var walk = Vector3.zero;
            if (!DisableKeyboardInput)
            {
                walk = (transform.forward * Input.GetAxis("Vertical") + transform.right * Input.GetAxis("Horizontal")).normalized * WalkSpeed;
            }

            if (characterController.isGrounded && verticalSpeed < 0)
            {
                verticalSpeed = 0;
            }
            verticalSpeed += Physics.gravity.y * m_GravityMultiplier * Time.deltaTime;
            characterController.Move((walk + Vector3.up * verticalSpeed) * Time.deltaTime);
        }
    }
}
