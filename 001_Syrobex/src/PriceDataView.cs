/*
 * Shows an item icon with a count. The three-argument SetData shows either "have/cost" in one
 * label, coloured by whether holdings cover the cost, or the cost and the holdings in separate
 * labels when a holding label is assigned. The two-argument form shows only the holdings.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>ポイントデータビュー.</summary>
public class PriceDataView : PrefabBehaviour
{
	//================================================================================
	// Inspector
	//================================================================================
	/// <summary>アイテムアイコン</summary>
	[SerializeField, DisplayName("アイテムアイコン")]
	private GameImageView iconImage = null;


	/// <summary>数値</summary>
	[SerializeField, DisplayName("数値")]
	private Text priceText = null;

    /// <summary>所持数</summary>
    [SerializeField, DisplayName("所持数")]
    private Text haveText = null;

	/// <summary>多</summary>
	[SerializeField, DisplayName("多")]
	private string manyTextColor = "ff52a5";

	/// <summary>少</summary>
	[SerializeField, DisplayName("少")]
	private string fewTextColor = "29a5dc";

	//================================================================================
	// Function
	//================================================================================

	/// <summary>
	/// 初期化.
	/// </summary>
	public override void Initialize()
	{
		isAutoInActive = true;
	}

	/// <summary>
	/// データを設定
	/// </summary>
	/// <param name="item">アイテム情報.</param>
	/// <param name="have">所持数.</param>
	/// <param name="cost">消費数.</param>
	public void SetData(MstItemData item, int have, int cost)
	{
		iconImage.LoadImageName(item.imageName);

        // The layout depends on whether the holding label is assigned in the inspector.
        if (null == this.haveText)
        {
            if (have >= cost)
            {
                // Rich-text colour tag; with the default colours, have 5 and cost 3 give
                // "<color=#ff52a5>5</color>/3".
                priceText.SetLabel(string.Format("<color=#{0}>{1}</color>/{2}", manyTextColor, have, cost));
            }
            else
            {
                // Holdings below the cost, e.g. have 2 and cost 3, use fewTextColor.
                priceText.SetLabel(string.Format("<color=#{0}>{1}</color>/{2}", fewTextColor, have, cost));
            }
        }
        else
        {
            priceText.SetLabel(cost);
            haveText.SetLabel(string.Format("所持：{0}", have));
        }
	}

    /// <summary>
    /// データを設定
    /// </summary>
    /// <param name="item">アイテム情報.</param>
    /// <param name="have">所持数.</param>
    public void SetData(MstItemData item, int have)
    {
        // Forces the SCENE cache type, replacing any type set earlier through SetCacheType.
        iconImage.SetCacheType(Cache.CACHE_TYPE.SCENE);
        iconImage.LoadImageName(item.imageName);
        priceText.SetLabel(have);
    }

    /// <summary>
    /// キャッシュタイプを予め設定しておく
    /// </summary>
    /// <param name="type"></param>
    public void SetCacheType(Cache.CACHE_TYPE type)
    {
        // Checked for null here, unlike in the SetData methods.
        if (null != this.iconImage)
        {
            this.iconImage.SetCacheType(type);
        }
    }
}
