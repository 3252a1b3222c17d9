/*
 * Drops a color's transparency: the three-argument Color constructor sets alpha to 1.
 */
using UnityEngine;


namespace ZalroNix
{
	public static class GarnotiaUnityColorExtensions
	{
		// 透明度を無視して、RBG だけの色に圧縮する。
		public static Color AsOpaque( this Color c )
		{
			return new Color( c.r, c.g, c.b );
		}
	}
}
