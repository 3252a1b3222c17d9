/*
 * Switches a button prefab between a normal mode and an event mode. Each InitData overload binds
 * its own button, shows its own group and hides the other; the event overload also stores the
 * event data and loads its live icon. Pressing the bound button invokes the stored action, passing
 * the event data in event mode.
 */
using UnityEngine;
using System;
using Syrobex;

/// <summary>
/// EventChangeButton.
/// </summary>
public class EventChangeButton : PrefabBehaviour {

	[SerializeField][DisplayName("通常遷移ボタン")]				private ButtonComponent			btnNomalChangeButton;	// 通常遷移ボタン
	[SerializeField][DisplayName("イベント遷移ボタン")]			private ButtonComponent			btnEventChangeButton;	// イベント遷移ボタン
	[SerializeField][DisplayName("通常遷移")]					private GameObject				gmoNomal;	// 通常遷移
	[SerializeField][DisplayName("イベント遷移")]				private GameObject				gmoEvent;	// イベント遷移
	[SerializeField][DisplayName("イベント遷移ボタン画像")]		private GameImageView					eventImage;		// イベント遷移ボタン説明画像

	private Action					NormalPushAction;	// 通常遷移押した時のアクション
	private Action<MstEventData>	EventPushAction;	// イベント遷移押した時のアクション
	private MstEventData			eventData;			// イベントデータ

	/// <summary>
	/// イベント遷移．
	/// </summary>
	public void InitData(Action<MstEventData> PushAction, MstEventData mstEventData) {
		EventPushAction = PushAction;
		eventData = mstEventData;
		btnEventChangeButton.BtnInit( OnEventButtonAction );
        eventImage.LoadImageName( string.Format( DEFINE_FILE.EVENT.EVENT_LIVE_ICON_FORMAT, mstEventData.eventId) );
		gmoNomal.SafeActive( false );
		gmoEvent.SafeActive( true );
	}

	/// <summary>
	/// 通常遷移ボタン初期化
	/// </summary>
	/// <param name="PushAction">Push action.</param>
	public void InitData(Action PushAction) {
		NormalPushAction = PushAction;
		btnNomalChangeButton.BtnInit (OnNormalButtonAction);
		gmoNomal.SafeActive (true);
		gmoEvent.SafeActive (false);
	}

	/// <summary>
	/// Button pushed.
	/// </summary>
	private void OnEventButtonAction() {
		// Only the event-mode overload binds this handler, so EventPushAction and eventData are
		// set whenever it fires.
		EventPushAction(eventData);
	}

	private void OnNormalButtonAction() {
		NormalPushAction ();
	}

}
