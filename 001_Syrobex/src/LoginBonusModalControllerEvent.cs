/*
 * Event variant of the login bonus stamp card. It sets the background image from the event data
 * and places each stamp by its own position number instead of by list order. The stamp sequence,
 * tap handling and closing all come from the base class.
 */
using System.Collections.Generic;
using UnityEngine;

public class LoginBonusModalControllerEvent : LoginBonusModalControllerBase
{

//--- ビジュアル配置など (保持しても意味なさそう)
	// 背景
	[SerializeField, DisplayName("背景")]
	private GameImageView bgImage; 
//--- ビジュアル配置など

	protected override void ViewActionWillApper()
	{
		var loginBonusData = this.apiData.loginBonusData;
		if(null != this.bgImage)
		{
			// The background is set only when the view is assigned, using the image name from the
			// login bonus data.
			this.bgImage.LoadImageName(loginBonusData.resouceImage); //背景画像があればセットする
		}

		base.ViewActionWillApper();
	}

	protected override void MakeStamp(MstLoginBonusData loginBonusData, int clearedStampNo, bool playCleareEffect)
	{
		// Unlike the base version, getItemData and nextItemData are not reset here, so values from
		// an earlier run remain when no stamp number matches this time.
		this.makedLoginBonusStampView = new Dictionary<int, LoginBonusStampDataView>();
		{
			for (int i = 0; i < loginBonusData.loginBonusStampList.Count; i++)
			{
				MstLoginBonusStampData stampData = loginBonusData.loginBonusStampList[i];

				// クリア演出するかどうか
				bool isCleared;
				// The same rule as the base class: with the effect, the stamp just earned starts
				// uncleared so that it can be animated.
				if (playCleareEffect)
				{
					isCleared = stampData.stampNo < clearedStampNo;
				}
				else
				{
					isCleared = stampData.stampNo <= clearedStampNo;
				}

				if (stampData.stampNo == clearedStampNo)
				{ // 今取ったアイテムとして持っておく(ポップアップに表示するのに使うアイテム)
					this.getItemData = stampData.dispLoginBonusItem;
				}

				if(stampData.stampNo == clearedStampNo + 1)
				{ // 次のスタンプとして持っておく
					this.nextItemData = stampData.dispLoginBonusItem;
				}

				PrefabBehaviour.Load<LoginBonusStampDataView>("Prefabs/LoginBonus/LoginStampView",
					this.trnStampRoot, 
					_view => {
						_view.ViewWillApper();
						_view.InitLoginBonusStamp(stampData, isCleared, i);

						this.makedLoginBonusStampView.Add(stampData.stampNo, _view);

						// positonNo counts from 1. For example, positonNo 6 with gridCount 4 gives
						// column 1 and row 1, which is x 126 and y -138 with the default spacing.
						int x = (stampData.positonNo - 1) % gridCount * gridX;
						int y = (stampData.positonNo - 1) / gridCount * gridY;
						Vector2 newPos = _view.rectTransform.anchoredPosition;
						newPos.x = x;
						newPos.y = -y;
						_view.rectTransform.anchoredPosition = newPos;

						_view.rectTransform.SetLocalScale(stampScale, stampScale, 0);
					},
					Cache.CACHE_TYPE.PANEL,
					null
				);
			}
		}

		//配置済アイテムの表示
		if(clearedStampNo > 0)
		{
			// As in the base class, the earned item is read from list position clearedStampNo - 1,
			// not through positonNo.
			var stampData = loginBonusData.loginBonusStampList[clearedStampNo - 1];
			this.getItemDataView.InitItemData(stampData.dispLoginBonusItem.item, stampData.dispLoginBonusItem.itemNum);
		}
	}
}
