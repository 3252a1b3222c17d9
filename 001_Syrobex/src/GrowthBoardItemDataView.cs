/*
 * Shows one required item with its image, name and count, or a placeholder when InitNotDataView is
 * called instead; each init method hides one of the two groups and shows the other.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GrowthBoardItemDataView : PrefabBehaviour
{
	/// <summary>
	/// 表示するデータがない場合の表示
	/// </summary>
    [SerializeField]
    [DisplayName("表示するデータがない場合の表示")]
    GameObject gmoNotDisp;

	/// <summary>
	/// 表示パラメータグループ
	/// </summary>
    [SerializeField]
    [DisplayName("表示パラメータグループ")]
    GameObject gmoDispGroup;

	/// <summary>
	/// アイテムイメージ
	/// </summary>
    [SerializeField]
    [DisplayName("アイテムイメージ")]
    GameImageView       imgItem;

	/// <summary>
	/// アイテム名
	/// </summary>
    [SerializeField]
    [DisplayName("アイテム名")]
    private Text txtItemName;

	/// <summary>
	/// アイテム数
	/// </summary>
    [SerializeField]
    [DisplayName("アイテム数")]
    private Text txtNeedItemNum;

    // 初期化メソッド
	public void InitDataView(MstItemData mstItemData, int haveNum, int needNum, DEFINE_GROWTH_BOARD.PANEL_STATUS panelStatus)
	{
        gmoNotDisp.SafeActive(false);
        gmoDispGroup.SafeActive(true);

        imgItem.LoadImageName(mstItemData.imageName);
        txtItemName.SetLabel(mstItemData.itemName);
        // Released panels show only the needed count; otherwise the label reads have/need with the
        // held number coloured.
        if(panelStatus == DEFINE_GROWTH_BOARD.PANEL_STATUS.RELEASED)
		{
            txtNeedItemNum.SetLabel(needNum);
        }
        else
		{
			// Holding enough uses ITEM_RED_COLOR and falling short uses ITEM_BLUE_COLOR; for
			// example, 3 held of 5 needed shows the 3 in the blue colour followed by /5.
			if(needNum <= haveNum)
			{
                // ToHtmlStringRGBA returns hex digits without a leading #, so the format string
                // adds it for the rich-text color tag.
                string resultText = String.Format("<color=#{0}>{1}</color>/{2}",
                            ColorUtility.ToHtmlStringRGBA(AppDefine.ITEM_RED_COLOR),
                            haveNum,
                            needNum);

                txtNeedItemNum.SetLabel(resultText);
            }
			else
			{
                string resultText = String.Format("<color=#{0}>{1}</color>/{2}",
                            ColorUtility.ToHtmlStringRGBA(AppDefine.ITEM_BLUE_COLOR),
                            haveNum,
                            needNum);

                txtNeedItemNum.SetLabel(resultText);
            }
        }
	}

    public void InitNotDataView()
    {
        gmoNotDisp.SafeActive(true);
        gmoDispGroup.SafeActive(false);
    }
}
