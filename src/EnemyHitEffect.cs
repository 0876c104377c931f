/*
 * Gives an enemy hit feedback. A trigger hit from a WeaponProjectile-tagged object swaps in a hit
 * material for 0.05 seconds, and OnHitTaken pauses the animation for 0.1 seconds while IsHitFrozen
 * reports the freeze. Start must run before either, because it looks up the animation control and
 * the skinned mesh renderer.
 */
using System;
using System.Collections;
using UnityEngine;

class EnemyHitEffect : MonoBehaviour
{
	const float HitFlashTime = 0.05f;
	const float HitFreezeTime = 0.1f;
	AnimationControl animationControl;
	public Material EnemyHitMaterial;
	Renderer meshRenderer;
	Material originalMaterial;
	Action onUnfreeze;

	public bool IsHitFrozen { get; private set; }

	void OnTriggerEnter(Collider other)
	{
		if (!other.gameObject.CompareTag("WeaponProjectile")) {
			return;
		}

		StartCoroutine(CollideFlash());
	}

	IEnumerator CollideFlash()
	{
		// Keeps the material from before the first flash so it can be restored after 0.05 s.
		if (originalMaterial == null)
			originalMaterial = meshRenderer.material;
		meshRenderer.material = EnemyHitMaterial;

		yield return new WaitForSeconds(HitFlashTime);

		meshRenderer.material = originalMaterial;
	}

	void Start()
	{
		animationControl = GetComponent<AnimationControl>();
		meshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
	}

	public void OnHitTaken(Action onUnfreeze)
	{
		// A later hit before the unfreeze replaces this callback and schedules another Unfreeze.
		this.onUnfreeze = onUnfreeze;

		animationControl.Pause();
		IsHitFrozen = true;
		Invoke("Unfreeze", HitFreezeTime);
	}

	void Unfreeze()
	{
		if (onUnfreeze != null) {
			onUnfreeze();
		}

		animationControl.Resume();
		IsHitFrozen = false;
	}
}
