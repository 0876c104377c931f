/*
 * Every 0.1 seconds, colours an indicator mesh red or green: red when the door is locked, or when
 * the door opens from one side only and that side is not IndicatorSide.
 */
using UnityEngine;

class DoorStateIndicator : MonoBehaviour
{
	Material material;

	public SlidingDoor Door;
	public SlidingDoor.DoorSide IndicatorSide;

	public void Awake()
	{
		material = GetComponent<MeshRenderer>().material;
		// The string must match the method name UpdateInidicator exactly.
		InvokeRepeating("UpdateInidicator", 0.0f, 0.1f);
	}

	private void UpdateInidicator()
	{
		bool locked = Door.IsLocked;
		if (!locked && Door.OpenableFromSide != SlidingDoor.DoorSide.Both)
			locked = IndicatorSide != Door.OpenableFromSide;
		material.color = locked ? Color.red : Color.green;
	}
}
