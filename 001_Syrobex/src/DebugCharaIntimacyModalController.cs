/*
 * A debug modal that raises a character's intimacy by sending item 11 to tools/item/get. Opening
 * it builds one icon per cached character and selects the first. Icon clicks route back through
 * SelectChara, which keeps a single framed selection in selectView and selectChara. Two helper
 * buttons fill in the amount that stops one point short of the next reward or side-story
 * threshold. Send posts the typed amount, after which the selected icon is refreshed from
 * Cache.user.chara.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// キャラ親密度変更デバッグコントローラー.
/// </summary>
public class DebugCharaIntimacyModalController : ModalController {

	[SerializeField] private DebugCharaIntimacyView prefab	= null;
	[SerializeField] private Transform trnParent			= null;
	[SerializeField] private InputField txtInput			= null;
	[SerializeField] private ButtonComponent btnClosenessReward = null;
	[SerializeField] private ButtonComponent btnClosenessStory	= null;
	[SerializeField] private ButtonComponent btnSend			= null;

	/// <summary>選択状態ビュー</summary>
	private DebugCharaIntimacyView selectView;	
	/// <summary>選択状態キャラ</summary>
	private UserCharaData selectChara;

	/// <summary>アクセス</summary>	
	private ApiAccessRapper rapper = new ApiAccessRapper();

	/// <summary>
	/// 初期化時に呼ばれます.
	/// </summary>
	protected override void Awake() {
		btnClosenessReward.BtnInit( OnClosenessRewardClick );
		btnClosenessStory.BtnInit( OnClosenessStoryClick );
		btnSend.BtnInit( OnSendClick );
		base.Awake();
	}

	/// <summary>
	/// ビューが表示される直前に呼ばれます.
	/// </summary>
	protected override void ViewActionWillApper() {
		base.ViewActionWillApper();
		// This default amount stays until a helper button or the user replaces it.
		txtInput.text = "1000";
        
		DebugCharaIntimacyView head = null;
		foreach( UserCharaData uChara in Cache.user.chara.Values ) {
			DebugCharaIntimacyView obj = Instantiate( prefab, trnParent );
			if( head == null ) {
				head = obj;
			}
			obj.SetData( uChara, SelectChara );
			obj.ViewWillApper();
		}
		// SelectChara dereferences its argument, so this expects at least one cached character.
		SelectChara( head );	
	}

	/// <summary>
	/// 指定キャラクターを選択状態にする
	/// </summary>
	/// <param name="selView"></param>
	private void SelectChara( DebugCharaIntimacyView selView ){
		if( selectView != null ) { 
			selectView.SetActiveFrame( false );
		}

		selView.SetActiveFrame( true );
		selectView = selView;
		selectChara = selView.mData;
	}

	/// <summary>
	/// API リクエスト
	/// </summary>
	/// <param name="value"></param>
	/// <param name="charaId"></param>
	private void RequestApi( int value, int charaId ) {
		var items = new List<IDictionary<object, object>>();

		IDictionary<object, object> data = new Dictionary<object, object>
		{
			{ "item_id", 11 },
			{ "num", value },
			{ "chara_id_1", selectChara.charaId },
		};
		items.Add( data );

		var parameters = new Dictionary<object, object>
		{
			{ "message", "デバッグツールからの追加" },
			{ "mail", false },
			{ "items", items },
		};		

		rapper.RequestApiAccess( "tools/item/get", parameters, SuccessRequset);
	}

	/// <summary>
	/// API リクエスト成功時
	/// </summary>
	/// <param name="access"></param>
	/// <param name="data"></param>
	private void SuccessRequset( ServerAccess access, AppData data ){
		// Passing SelectChara again keeps the refreshed icon's clicks routed to this modal.
		selectView.SetData( Cache.user.chara[selectChara.charaId], SelectChara );
	}

	/// <summary>
	/// 親密度報酬ボタン押したとき.
	/// </summary>
	private void OnClosenessRewardClick() {
		List<MstCharaClosenessRewardData> closenessData = Cache.mst.GetClosenessRewardDatas( selectChara.charaId );
		// This takes the first entry above the current intimacy, in the order the list returns; if
		// there is none, the input is left as it is.
		MstCharaClosenessRewardData target = closenessData.FirstOrDefault( d => d.closeness > selectChara.intimacy);
		if( target != null ) {
			// Subtracting one leaves the character one point short: intimacy 200 and a threshold
			// of 500 give 299, which brings intimacy to 499.
			txtInput.text = ( target.closeness -selectChara.intimacy -1 ).ToString();
		}
	}

	/// <summary>
	/// ストーリー解放で足りない親密度を足すボタン押したとき.
	/// </summary>
	private void OnClosenessStoryClick() {
		List<MstSideStoryClosenessData> stories = Cache.mst.sideStoryCloseness.Values.Where( d => d.charaId == selectChara.charaId ).ToList();
		// If the character has no side stories, the input is left unchanged.
		if( stories == null || stories.Count == 0 ) {
			return;
		}
		MstSideStoryClosenessData target = stories.FirstOrDefault( d => d.releaseCloseness > selectChara.intimacy );
		if( target == null ) {
			return;
		}
		// This uses the same arithmetic as the reward button: a story released at 300 with
		// intimacy 120 gives 179.
		txtInput.text = (target.releaseCloseness - selectChara.intimacy -1).ToString();
	}

	/// <summary>
	/// 送信ボタン押したとき.
	/// </summary>
	private void OnSendClick() {
		int result;
		// Text that is not an integer sends nothing.
		if( int.TryParse( txtInput.text, out result ) ) {
			RequestApi( result, selectChara.charaId );
		}
	}
}
