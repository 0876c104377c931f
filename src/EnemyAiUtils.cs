/*
 * Turns a transform toward a target by a frame-rate scaled slerp step. At speed 5 and 60 fps, each
 * frame covers about 8% of the remaining angle.
 */
using UnityEngine;

internal static class EnemyAiUtils
{
	public static void RotateTowards(Transform toRotate, Transform target, float turnAngularSpeed)
	{
		Vector3 newHeading = (target.position - toRotate.position).normalized;
		Quaternion newRotation = Quaternion.LookRotation(newHeading);
		toRotate.rotation = Quaternion.Slerp(toRotate.rotation,
			newRotation,
			Time.deltaTime * turnAngularSpeed);
	}
}
