/*
 * Runs the confirmation modal that unlocks an event story by spending one key item. SetData
 * chooses one of three states from the release date: no date, a future date (both closing-only) or
 * a reached date, which shows the key count and enables decide when a key is owned. Decide sends
 * the story id to the "story/release/key" API; on success, each returned story id becomes a
 * released record passed to dramaApiData. After hiding, the stored callback gets the selected
 * view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DramaEventStoryReleaseModalController : ModalController
{
	private const string MODAL_TITLE_DEFAULT = "イベントドラマ解放";
	private const string MODAL_TITLE_CHECK = "イベントドラマ解放確認";
	/// <summary>
	/// The {0} slot takes the item name and {1} the story title.
	/// </summary>
	private const string RELEASE_TEXT_FORMAT = "{0}を<color=#ed003eff>1</color>個消費して\n<color=#f73ce6ff>「{1}」</color>を\n解放しますか？";
	private const string BEFORE_RELEASE_TEXT_FORMAT = "<color=#f73ce6ff>「{0}」</color>は\n下記日時より解放できます。";
	private const string RELEASE_UNKNOWN_TEXT_FORMAT = "<color=#f73ce6ff>「{0}」</color>は\n今後のアップデートで解放予定です。";
	private const string DISP_DATE_FORMAT = "yyyy/MM/dd (ddd) HH:mm";
	private const string EVENT_KEY_DESCRIPTION = "※{0}はショップのイベント継続ptで交換出来ます。";

	[SerializeField]
	private Text modalTopText;
	[SerializeField]
	private GameObject bottomTextRoot;
	[SerializeField]
	private Text modalBottomText;
	[SerializeField]
	private GameObject	bottomUseItemObjectRoot;
	[SerializeField]
	private GameImageView	releaseItemImage;
	[SerializeField]
	private Text	itemName;
	[SerializeField]
	private Text	ownKeyNum;
	[SerializeField]
	private Text	afterKeyNum;
	[SerializeField]
	private ButtonComponent	doneButton;
	[SerializeField]
	private GameObject doneButtonOff;
	[SerializeField]
	private Text	cancelButtonText;
	[SerializeField]
	private Text eventKeyDescription;
	[SerializeField]
	private Text modalTitle;

	/// <summary>
	/// These fields are set by SetData and read later by the API success handler and the hide
	/// callback.
	/// </summary>
	private DramaApiData dramaApiData;
	private int targetMainStoryId;
	private DramaEpisodeView seclectView;
	private Action<DramaEpisodeView> callReleaseEventDrama;

	private readonly DateTime DEFAULT_TIME = new DateTime(1970, 1, 1, 9, 0, 0, 0);


	public void SetData(DateTime? releaseDate,	MstMainStoryData mainStory, DramaApiData data, DramaEpisodeView view, Action<DramaEpisodeView> releaseEventDrama) {
		modalTitle.SetLabel(MODAL_TITLE_DEFAULT);
		seclectView = view;
		dramaApiData = data;
		targetMainStoryId = mainStory.mainStoryId;
		callReleaseEventDrama = releaseEventDrama;

		bottomTextRoot.SafeActive(true);
		bottomUseItemObjectRoot.SafeActive(false);
		// The key item is looked up in every state because its name is also used for the bottom
		// description.
		UserItemDataBase consumeItem = Cache.user.GetConsumableItem(AppDefine.DRAMA_EVENT_RELEASE_KEY_ITEM_ID);
		MstItemData consumeMst = consumeItem.itemData;
		if(releaseDate == null) {
			modalTopText.SetLabel(string.Format(RELEASE_UNKNOWN_TEXT_FORMAT, mainStory.title));
			modalBottomText.text = "解放可能日 : 未定";
			DoneButtonInactive();
		} else {
			DateTime now = AppDateTime.Now;
			// dif is below zero only while now is earlier than the release date, so a release date
			// equal to now counts as reached.
			var dif = now.CompareTo(releaseDate.Value);
			if(dif < 0) {
				// The ja-JP culture makes "ddd" in DISP_DATE_FORMAT print a Japanese weekday.
				var ci  = System.Globalization.CultureInfo.GetCultureInfo("ja-JP");
				modalTopText.SetLabel(string.Format(BEFORE_RELEASE_TEXT_FORMAT, mainStory.title));
				modalBottomText.text = "解放可能日 : " + releaseDate.Value.ToString(DISP_DATE_FORMAT, ci) + " 〜";

				DoneButtonInactive();
			} else {
				modalTitle.SetLabel(MODAL_TITLE_CHECK);

				bottomTextRoot.SafeActive(false);
				bottomUseItemObjectRoot.SafeActive(true);
				int consumeKeyNum = consumeItem.itemCount;
				// Decide is enabled only with at least one key.
				doneButton.State = consumeKeyNum > 0;

				itemName.text = consumeMst.itemName;
				releaseItemImage.LoadImageName(consumeMst.imageName);
				ownKeyNum.SetLabel(consumeKeyNum);
				// The after-use count is clamped at zero: 3 keys show 2, and 0 keys show 0.
				afterKeyNum.SetLabel((consumeKeyNum > 0) ? consumeKeyNum - 1 : 0);

				modalTopText.SetLabel(string.Format(RELEASE_TEXT_FORMAT, consumeMst.itemName, mainStory.title));
			}
		}

		// Runs in all three states, so the description always names the key item.
		eventKeyDescription.text = string.Format(EVENT_KEY_DESCRIPTION, consumeMst.itemName);
	}
	/// <summary>
	/// Hides both the active and inactive decide objects and relabels cancel as close, leaving
	/// cancel as the only action.
	/// </summary>
	public void DoneButtonInactive() {
		doneButton.gameObject.SafeActive(false);
		doneButtonOff.gameObject.SafeActive(false);
		cancelButtonText.SetLabel("閉じる");
	}
	public override void OnDecideButton() {
		IDictionary<object, object> data = new Dictionary<object, object>();
		// The API takes a list of ids, but only the single target story is sent.
		data.Add("main_story_ids", new List<int>() { targetMainStoryId });

		ApiAccessRapper apiRap = new ApiAccessRapper();
		apiRap.RequestApiAccess("story/release/key", data, SuccessEventDramaRelease);
	}

	private void SuccessEventDramaRelease(ServerAccess access, AppData appData) {
		if(appData.ContainsKey("action")) {
			AppData actionAppData = appData["action"];
			if(actionAppData.ContainsKey("get_main_story_ids")) { 
				// Each returned id becomes a dictionary marked released, not received and new; it
				// is serialized to JSON and parsed back into AppData, then stored in the array
				// node through the -1 index.
				AppData resultReleaseMainStoriesData = TreeData.Array;
				foreach(string mainStoryId in actionAppData["get_main_story_ids"].getArray) {
					Dictionary<string, string> DicMainStoryInfo = new Dictionary<string, string>();
					DicMainStoryInfo.Add("main_story_id", mainStoryId);
					DicMainStoryInfo.Add("released", "true");
					DicMainStoryInfo.Add("received", "false");
					DicMainStoryInfo.Add("new_flg", "true");
					string json = MiniJSON.Json.Serialize(DicMainStoryInfo);
					AppData result = MiniJsonData.Deserialize(json);
					resultReleaseMainStoriesData[-1] = result;
				}
				dramaApiData.UpdateReleasedDramaData(resultReleaseMainStoriesData);
			}
		}
		// Hiding runs even when the response has no action or id list, so the callback fires
		// either way.
		HideModal(OnHideModal);	// 閉じるときに解放Index情報をかます
	}
	/// <summary>
	/// Runs after the hide completes and passes back the view selected in SetData, if a callback
	/// was given.
	/// </summary>
	private void OnHideModal() {
		if(callReleaseEventDrama != null) {
			callReleaseEventDrama(seclectView);		// コールバック
		}
	}
}
