/*
 * Holds the power-of-two atlas sizes from 32 to 8192, with the matching text labels at the same
 * indexes.
 */
using UnityEngine;

namespace VeldaLin.Decals
{
	public static class qd_Const
	{
		public static int[] ATLAS_SIZES = new int[9] {
			32, 
			64, 
			128,
			256,
			512,
			1024,
			2048,
			4096,
			8192
		};

		public static string[] ATLAS_SIZES_STRING = new string[9] {
			"32", 
			"64", 
			"128",
			"256",
			"512",
			"1024",
			"2048",
			"4096",
			"8192"
		};
	}
}
