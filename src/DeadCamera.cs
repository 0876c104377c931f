/*
 * Plays a death camera: the camera drops from one unit above the player toward the ground,
 * optionally turning to face the killer, while a dark red overlay fills the screen.
 * StartDeathEffect must run first, because it sets the path and creates the tint texture that
 * OnGUI and Update use. When the fall ends, the component and texture are destroyed and the
 * callback is invoked.
 */
using System;
using UnityEngine;

class DeadCamera : MonoBehaviour
{
	const float FallingSpeed = 0.2f;
	const float RotationSpeed = 2f;

	Vector3 endPosition;
	float fallingTime;
	Action onFinished;
	Quaternion playerRotation;
	Color tintColor = new Color(0.5f, 0, 0);
	float tintMaxAlpha = 1.0f;
	float tintStartAlpha;
	Texture2D tintTexture;
	Vector3 startPosition;
	Vector3? killerPosition;

	public void OnGUI()
	{
		// Mathf.Lerp clamps fallingTime to 0..1, so alpha stops at tintMaxAlpha. The 1x1 texture
		// is rewritten and stretched over the whole screen on each GUI call.
		tintColor.a = Mathf.Lerp(tintStartAlpha, tintMaxAlpha, fallingTime);

		tintTexture.SetPixel(0, 0, tintColor);
		tintTexture.Apply();
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), tintTexture);
	}

	public void StartDeathEffect(Vector3 playerPosition, Quaternion playerRotation, Vector3? killerPosition, Action onFinished)
	{
		transform.rotation = playerRotation;
		startPosition = playerPosition + Vector3.up * 1;
		RaycastHit hit;
		// If no ground is hit within 10 units, the camera stays where it starts.
		endPosition = startPosition;
		// The ray starts at the player's position, not at the raised start point, and the camera
		// ends half a unit above the ground it hits.
		if (Physics.Raycast(new Ray(playerPosition, Vector3.down), out hit, 10)) {
			endPosition = new Vector3(playerPosition.x,
				hit.point.y + 0.5f,
				playerPosition.z);
		}

		this.playerRotation = playerRotation;
		this.killerPosition = killerPosition;
		this.onFinished = onFinished;

		InitializeTint();
	}

	public void Update()
	{
		transform.position = Vector3.Lerp(startPosition, endPosition, fallingTime);
		// fallingTime grows by 0.2 per second, so the fall and the fade take five seconds.
		fallingTime += Time.deltaTime * FallingSpeed;

		if (fallingTime >= 1f) {
			Destroy(this);
			Destroy(tintTexture);
			onFinished();
		}

		if (killerPosition != null) {
			Vector3 direction = (killerPosition.Value - transform.position).normalized;
			Quaternion rotation = Quaternion.LookRotation(direction, Vector3.up);
			transform.rotation = Quaternion.Lerp(transform.rotation, rotation, RotationSpeed * Time.deltaTime);
		}
	}

	void InitializeTint()
	{
		tintTexture = new Texture2D(1, 1);

		tintColor.a = tintStartAlpha;
		tintTexture.SetPixel(0, 0, tintColor);
		tintTexture.Apply();
	}
}
