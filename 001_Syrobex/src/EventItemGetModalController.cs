/*
 * Shows event items earned from a live or other source: item image and name, live rank sprite and
 * multiplier, this time's gain, the running total, boost count and bonus percentage. SetData and
 * both SetLiveData overloads reduce their inputs to before and after counts and pass them to
 * InitData, which fills every view. SetCancelButton swaps the caller's cancel action for
 * OnCancelButton, which passes the saved action to HideModal.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class EventItemGetModalController : ModalController {
	
	/// <summary>
	/// Pairs a live rank with its sprite; InitData uses the first pair whose rank matches.
	/// </summary>
	[Serializable]
	private struct RankSpriteSet {
		public AppDefine.LIVE_RANK liveRank;
		public Sprite sprite;
	}
	
	//--- Inspector変数 ---
	[SerializeField, DisplayName("アイテムイメージ")]
	private GameImageView imgEventItem;

	[SerializeField, DisplayName("イベントアイテム名")]
	private Text txtEventItemName;

	[SerializeField, DisplayName("イベントアイテム数")]
	private Text txtEventItemNum;

	[SerializeField, DisplayName("ランクイメージ")]
	private Image imgRank;
    
	[SerializeField, DisplayName("ランク倍数")]
	private Text txtRankMultiple;

	[SerializeField, DisplayName("獲得イベントアイテム名")]
	private Text txtGetEventItemName;

	[SerializeField, DisplayName("イベントアイテム入手数")]
	private Text txtGetEventItemNum;

	[SerializeField, DisplayName("イベントアイテム名累計")]
	private Text txtTotalEventItemName;
	
	[SerializeField, DisplayName("イベントアイテム累計数")]
	private Text txtTotalEventItemNum;

	[SerializeField, DisplayName("ブーストイメージ")]
	private GameObject gmoBoost;

	[SerializeField, DisplayName("ブースト値")]
	private Text txtBoostNum;

	[SerializeField, DisplayName("特攻ルート")]
	private GameObject gmoSpecific;

	[SerializeField, DisplayName("特攻値")]
	private Text txtSpecificNum;

	[SerializeField]
	private RankSpriteSet[] rankSpriteList;

	//--- Private変数 ---
	private Action cancelAction;

	#region 初期化

	/// <summary>
	/// Saves the option's action and substitutes OnCancelButton, so cancel runs
	/// HideModal(cancelAction); a null option changes nothing.
	/// </summary>
	public override void SetCancelButton(BtnOption option) {
		if (option != null) {
			cancelAction = option.action;
			option.action = OnCancelButton;
		}
		base.SetCancelButton(option);
	}

	/// <summary> 初期化 </summary>
	public void SetData(MstEventData eventData, GetItemData getItemData) {

		// Uses the default live arguments: consumeTimes 1, no stage result, rank NONE and boost
		// 100, so the boost and bonus markers stay hidden.
		InitData(eventData, getItemData.prevNum, getItemData.afterNum);
	}

	public void SetLiveData(UserEventData userEvent,
						int consumeTimes = 1, OtoStageResult stageResult = null, AppDefine.LIVE_RANK rank = AppDefine.LIVE_RANK.NONE, int boostPercent = 100) {
		InitData(userEvent.mstEvent, userEvent.tokenItemNumBefore, userEvent.tokenItemNum, consumeTimes, stageResult, rank, boostPercent);
	}

	public void SetLiveData(MstEventData eventData, UserItemDataBase userItemData,
	                        int consumeTimes = 1, OtoStageResult stageResult = null, AppDefine.LIVE_RANK rank = AppDefine.LIVE_RANK.NONE, int boostPercent = 100) {
		InitData(eventData, userItemData.preItemCount, userItemData.itemCount, consumeTimes, stageResult, rank, boostPercent);
	}

	private void InitData(MstEventData eventData, int beforeItemNum, int afterItemNum,
						  int consumeTimes = 1, OtoStageResult stageResult = null, AppDefine.LIVE_RANK rank = AppDefine.LIVE_RANK.NONE, int boostPercent = 100) {

		MstItemData itemData = Cache.mst.GetEventItemData(eventData);
		// The result line prefers the stage result's item count, while the gain line always uses
		// the difference, e.g. before 50 and after 80 give 30.
		int resultSetItemNum = (stageResult != null) ? stageResult.NumEventItem : (afterItemNum - beforeItemNum);
		int increaseItemNum = afterItemNum - beforeItemNum;
		
		// Without item master data no view is written at all.
		if (itemData != null) {
			//アイテム画像
			this.imgEventItem.LoadImageName(string.Format(DEFINE_FILE.EVENT.EVENT_ITEM_PATH_FORMAT, eventData.eventId));
			
			//イベントアイテム名
			this.txtEventItemName.SetLabel(itemData.itemName);
			
			//ランクイメージ
			if (this.imgRank != null) {
				// A rank missing from rankSpriteList leaves the image with a null sprite.
				Sprite liveSprite = null;
				foreach (var set in rankSpriteList) {
					if (set.liveRank == rank) {
						liveSprite = set.sprite;
						break;
					}
				}
				imgRank.sprite = liveSprite;
			}
			
			//ランク倍数
			this.txtRankMultiple.SetLabel( Cache.mst.GetLiveEventItemGradeMultiple(eventData.eventType, rank) + "倍");
			
			//獲得イベントアイテム名
			this.txtGetEventItemName.SetLabel("獲得" + itemData.itemName);
			
			//今回のイベントアイテム入手数
			this.txtGetEventItemNum.SetLabel(AppTextData.GetText("Common", 1006, increaseItemNum));
			
			//イベントアイテム累計数 
			this.txtTotalEventItemName.SetLabel("累計" + itemData.itemName);
			//所持数表示
			this.txtTotalEventItemNum.SetLabel(AppTextData.GetText("Common", 1006, afterItemNum));

			//リザルト内表示
			this.txtEventItemNum.SetLabel(AppTextData.GetText("Common", 1006, resultSetItemNum));
			
			//ブーストブロック

			//ブースト
			this.gmoBoost.SafeActive(1 < consumeTimes);
			//ブーストした回数
			this.txtBoostNum.SetLabel(consumeTimes);

			//ブースト特効
			bool isSpecific = boostPercent > 100;
			// The boost marker appears only when consumeTimes exceeds 1, though the count label is
			// always written; the bonus shows when boostPercent exceeds 100, as a multiplier, e.g.
			// 150 becomes 1.5.
			this.gmoSpecific.SafeActive(isSpecific);		// 特攻
			if (isSpecific) {
				float percent = ((float)boostPercent / 100f);
				this.txtSpecificNum.SetLabel(percent.ToString());
			}
		}
	}
	#endregion

	//--- Override function ---

	/// <summary> [ボタンの実装用メソッド] キャンセルボタンを押した時の処理 </summary>
	public override void OnCancelButton() {
		HideModal(cancelAction);
	}
}
