/*
 * Sets one color or one raycast-target flag on every active Graphic on this object and its
 * children; inactive ones are skipped and keep their values.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Syrobex
{
	/// <summary>
	/// 子の表示中の Graphic にまとめて色とタッチの可否を設定する.
	/// </summary>
	public class AppendCanvasGroup : MonoBehaviour
	{
		public void SetColor(Color color)
		{
			foreach (var graphic in GetComponentsInChildren<Graphic>())
			{
				graphic.color = color;
			}
		}

		public void SetLaycastTarget(bool isTarget)
		{
			foreach (var graphic in GetComponentsInChildren<Graphic>())
			{
				graphic.raycastTarget = isTarget;
			}
		}
	}
}
