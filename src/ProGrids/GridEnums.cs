/*
 * Enums for grid snap units and for axes, the axes as bit flags, in the ProGrids namespace.
 */
using UnityEngine;

namespace ProGrids
{
	/// <summary>
	/// Snap units.
	/// </summary>
	public enum SnapUnit
	{
		Meter	   = 0,
		Centimeter = 1,
		Millimeter = 2,
		Inch	   = 3,
		Foot	   = 4,
		Yard	   = 5,
		Parsec	   = 6
	}

	public enum Axis
	{
		None 	= 0,
		/// <summary>
		/// X, Y and Z each set exactly one distinct bit.
		/// </summary>
		X 		= 1 << 0,
		Y 		= 1 << 1,
		Z 		= 1 << 2,
		NegX 	= 1 << 3,
		NegY 	= 1 << 4 | Y | Z,
		NegZ 	= 1 << 5 | 1 << 4 | Y
	}
}
