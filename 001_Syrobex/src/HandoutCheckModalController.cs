/*
 * Lets the user choose how many of the requested item to hand out to another player. The plus,
 * minus and MAX buttons all go through PlusMinusChecker. It keeps workHandoutCount between 0 and
 * the smaller of the user's stock and the amount still requested, then refreshes the handout
 * slider, the item counters and the contribution gauge. On OK, a count above zero goes to the
 * callback. Both OK and cancel reset the contribution counter before hiding.
 */
using UnityEngine;
using UnityEngine.UI;

public class HandoutCheckModalController : ModalController
{
	UserScroungePlayerData uScroungePlayerData;

	UserItemDataBase uItemData;

	[SerializeField, DisplayName("上部コメント")]
	Text txtComment;

	[SerializeField, DisplayName("アイテムイメージ")]
	private GameImageView imgItem;

	[SerializeField, DisplayName("アイテム名")]
	private Text txtItemName;

	[SerializeField, DisplayName("アイテム個数")]
	private Text txtItemCount;

	[SerializeField, DisplayName("+ボタン")]
	private ButtonComponent btnPlus;

	[SerializeField, DisplayName("-ボタン")]
	private ButtonComponent btnMinus;

	[SerializeField, DisplayName("MAXボタン")]
	private ButtonComponent btnMax;

	[SerializeField, DisplayName("おすそ分けゲージ")]
	private Slider sliHandout;

	[SerializeField, DisplayName("おねだりアイテム数")]
	private Text txtHandoutCount;

	[SerializeField, DisplayName("取得できるアイテム数")]
	private Text txtGetItemCount;

	[SerializeField, DisplayName("貢献度管理")]
	private HandOutInformationDataView handoutInformation;

	/// <summary>
	/// Amount the user currently plans to hand out. It starts at 0 and changes only through
	/// PlusMinusChecker.
	/// </summary>
	private int workHandoutCount = 0;

	System.Action<int> HandoutRequestCallBack;

	public void SetData(UserScroungePlayerData uScroungePlayerData, System.Action<int> HandoutRequestCallBack)
	{
		this.uScroungePlayerData = uScroungePlayerData;
		this.HandoutRequestCallBack = HandoutRequestCallBack;
	}

	protected override void ViewActionInstantiate()
	{
		// The user's own stock of the requested item, so the displayed count is what the user can
		// give.
		uItemData = Cache.user.growthItem[uScroungePlayerData.itemId];

		imgItem.LoadImageName( uItemData.itemData.imageName);
		txtComment.SetLabel(AppTextData.GetText("Friend", 1009, uItemData.itemData.itemName));
		txtItemName.SetLabel(uItemData.itemData.itemName);
		txtItemCount.SetLabel(uItemData.itemCount);
		txtHandoutCount.SetLabel(0);
		// workHandoutCount is still 0 here, so this shows received over requested, for example
		// 7/10.
		string work_getItemNum = string.Format("{0}/{1}", uScroungePlayerData.receiveNum + workHandoutCount, uScroungePlayerData.scroungeNum);
		txtGetItemCount.SetLabel(work_getItemNum);
		
		if ( null != btnPlus )
		{
			btnPlus.BtnInit( OnPlusButton );
		}
		if ( null != btnMinus )
		{
			btnMinus.BtnInit( OnMinusButton );
		}
		if ( null != btnMax )
		{
			btnMax.BtnInit( OnMaxButton );
		}

		//貢献度管理の初期化
		handoutInformation.InitDataView(Cache.user.scroungeInformation);

		//おすそ分けスライダーの設置
		HandoutSliderSetting();

		//貢献度スライダーの設置
		ContributionSliderSetting(0);
		base.ViewActionInstantiate();
	}

	/// <summary>
	/// プラスとマイナスがいっぱい状態でとまるかどうか判定.
	/// -1だったら歯止めがかからない.
	/// </summary>
	/// <param name="count"></param>
	private void PlusMinusChecker(int count)
	{
		bool countLimit = false;
		// Amount the other player can still receive. For example, scroungeNum 10 and receiveNum 7
		// give 3.
		int handOutNeed = uScroungePlayerData.scroungeNum - uScroungePlayerData.receiveNum;

		// Set when the count already equals the remaining need and the step is not -1, such as
		// plus or MAX at 3 of 3. The gauge is then driven from handOutNeed instead of the clamped
		// count.
		if (workHandoutCount == handOutNeed && count != -1)
		{
			countLimit = true;
		}
		
		workHandoutCount += count;

		// Clamping runs first to the stock, then to 0 and the need. For example, with need 3 and
		// stock 5, a count of 2 plus MAX's 3 gives 5, which stays 5 after the stock check and
		// becomes 3.
		if (workHandoutCount > uItemData.itemCount){
			workHandoutCount = uItemData.itemCount;
		}

		if (workHandoutCount < 0){
			workHandoutCount = 0;
		}else if (workHandoutCount > handOutNeed){
			workHandoutCount = handOutNeed;
		}

		if (!countLimit)
		{
			ContributionSliderSetting(workHandoutCount);
		}
		else
		{
			ContributionSliderSetting(handOutNeed);

		}

		// The counters are refreshed after clamping, so the labels always show the clamped value.
		ItemCounterSetting(); 
	}

	/// <summary>
	/// アイテム数関係の表示設定
	/// </summary>
	private void ItemCounterSetting()
	{
		//おすそ分けスライダーの設置
		HandoutSliderSetting();

		txtItemCount.SetLabel(uItemData.itemCount - workHandoutCount);
		txtHandoutCount.SetLabel(workHandoutCount);
		string work_getItemNum = string.Format("{0}/{1}", uScroungePlayerData.receiveNum + workHandoutCount, uScroungePlayerData.scroungeNum);
		txtGetItemCount.SetLabel(work_getItemNum);
	}

	/// <summary>
	/// おすそ分けゲージの設定
	/// </summary>
	private void HandoutSliderSetting()
	{
		int numberOfHandout = uScroungePlayerData.receiveNum + workHandoutCount;
		// The cast to float avoids integer division. For example, 7 received plus 2 planned out of
		// 10 gives a value of 0.9.
		sliHandout.value = (float)numberOfHandout / uScroungePlayerData.scroungeNum;
	}

	/// <summary>
	/// 貢献度ゲージの設定.
	/// </summary>
	/// <param name="num"></param>
	private void ContributionSliderSetting(int num)
	{
		// The gauge shows the count times the contribution per item, so 3 items at 20 each shows
		// 60.
		handoutInformation.CounterUpdate(num * uScroungePlayerData.getContribution);
	}

	//プラスボタンを押した時.
	private void OnPlusButton()
	{
		PlusMinusChecker(1);
		
	}

	//マイナスボタンを押した時.
	private void OnMinusButton()
	{
		PlusMinusChecker(-1);
	}

	//MAXボタンを押した場合.
	private void OnMaxButton()
	{
		// MAX adds the full remaining need, and the clamping in PlusMinusChecker then cuts the
		// total back to the stock and the need.
		PlusMinusChecker(uScroungePlayerData.scroungeNum - uScroungePlayerData.receiveNum);
	}

	//OKボタンの時.
	public override void OnDecideButton()
	{
		if(0 < workHandoutCount) {
			// A zero count skips the callback, so the callback never receives 0.
			HandoutRequestCallBack(workHandoutCount);
		}

		// Resetting on both OK and cancel clears the preview values written by
		// ContributionSliderSetting.
		handoutInformation.CounterReset();
		HideModal( );
	}

	public override void OnCancelButton()
	{
		handoutInformation.CounterReset();
		HideModal();
	}
}
