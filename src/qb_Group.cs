/*
 * Parents objects under one group object and keeps visible and frozen flags. CleanUp destroys the
 * group's GameObject along with its children.
 */
using System;

using UnityEngine;

public class qb_Group : MonoBehaviour {

	public string groupName;

	private bool visible;

	private bool frozen;

	public void AddObject(GameObject newObject) {
		newObject.transform.parent = this.transform;
	}

	public void Hide() {
		visible = false;
	}

	public void Show() {
		visible = true;
	}
	
	public void Freeze() {
		frozen = true;
	}
	
	public void UnFreeze() {
		frozen = false;
	}
	
	public void CleanUp() {
		UnityEngine.Object.DestroyImmediate(gameObject);
	}
}
