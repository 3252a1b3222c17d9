/*
 * Debug modal that grants master-data items to the current user through the tools/item/get API.
 * Category buttons rebuild the scrolling list by filtering the cached item master, and tapping a
 * cell sends that item with the current count and the toggle's mail choice. The count lives in
 * addCount, is changed by the next and back buttons or by typing into inputField, and is always
 * shown padded to six digits. lastSentToMail carries the chosen destination from the request to
 * the response handler, which picks the title text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class DebugItemIncreaseModalController : ModalController
{
	//表示、一覧
	[SerializeField]
	private DataViewListScrollComponent itemDataViewList;
	[SerializeField]
	private Toggle toggle;
	[SerializeField]
	private ButtonComponent nextButton;
	[SerializeField]
	private ButtonComponent backButton;

	[SerializeField]
	private ButtonComponent consButton;
	[SerializeField]
	private ButtonComponent comm1Button;
	[SerializeField]
	private ButtonComponent comm2Button;
	[SerializeField]
	private ButtonComponent growthButton;
	[SerializeField]
	private ButtonComponent avatarButton;
	[SerializeField]
	private ButtonComponent furnitureButton;
	[SerializeField]
	private ButtonComponent degreeButton;

	ApiAccessRapper apiAccess = new ApiAccessRapper();
	//最後に送信した送り先（プレゼントBOXかどうか）
	bool lastSentToMail = false;

	//追加個数
	[DisplayName("入力フィールド")]
	public InputField inputField;
	/// <summary>
	/// Kept between 1 and 999999, so its six-digit D6 text never grows, e.g. the starting 1 shows
	/// as 000001.
	/// </summary>
	int addCount = 1;


	enum DISP_TYPE
	{
		CONUME,//消費
		COMMU1,//装飾
		COMMU2,//コミュ
		GROWTH,//育成
		AVATAR,//着せ替え
		FURNITURE,//家具
		DEGREE,//ネームプレート
	}

	/// <summary>
	/// Binds each button and the input's end-edit event; EndEdit receives inputField itself, so
	/// typed text updates addCount.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		nextButton.SetBtnInit(OnNextButton);
		backButton.SetBtnInit(OnBackButton);
		consButton.SetBtnInit(OnConsButton);
		comm1Button.SetBtnInit(OnComm1Button);
		comm2Button.SetBtnInit(OnComm2Button);
		growthButton.SetBtnInit(OnGrowthButton);
		avatarButton.SetBtnInit(OnAvatarButton);
		furnitureButton.SetBtnInit(OnFurnitureButton);
		degreeButton.SetBtnInit(OnDegreeButton);

		//入力イベント
		inputField.onEndEdit.AddListener( delegate 
			{ 
				EndEdit(inputField); 
			}
		);
	}

	/// <summary>
	/// view表示前に実行します
	/// イベントの追加などを行って下さい
	/// </summary>
	protected override void ViewActionPrep()
	{
		//タイトル
		txtTitle.SetLabel(string.Empty);

		inputField.text = string.Format("{0:D6}",addCount);


		// Each preparation starts on the consumable list.
		OnConsButton();

		base.ViewActionPrep();
	}


	protected void MakeItemViewList<T>(List<T> list) where T : class
	{
		if(itemDataViewList != null)
		{
			itemDataViewList.SetVertialcalScrollPosition(1f);
			string path = "Prefabs/Common/Parts/ItemDataView";
			itemDataViewList.InitData(list, path, InitItemDataView);
		}
	}

	//プレハブ側に実行してほしい初期化処理
	protected void InitItemDataView(PrefabBehaviour prefabComponent, object data)
	{
		// Each cell binds one MstItemData from the list, uses OnItemButton as its tap handler and
		// has its owned-count display turned off.
		ItemDataView itemDataView = prefabComponent as ItemDataView;
		itemDataView.rectTransform.sizeDelta = itemDataViewList.cellSize;
		itemDataView.InitItemData( data as  MstItemData, OnItemButton );

		itemDataView.DisplayItemCount(false);
		
		itemDataView.ViewWillApper();
	}


	void OnNextButton(){
		// At 999999 the count stays at 999999 instead of rolling over.
		addCount = Mathf.Min( addCount+1 , 999999);
		inputField.text = string.Format("{0:D6}",addCount);
	}

	void OnBackButton(){
		addCount = Mathf.Max( addCount-1 , 1);
		inputField.text = string.Format("{0:D6}",addCount);
	}

	//入力終了時に呼ばれる
	public void EndEdit(InputField field){
		AppDebug.Log(field.text,"Develop");
		// Empty or non-numeric text keeps the previous count, and typed input is held to the
		// same 1..999999 range as the step buttons.
		int parsed;
		// A value beyond int range, such as 99999999999, fails TryParse and keeps the old count,
		// while 1234567 parses and is clamped to 999999.
		if(int.TryParse(field.text, out parsed)){
			addCount = Mathf.Clamp(parsed, 1, 999999);
		}
		field.text = string.Format("{0:D6}",addCount);
	}


	void OnItemButton(ItemDataView view)
	{
		// The title is set before the request; ResponseSuccess replaces it only when the server
		// answers, and an early return in Request leaves this text in place.
		txtTitle.SetLabel( "送信します" );

		
		// 送信する
		Request(view.mstItem, addCount, toggle.isOn );
	}


	void OnConsButton(){
		MakeItemViewList( CreateCategoryList(DISP_TYPE.CONUME) );
	}
	void OnComm1Button(){
		MakeItemViewList( CreateCategoryList(DISP_TYPE.COMMU1) );
	}
	void OnComm2Button(){
		MakeItemViewList( CreateCategoryList(DISP_TYPE.COMMU2) );
	}
	void OnGrowthButton(){
		MakeItemViewList( CreateCategoryList(DISP_TYPE.GROWTH) );
	}
	void OnAvatarButton(){
		MakeItemViewList( CreateCategoryList(DISP_TYPE.AVATAR) );
	}
	void OnFurnitureButton(){
		MakeItemViewList( CreateCategoryList(DISP_TYPE.FURNITURE) );
	}
	void OnDegreeButton(){
		MakeItemViewList( CreateCategoryList(DISP_TYPE.DEGREE) );
	}

	/// <summary>
	/// Keeps every cached item whose type matches the chosen category, then sorts by itemId
	/// ascending, e.g. ids 30, 5, 12 become 5, 12, 30; items matching no case leave data null and
	/// are skipped.
	/// </summary>
	List<MstItemData> CreateCategoryList(DISP_TYPE category){
		List<MstItemData> r = new List<MstItemData>();
		foreach( var item in Cache.mst.item){
			MstItemData data = null;
			if(category == DISP_TYPE.CONUME){
				switch(item.Value.itemType){
				case AppDefine.ITEM_TYPE.GAME_MONEY_CHARGE:
				case AppDefine.ITEM_TYPE.GAME_MONEY_FREE:
				case AppDefine.ITEM_TYPE.LIFE_RECOVER:

				case AppDefine.ITEM_TYPE.SPOT_OPEN:
				case AppDefine.ITEM_TYPE.MUSIC_RELEASE_ITEM:
				case AppDefine.ITEM_TYPE.RECYCLING_ITEM:

				case AppDefine.ITEM_TYPE.AUTO_PLAY_TICKET:
				case AppDefine.ITEM_TYPE.ITEM_TYPE_LUCK_UP :
				case AppDefine.ITEM_TYPE.GACHA_TICKET :
				case AppDefine.ITEM_TYPE.EVENT_DRAMA_RELEASE_KEY :
				case AppDefine.ITEM_TYPE.SCHEDULE_ITEM:
				case AppDefine.ITEM_TYPE.EVENT_CONTINUATION_PTS:
				case AppDefine.ITEM_TYPE.LAND_TICKET:
				case AppDefine.ITEM_TYPE.LAND_POINT:
					data = item.Value;
					break;

				case AppDefine.ITEM_TYPE.SUGOROKU_POINT_ITEM:
					// Sugoroku point items are listed only while the active sugoroku event is in
					// session.
					MstEventData eventData = Cache.mst.GetActiveEvent(AppDefine.EVENT_TYPE.SUGOROKU_EVENT);
					if(eventData != null && eventData.inSession){
						data = item.Value;
					}
					break;
				case AppDefine.ITEM_TYPE.LIMIT_GACHA_TICKET:
					data = item.Value;
					break;
				}
			}
			else if(category == DISP_TYPE.COMMU1){
				switch(item.Value.itemType){
				case AppDefine.ITEM_TYPE.CCN_ITEM :
					// Only category 1 goes here; COMMU2 takes every other category, and a CCN item
					// with no communication record appears in neither list.
					MstCommunicationItemData communicationItemData = Cache.mst.GetCommuninationItemData(item.Value.itemId);
					if( communicationItemData != null && communicationItemData.categoryId == 1){
						data = item.Value;
					}
					break;
				}
			}
			else if(category == DISP_TYPE.COMMU2){
				switch(item.Value.itemType){
				case AppDefine.ITEM_TYPE.CCN_ITEM :
					MstCommunicationItemData communicationItemData = Cache.mst.GetCommuninationItemData(item.Value.itemId);
					if( communicationItemData != null && communicationItemData.categoryId != 1){
						data = item.Value;
					}
					break;
				}
			}
			else if(category == DISP_TYPE.GROWTH){
				switch(item.Value.itemType){
				case AppDefine.ITEM_TYPE.GROW_ITEM :
					data = item.Value;
					break;
				}
			}
			else if(category == DISP_TYPE.AVATAR){
				switch(item.Value.itemType){
				case AppDefine.ITEM_TYPE.AVATAR :
					data = item.Value;
					break;
				}
			}
			else if(category == DISP_TYPE.FURNITURE){
				switch(item.Value.itemType){
				case AppDefine.ITEM_TYPE.FURNITURE :
					data = item.Value;
					break;
				}
			}
			else if(category == DISP_TYPE.DEGREE){
				switch(item.Value.itemType){
				case AppDefine.ITEM_TYPE.DEGREE :
					data = item.Value;
					break;
				}
			}

			if(data!= null){
				r.Add(data);
			}
		}

		r.Sort((a, b) => a.itemId - b.itemId);

		return r;
	}



	//アイテムの取得のリクエスト
	private void Request( MstItemData mstItem, int num, bool mail = true)
	{
		List<IDictionary<object, object>> itemList = new List<IDictionary<object,object>>();
		IDictionary<object, object> recValue = new Dictionary<object, object>();
		recValue.Add("item_id", mstItem.itemId);
		recValue.Add("num",num);
		
		//今動いているイベント情報にある報酬と同等かチェックします
		if(mstItem.itemType == AppDefine.ITEM_TYPE.SUGOROKU_POINT_ITEM){
			MstEventData eventData = Cache.mst.GetActiveEvent(AppDefine.EVENT_TYPE.SUGOROKU_EVENT);
			if(eventData != null){
				MstEventSugorokuData sugorokuEvent = Cache.mst.GetSugorokuData(eventData.eventId);
				if(sugorokuEvent != null){
					if(mstItem.itemId == sugorokuEvent.itemId){
						recValue.Add("event_id", eventData.eventId);
						mail = false;
					}
					else{
						AppDebug.LogWarning("「m_event_sugorku」にない、item_idが指定されています", "Develop");
						return;
					}
				}
				else{
					AppDebug.LogWarning("指定された「event_id：" + eventData.eventId + "」の「m_event_sugorku」がありません", "Develop");
					return;
				}
			}
			else{
				AppDebug.LogWarning("イベントが開催されていません", "Develop");
				return;
			}
		}
		
		itemList.Add(recValue);
		
		IDictionary<object, object> param = new Dictionary<object, object>()
		{
			{"message", "デバッグツールからの追加"},
			{"mail", mail},
		};
		
		
		param.Add("items", itemList);
		
		// Recorded just before the call, after the sugoroku case may have overridden the toggle,
		// so ResponseSuccess reports where the item actually went.
		lastSentToMail = mail;
		apiAccess.RequestApiAccess("tools/item/get", param, ResponseSuccess);
	}
	
	//通信結果
	private void ResponseSuccess(ServerAccess access = null, AppData data = null)
	{
		//送信
		if(lastSentToMail){
			txtTitle.SetLabel(  "プレゼントBOXに送信しました" );
		}
		//追加
		else{
			txtTitle.SetLabel(  "アイテムを獲得しました" );
		}
	}
}
