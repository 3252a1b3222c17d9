/*
 * Shows one recycle-shop exchange entry. SetData stores the user entry, fills the reward display
 * from its master item and count, wires the button to the optional callback and then calls
 * ViewUpdate. ViewUpdate refreshes the price, the remaining count, the button lock and the
 * limited-period text. The button is locked and ignores raycasts when the price is above the
 * user's recycle points or no exchanges remain.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyItemListView : RewardListBaseDataView {
	[Header("交換")]
  [SerializeField, DisplayName("価格")] Text priceText;
  [SerializeField, DisplayName("残り回数")] Text remainText;
  [SerializeField] ButtonComponent button;
	#region 期間
  [SerializeField, DisplayName("期間")] GameObject gmoLimit;
  [SerializeField, DisplayName("期間文言")] Text limitText;
  #endregion

  public UserRecycleShopData myData{get;private set;}

	System.Action<BuyItemListView> doAction;
  public void SetData(UserRecycleShopData data,System.Action<BuyItemListView> action = null)
  {
    myData = data;
    MstShopRecycleData mstData = data.mstData;

    InitDataView(mstData.item, mstData.itemNum, true);

    if(action != null){
			button.SetBtnInit(OnButton);
			doAction = action;
			if(null != button)button.State = true;
		}


		ViewUpdate();
  }

  public override void ViewUpdate()
  {
    if (myData == null) return;
		bool isButtonLock = false;


		priceText.SetLabel(myData.mstData.recyclePoint);
		remainText.SetLabel(myData.remnant);
		if(myData.mstData.recyclePoint>Cache.user.param.recyclePoint){
			isButtonLock = true;
		}
		if(0>=myData.remnant){
			if (null != button)button.State = false;
			isButtonLock = true;
		}

		if (null != button)
		{
			button.State = isButtonLock ? false : true;
			button.SetRaycastTarget(!isButtonLock);
		}

    gmoLimit.SafeActive(myData.mstData.isLimitedTo);
    if(myData.mstData.isLimitedTo){
      System.DateTime wrkData = myData.mstData.to;
      // The hour stays in 24-hour form behind the AM/PM prefix, so an end time of 14:05 on 3/9
      // reads 3月9日, a newline, then PM14:05まで.
      limitText.SetLabel(string.Format("{0}月{1}日\n{2}{3}:{4:D2}まで", wrkData.Month, wrkData.Day, wrkData.Hour >= 12 ? "PM" : "AM", wrkData.Hour, wrkData.Minute));
    }
  }

	void OnButton()
	{
		if (null != doAction)
		{
			doAction(this);
		}
	}
}
