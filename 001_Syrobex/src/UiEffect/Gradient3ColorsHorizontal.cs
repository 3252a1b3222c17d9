/*
 * Holds only three public color fields, defaulting to red, yellow and blue; no drawing code runs
 * here.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace UiEffect
{
	/// <summary>
	/// 左・中・右の3色の横のグラデーション. 描画はエンジンが行い、ここでは色を持つ.
	/// </summary>
	public class Gradient3ColorsHorizontal : UIBehaviour
	{
		public Color colorLeft = Color.red;
		public Color colorMid = Color.yellow;
		public Color colorRight = Color.blue;
	}
}
