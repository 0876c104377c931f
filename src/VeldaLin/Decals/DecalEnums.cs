using UnityEngine;
using System;
using ProBuilder2.Common;

namespace VeldaLin.Decals
{
	/// <summary>
	/// Determine instance placement logic.
	/// </summary>
	public enum Placement
	{
		Fixed,
		Random
	}

	/// <summary>
	/// Values are implicit, with Organizational as 0 and Atlas as 1.
	/// </summary>
	public enum DecalView
	{
		Organizational,
		Atlas
	}
}
