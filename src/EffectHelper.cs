/*
 * Spawns an effect prefab and plays its ParticleSystem if it has one. The instance is destroyed
 * after the system's duration, or at once when there is no system.
 */
using UnityEngine;

static class EffectHelper
{
	public static void PlayParticleEffect(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		var effectGo = Object.Instantiate(prefab,
			position,
			rotation);
		var particleSystem = effectGo.GetComponent<ParticleSystem>();
		if (particleSystem != null) {
			particleSystem.Play();
		}
		Object.Destroy(effectGo, particleSystem != null ? particleSystem.duration : 0f);
	}
}
