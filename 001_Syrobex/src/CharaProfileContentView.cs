/*
 * Base class for the character profile tabs: it holds four serialized groups of graphics with one
 * color per group. SetThemeColor paints groups A to D with the matching colors from a ColorDefine
 * and keeps those colors, while SetData does nothing here and is overridden by the tab views.
 */
using UnityEngine;
using UnityEngine.UI;
using Syrobex;

public class CharaProfileContentView : PrefabBehaviour
{
	[SerializeField]
	protected Graphic[] groupA;
	[SerializeField]
	protected Graphic[] groupB;
	[SerializeField]
	protected Graphic[] groupC;
	[SerializeField]
	protected Graphic[] groupD;

	[SerializeField]
	protected Color colorA = new Color(1, 1, 1, 1);
	[SerializeField]
	protected Color colorB = new Color(1, 1, 1, 1);
	[SerializeField]
	protected Color colorC = new Color(1, 1, 1, 1);
	[SerializeField]
	protected Color colorD = new Color(1, 1, 1, 1);

	/// <summary>
	/// キャラ情報をセット
	/// </summary>
	public virtual void SetData(MstCharaData data, bool isDebug = false)
	{
	}

	/// <summary>
	/// テーマカラーをセット
	/// </summary>
	/// <param name="data"></param>
	public virtual void SetThemeColor(CharaProfileColorContainer.ColorDefine data)
	{
		// A character without a color entry leaves every graphic and every stored color as it was.
		if(data == null)
		{
			return;
		}
		ChangeGroupColor(groupA, data.A);
		ChangeGroupColor(groupB, data.B);
		ChangeGroupColor(groupC, data.C);
		ChangeGroupColor(groupD, data.D);

		this.colorA = data.A;
		this.colorB = data.B;
		this.colorC = data.C;
		this.colorD = data.D;
	}

	protected void ChangeGroupColor(Graphic[] array, Color col)
	{
		// Null slots in a group are skipped, so an unassigned inspector entry does not stop the
		// rest being colored.
		foreach ( Graphic graphic in array )
		{
			if( null != graphic )
			{
				graphic.color = col;
			}
		}
	}
}
