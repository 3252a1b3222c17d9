using UnityEngine;

using Syrobex;

/// <summary>
/// NGUIより前面表示したいSprite
/// </summary>
public class RenderFrontThanNGUI : ContentsBehaviour
{
	public int rQueue = 4000;

	private void Awake()
	{
		// マテリアル取得
		// 描画順を指定する範囲を 2000～5000 の間に設定し、NGUI より前面に表示、
		// 背面に表示したい場合は 1999 以下
		GetComponent<Renderer>().material.renderQueue = rQueue;

		// エフェクトのレイヤー調整
		Transform t = transform;
		for( int index = 0 ; index < t.childCount ; ++index )
		{
			// Only direct children are covered, and each must have a Renderer.
			t.GetChild( index ).gameObject.GetComponent<Renderer>().material.renderQueue = rQueue;
		}
	}
}
