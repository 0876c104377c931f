/*
 * Holds one shared string constant, ParentToHitTransform.
 */
using UnityEngine;

public class qd_Constant
{
	public const string ParentToHitTransform = "qd_ParentToHitTransform";
}
