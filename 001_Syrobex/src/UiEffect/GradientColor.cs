/*
 * Holds only two public color fields, defaulting to white at the top and black at the bottom.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace UiEffect
{
	/// <summary>
	/// 上から下への色のグラデーション. 描画はエンジンが行い、ここでは色を持つ.
	/// </summary>
	public class GradientColor : UIBehaviour
	{
		public Color colorTop = Color.white;
		public Color colorBottom = Color.black;
	}
}
