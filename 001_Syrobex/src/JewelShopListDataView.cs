/*
 * Renders one jewel shop row: image, name, price, purchase limit and remaining sale period, with
 * buy and detail buttons that pass the row's data to callbacks from the owning list. The full
 * InitData sets the button state and limit text, then the master-data InitData fills the rest,
 * including the first period label. Update redraws the period label on a schedule chosen by
 * SetTerm, and when the period has run out SetTerm disables the buy button.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Globalization;

public class JewelShopListDataView : PrefabBehaviour
{
	[SerializeField]
	ButtonComponent btnBuy = null;
	[SerializeField]
	ButtonComponent btnDetail = null;
    [SerializeField]
    GameImageView imgShopItemImage = null;
	[SerializeField]
	Text txtItemName = null;
	[SerializeField]
	Text txtRestTerm = null;
	[SerializeField]
	Text txtPaymentNum = null;
	[SerializeField]
	GameObject gmoLimit = null;
	[SerializeField]
	GameObject gmoUnLimit = null;
	[SerializeField]
	Text txtRestNum = null;
	[SerializeField]
	Text txtMaxNum = null;

	[SerializeField]
	GameObject gmoNewIcon = null;



	[SerializeField]
	bool nameIsMultiLine = true;

	const string strFormatDayly = "1日 {0}回";
	const string strFormatLimited = "期間中 {0}回";

	UserJewelShopData userJewelData = null;
	Action<UserJewelShopData> selectAction = null;
	Action<UserJewelShopData> detailAction = null;

	/// <summary>
	/// Time at which Update next redraws the period label; DateTime.MaxValue stops further redraws.
	/// </summary>
	DateTime nextTermCheckDate = DateTime.MinValue;

	void Awake()
	{
		btnBuy.SetBtnInit(OnPushedBuy);
		btnDetail.SetBtnInit(OnPushedDetail);
	}

	public void InitData(UserJewelShopData _userJewel, bool isNew, Action<UserJewelShopData> _selectAction, Action<UserJewelShopData> _detailAction)
	{
		this.selectAction = _selectAction;
		this.detailAction = _detailAction;
		userJewelData = _userJewel;

		this.UpdateNewFlg(isNew);

		var jewelData = userJewelData.mstJewel;

		if (btnBuy != null)
		{
			var isAvaible = userJewelData.isAvaiable;

			// Unavailable entries get a button that both looks and acts disabled.
			btnBuy.State = isAvaible;
			btnBuy.enabled = isAvaible;
		}

		this.InitData(jewelData);

		// A limit of 0 or less counts as unlimited and shows the unlimited marker instead.
		var limitExists = jewelData.buyLimitCnt > 0;

		gmoLimit.SafeActive(limitExists);
		gmoUnLimit.SafeActive(!limitExists);

		if (limitExists)
		{
			// Remaining purchases, e.g. a limit of 5 with 2 bought shows 3; the max label uses the
			// daily format for daily sales and the period format otherwise.
			var restCnt = jewelData.buyLimitCnt - userJewelData.buyCnt;
			txtRestNum.SetLabel(restCnt);
			if(jewelData.salesType == AppDefine.SALE_TYPE.DAYLY)
			{
				txtMaxNum.SetLabel(string.Format(strFormatDayly, jewelData.buyLimitCnt));
			}
			else
			{
				txtMaxNum.SetLabel(string.Format(strFormatLimited, jewelData.buyLimitCnt));
			}
		}
	}

	public void InitData(MstShopJewelData jewelData)
	{
        if (imgShopItemImage != null)
        {
            imgShopItemImage.LoadImageName(jewelData.fileName);
        }

		var textName = jewelData.setName;
		if(!nameIsMultiLine)
			textName = jewelData.setName.Replace("\n",string.Empty);

		txtItemName.SetLabel(textName);

		txtPaymentNum.SetLabel(jewelData.paymentItemNum);

		this.SetTerm(jewelData);
	}

	public void UpdateNewFlg(bool isNew)
    {
		gmoNewIcon.SafeActive(isNew);
    }

	void Update()
	{
		// Nothing is redrawn until the full InitData has stored the row data.
		if(this.userJewelData == null)
			return;

		if (AppDateTime.Now >= nextTermCheckDate)
		{
			this.SetTerm(userJewelData.mstJewel);
		}
	}

	void SetTerm(MstShopJewelData jewelData)
	{
		// Redraw frequency follows the label's precision: the no-period and dated labels never
		// redraw, the hours label redraws every minute, the minutes label every second.
		var isIndefinitePeriod = AppUtility.IsIndefinitePeriod(jewelData.validTo);
		if (isIndefinitePeriod)
		{
			txtRestTerm.SetLabel("なし");
			this.nextTermCheckDate = DateTime.MaxValue;
		}
		else
		{
			var rest = jewelData.validTo - AppDateTime.Now;
			if (rest.Days >= 1)
			{
				// Shown when at least one whole day remains.
				txtRestTerm.SetLabel(jewelData.validTo.ToString("yyyy/MM/dd (ddd) HH:mmまで", new CultureInfo("ja-JP")));
				nextTermCheckDate = DateTime.MaxValue;
			}
			else if (rest.Hours >= 1)
			{
				// Days is 0 here, so Hours is the full hour count; e.g. 2 h 15 min left shows 2
				// and 15.
				txtRestTerm.SetLabel(string.Format("あと {0} 時間 {1} 分", rest.Hours, rest.Minutes));
				nextTermCheckDate = AppDateTime.Now.AddMinutes(1);
			}
			else if (rest.TotalSeconds > 0)
			{
				txtRestTerm.SetLabel(string.Format("あと {0} 分 {1} 秒", rest.Minutes, rest.Seconds));
				nextTermCheckDate = AppDateTime.Now.AddSeconds(1);
			}
			else
			{
				// Once the period has passed, a text-table message is shown, with a built-in
				// fallback when it is empty, and the buy button is disabled even if the entry was
				// available.
				var txt = AppTextData.GetText("Shop", 2083);
				if(string.IsNullOrEmpty(txt))
					txt = "販売期間が終了しました";
				txtRestTerm.SetLabel(txt);
				nextTermCheckDate = DateTime.MaxValue;

				if (btnBuy != null)
				{
					var isAvaible = false;

					btnBuy.State = isAvaible;
					btnBuy.enabled = isAvaible;
				}
			}
		}
	}

	void OnPushedBuy()
	{
		// Hides the new icon at once; the list records the id as seen in its own callback.
		this.UpdateNewFlg(false);
		if (this.selectAction != null)
			this.selectAction(userJewelData);
	}
	void OnPushedDetail()
	{
		this.UpdateNewFlg(false);
		if (this.detailAction != null)
			this.detailAction(userJewelData);
	}
}
