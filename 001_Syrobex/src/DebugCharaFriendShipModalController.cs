/*
 * A debug modal that adds a bond item for a pair of characters. Opening it creates one icon per
 * character in Cache.user.chara. Clicks fill two slots in selectViews, first the base and then the
 * material, and selectType decides which slot the next click fills. Choosing a base shows each
 * other icon's current friendship point with that base. Send posts item 12 with the typed amount
 * and both character ids to tools/item/get; on success, both selected icons show the pair's point
 * read again from the cache.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 絆レベル上限解放デバッグ.
/// </summary>
public class DebugCharaFriendShipModalController : ModalController 
{
	/// <summary>選択状態タイプ</summary>
	private enum SELECT_TYPE
	{
		/// <summary>
		/// BASE is the enum's default value, so a fresh modal starts by picking the base.
		/// </summary>
		BASE = 0,		//土台
		MATERIAL = 1,	//素材
	}

	[SerializeField] private InputField inputField			= null;
	[SerializeField] private ButtonComponent btnSend		= null;
	[SerializeField] private ButtonComponent btnChangeBase	= null;
	[SerializeField] private ButtonComponent btnAllClear	= null;
	[SerializeField] private DebugCharaFriendShipView prefab= null;
	[SerializeField] private Transform trnParent			= null;

	private List<DebugCharaFriendShipView> views;
	private List<DebugCharaFriendShipView> selectViews;
	private SELECT_TYPE selectType;

	/// <summary>
	/// 生成時に呼ばれる
	/// </summary>
	public DebugCharaFriendShipModalController()
	{
		views = new List<DebugCharaFriendShipView>();
		// The list is pre-filled with two nulls so that index 0 (base) and index 1 (material)
		// always exist. A null slot means nothing is chosen there yet, which OnSendClick checks
		// for.
		selectViews = new List<DebugCharaFriendShipView>(){null,null};	
	}

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake()
	{
		btnSend.BtnInit( OnSendClick );
		btnChangeBase.BtnInit( OnChangeBaseClick );
		btnAllClear.BtnInit( OnAllClearClick );
		base.Awake();
	}
	
	/// <summary>
	/// ビュー開始
	/// </summary>
	protected override void ViewActionWillApper() 
	{
		foreach(UserCharaData data in Cache.user.chara.Values)
		{
			DebugCharaFriendShipView view = Instantiate(prefab,trnParent);
			// view is declared inside the loop, so each callback captures its own icon.
			view.SetData(data,() => {
				OnCharaIconClick(view);
			});
			view.ViewWillApper();
			views.Add(view);
		}

		base.ViewActionWillApper();
	}

	/// <summary>
	/// 絆解放
	/// </summary>
	/// <param name="value"></param>
	private void RequestAddFriendShip(int value)
	{
		var items = new List<IDictionary<object,object>>();

		IDictionary<object,object> data = new Dictionary<object, object>
		{
			{ "item_id", 12 },
			{ "num", value },
			{ "chara_id_1", selectViews[0].charaData.charaId },
			{ "chara_id_2", selectViews[1].charaData.charaId },
		};
		items.Add( data );

		var parameters = new Dictionary<object, object>
		{
			{ "message", "デバッグツールからの追加" },
			{ "mail", false },
			{ "items", items },
		};		

		var rapper = new ApiAccessRapper();
		rapper.RequestApiAccess( "tools/item/get", parameters, SuccessCallback);
	}

	/// <summary>
	/// リクエスト応答
	/// </summary>
	/// <param name="access"></param>
	/// <param name="data"></param>
	private void SuccessCallback(ServerAccess access, object data)
	{
		DebugCharaFriendShipView base_view =selectViews[0];
		DebugCharaFriendShipView material_view = selectViews[1];	

		// The point shown on both icons is read from Cache.user for the pair, not from the
		// response data.
		UserCharaFriendship friendship = Cache.user.GetUserCharaFriendshipData(
							base_view.charaData.charaId,
							material_view.charaData.charaId );

		base_view.UpdateFriendShip(friendship.friendshipPoint);
		material_view.UpdateFriendShip(friendship.friendshipPoint);
	}
	
	/// <summary>
	/// リクエスト送信
	/// </summary>
	private void OnSendClick()
	{
		if( selectViews.Any( v => v == null) )
		{
			return;
		}
		int num;
		// Non-numeric or empty text sends nothing; negative numbers pass the parse and are sent.
		if( !int.TryParse(inputField.text,out num) )
		{	
			return;	
		}

		RequestAddFriendShip(num);
	}

	/// <summary>
	/// クリック時応答
	/// </summary>
	/// <param name="view"></param>
	private void OnCharaIconClick(DebugCharaFriendShipView view)
	{
		if(selectType == SELECT_TYPE.BASE)
		{
			SetBase(view);		
		}
		else if(selectType == SELECT_TYPE.MATERIAL)
		{
			SetMaterial(view);
		}
	}

	/// <summary>
	/// 土台セット
	/// </summary>
	/// <param name="view"></param>
	private void SetBase(DebugCharaFriendShipView view)
	{
		if(selectViews[0] != null)
		{
			selectViews[0].SetActiveFrame(false);
		}
		
		selectViews[0] = view;
		view.SetActiveFrame(true);
		// The base's own label is blanked, since other icons show their point with it. The
		// material slot keeps any earlier choice.
		view.UpdateFriendShip(0,false);

		// From here on, each icon click replaces the material until the change-base button is
		// pressed.
		selectType = SELECT_TYPE.MATERIAL;

		//素材候補価値を算出して表示
		views.Where( d => d.charaData.charaId != view.charaData.charaId ).ToList()
		     .ForEach( v => 
		{
			int friend = Cache.user.GetUserCharaFriendshipData(view.charaData.charaId,v.charaData.charaId).friendshipPoint;
			v.UpdateFriendShip(friend);
		});
	}

	/// <summary>
	/// 素材セット
	/// </summary>
	/// <param name="view"></param>
	private void SetMaterial(DebugCharaFriendShipView view)
	{
		if(selectViews[1] != null)
		{
			selectViews[1].SetActiveFrame(false);
		}

		selectViews[1] = view;
		view.SetActiveFrame(true);
	}

	/// <summary>
	/// 土台より変更
	/// </summary>
	private void OnChangeBaseClick()
	{
		// Only the mode changes; both current selections and their frames stay until they are
		// replaced or cleared.
		selectType = SELECT_TYPE.BASE;
	}

	/// <summary>
	/// 全解除
	/// </summary>
	private void OnAllClearClick()
	{
		foreach( DebugCharaFriendShipView view in views)
		{
			view.UpdateFriendShip(0,false);
			view.SetActiveFrame(false);
			selectType = SELECT_TYPE.BASE;
		}

		// With both slots emptied, Send does nothing until a new base and material are chosen.
		for(int i = 0; i < selectViews.Count; i++)
		{
			selectViews[i] = null;
		}
	}
}
