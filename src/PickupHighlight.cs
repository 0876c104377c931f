/*
 * Surrounds the object with small quads that orbit its position, each about its own random axis
 * while facing the main camera. Start builds the quads as children; each frame Update turns every
 * one by its speed times the frame time through RotateSpark, which also re-aligns it to the
 * camera.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Highlights pickups.
/// </summary>
class PickupHighlight : MonoBehaviour
{
	#region Fields

	private const int SparksCount = 6;

	public Material SparkMaterial; // Sparkles material.
	public float OrbitRadius = 1;

	private List<Spark> sparks = new List<Spark>();

	#endregion

	#region Methods

	private void AddSpark()
	{
		var gameObject = GameObject.CreatePrimitive(PrimitiveType.Quad);
		// With the collider off, the quads take no part in physics or raycasts.
		gameObject.GetComponent<Collider>().enabled = false;
		var transform = gameObject.transform;
		transform.localScale = Vector3.one * 0.08f;
		transform.parent = this.transform;
		gameObject.GetComponent<MeshRenderer>().material = SparkMaterial;

		// Create spark.
		var spark = new Spark
		{
			Transform = transform,
			Speed = 400 * OrbitRadius,
			Axis = Random.insideUnitSphere // axis to rotate about
		};

		// Set up spark's initial position.
		transform.localPosition = Vector3.Cross(Vector3.up, spark.Axis).normalized * OrbitRadius;
		// The integer overload returns 0 to 359, so sparks start at scattered angles around their
		// orbit circle.
		RotateSpark(spark, Random.Range(0, 360));

		// Save spark.
		sparks.Add(spark);
	}

	private void Start()
	{
		// Add sparks.
		for (var i = 0; i < SparksCount; ++i)
			AddSpark();
	}

	private void Update()
	{
		foreach (var spark in sparks)
		{
			RotateSpark(spark, Time.deltaTime * spark.Speed);
		}
	}

	/// <summary>
	/// The delta is in degrees; with no main camera only the orbit step runs.
	/// </summary>
	private void RotateSpark(Spark spark, float delta)
	{
		var camera = Camera.main;
		if (camera != null)
		{
			// Orient sparkle with camera.
			spark.Transform.LookAt(
				spark.Transform.position + camera.transform.rotation * Vector3.forward,
				camera.transform.rotation * Vector3.up);
		}

		// Rotate this spark around pickup face.
		spark.Transform.RotateAround(
			transform.position,
			spark.Axis,
			delta);
	}

	#endregion


	private class Spark
	{
		public Transform Transform;
		/// <summary>
		/// Degrees per second, set to 400 times OrbitRadius, so a radius of 1 gives 400.
		/// </summary>
		public float Speed;
		public Vector3 Axis;
	}
}
