/*
 * Scatters ObjectCount copies of Prefab at random points in a square 2 * Radius wide on the
 * horizontal plane through this object, keeping the prefab's rotation and parenting each copy
 * here.
 */
using UnityEngine;

class ObjectPlaneInstantiator : MonoBehaviour
{
	public GameObject Prefab;
	public float Radius = 5;
	public int ObjectCount = 10;

	void Start()
	{
		for (var index = 0; index < ObjectCount; index++)
		{
			var instance = GameObject.Instantiate(Prefab, transform.position + new Vector3(Random.Range(-Radius, Radius), 0, Random.Range(-Radius, Radius)), Prefab.transform.rotation);
			instance.transform.parent = transform;
		}
	}
}
