/*
 * Plays a card acquisition effect: SetData fills the portrait, silhouette, attribute icon, band
 * color, name, rarity marks and line text from the card's master data, and the Animation* methods
 * then drive the SD character, background flag, voice and sound. AnimationCreateSD loads the SD
 * character asynchronously and stores it only on success; AnimationShowSD and OnDecideButton use
 * that stored view, so the load must have finished first. The decide button closes the modal only
 * after AnimationSetFinishState has set the finished flag, and cancel does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

/// <summary>
/// カード獲得演出表示モーダル
/// </summary>
public class GetCardEffectModal : ModalController{

	/// <summary>
	/// キャラ立ち絵
	/// </summary>
	[SerializeField]
	private GameImageView charaImage;
	/// <summary>
	/// キャラ立ち絵影
	/// </summary>
	[SerializeField]
	private GameImageView charaSilhouetteImage;
	/// <summary>
	/// 属性アイコン
	/// </summary>
	[SerializeField]
	private GameImageView iconImage;
	/// <summary>
	/// 属性アイコン影
	/// </summary>
	[SerializeField]
	private GameImageView iconImageShadow;
	/// <summary>
	/// 属性背景
	/// </summary>
	[SerializeField]
	private Image imgBand;
	/// <summary>
	/// キャラクター名
	/// </summary>
	[SerializeField]
	private Text txtCharaName;
	/// <summary>
	/// キャラクター名影
	/// </summary>
	[SerializeField]
	private Text txtCharaNameShadow;
	/// <summary>
	/// キャラクターコメント
	/// </summary>
	[SerializeField]
	private Text txtCharaComment;
	/// <summary>
	/// Rarity
	/// </summary>
	[SerializeField]
	private List<GameObject> rarityList;
	/// <summary>
	/// Rare4エフェクト
	/// </summary>
	[SerializeField]
	private GameObject objRare4Effect;

	/// <summary>
	/// SDキャラ表示位置
	/// </summary>
	[SerializeField]
	private RectTransform rectSDCharaPos;
	/// <summary>
	/// SDキャラアニメーター
	/// </summary>
	[SerializeField]
	private RuntimeAnimatorController SDAnimator;
	/// <summary>
	/// 演出完了済みフラグ
	/// </summary>
	private bool isFinished;
	/// <summary>
	/// 終了時のコールバック
	/// </summary>
	private Action callback;
	/// <summary>
	/// 再生ボイスデータ
	/// </summary>
	private MstVoiceData targetVoiceData;
	/// <summary>
	/// SDキャラView
	/// </summary>
	SDCharaView sdCharaView;
	/// <summary>
	/// 鑑賞中のカードのCardDataKey格納
	/// </summary>
	MstCardData mCardData;
	/// <summary>
	/// 対象のキャラ情報
	/// </summary>
	MstCharaData mCharaData;
	/// <summary>
	/// カード登録処理
	/// </summary>
	/// <param name="_mcardData"></param>
	/// <param name="callback"></param>
	public void SetData(MstCardData _mcardData, System.Action callback = null) {
		//カードデータ取得
		if(_mcardData == null) {
			// A null card leaves every field and view from an earlier call unchanged.
			return;
		}
		this.callback = callback;
		this.mCardData = _mcardData;
		//キャラクターデータ
		this.mCharaData = Cache.mst.GetCharaData(this.mCardData.charactorId);

		//セリフデータ取得
		this.targetVoiceData = null;
		// Only the first entry of the returned list is used, both for the comment text and for
		// later voice playback; an empty list leaves targetVoiceData null and the comment label as
		// it was.
		List<MstVoiceData> mVoiceDataList = Cache.mst.GetVoiceListByType(
			this.mCharaData.charaId,
			5201,
			this.mCardData.costumeId,
			0,
			false
		);
		
		if (0 < mVoiceDataList.Count) {
			//コミュ再生ボイス設定
			this.targetVoiceData = mVoiceDataList[0];
			this.txtCharaComment.SetLabel(this.targetVoiceData.text);
		}

		//カードの立ち絵取得
		this.charaImage.useTexture2DCash = false;
		// Both portrait views skip the texture cache and load the same home image path with index
		// 0.
		this.charaSilhouetteImage.useTexture2DCash = false;
		this.charaImage.ResetImage();
		// キャラ切り替わり時、処理タイミングにより両方の立ち絵が表示される場合があるので、
		// Unusedを入れて対応。。
		Resources.UnloadUnusedAssets();
		this.charaImage.LoadImageName(this.mCardData.GetCardHomeImageFilePath(0));
		this.charaSilhouetteImage.LoadImageName(this.mCardData.GetCardHomeImageFilePath(0));

		//アイコン
		this.iconImage.completeCallback = delegate () {
			//アイコンとアイコン影の差し替え
			this.iconImageShadow.Init();
			// The shadow takes the icon's sprite once the icon finishes loading, in addition to
			// its own load of the same file name below.
			this.iconImageShadow.SetSprite(this.iconImage.GetSprite());
		};
		this.iconImage.LoadImageName(string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.CARD_ATTR_ICON], this.mCardData.mainAttribute));
		this.iconImageShadow.LoadImageName(string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.CARD_ATTR_ICON], this.mCardData.mainAttribute));

		//band色
		switch ((AppDefine.PARAM_ATTRIBUTE)this.mCardData.mainAttribute)
		{
			//赤
			case AppDefine.PARAM_ATTRIBUTE.RED: this.imgBand.color = AppDefine.CARD_RED_COLOR; break;
			//黄
			case AppDefine.PARAM_ATTRIBUTE.YELLOW: this.imgBand.color = AppDefine.CARD_YELLOW_COLOR; break;
			//青
			case AppDefine.PARAM_ATTRIBUTE.BLUE: this.imgBand.color = AppDefine.CARD_BLUE_COLOR; break;
		}

		// テキスト類
		this.txtCharaName.SetLabel(string.Format("{0} {1}", this.mCharaData.charaNameEnFirst, this.mCharaData.charaNameEnFamily));
		// The name and its shadow get the same English first and family name, separated by a
		// space.
		this.txtCharaNameShadow.SetLabel(string.Format("{0} {1}", this.mCharaData.charaNameEnFirst, this.mCharaData.charaNameEnFamily));

		//Rarity表示
		for(int index = 0; index < this.rarityList.Count; index++)
		{
			// The first rarityId entries are shown and the rest hidden, e.g. rarityId 3 activates
			// entries 0 to 2.
			UtilComponent.SetActive(this.rarityList[index], index < this.mCardData.rarityId);
		}
		if (this.mCardData.rarityId == 4) {
			// The Rare4 effect is only switched on here and never off, so it stays as set by the
			// prefab or an earlier call for other rarities.
			this.objRare4Effect.SetActive(true);
		}
	}


	#region Animation

	/// <summary>
	/// SDキャラ生成
	/// </summary>
	void AnimationCreateSD(){
		PrefabBehaviour.Load<SDCharaView>(this.mCardData.costumeData.sdCharaPrefabPath,
		 this.rectSDCharaPos, delegate (SDCharaView _view) {
			if(null != _view) {
				// The view is set up with this modal's layer and the inspector's animator before
				// it is shown.
				_view.InitSDChara(10, string.Empty, this.gameObject.layer, false);
				_view.ChangeAnimator(this.SDAnimator);
				_view.ViewWillApper();

			
				// このタイミングで表示すると座標位置がズレて、次の再生で表示されたりする。。
				// とりあえず立ち上がりのタイミングまで表示しないことにした
				_view.DisplayCharactor(false);

				// Stored only after setup, so sdCharaView stays null if the load returned null.
				this.sdCharaView = _view;
			}
		}, Cache.CACHE_TYPE.PANEL);
	}

	/// <summary>
	/// 演出完了処理
	/// </summary>
	void AnimationSetFinishState(){
		//演出完了
		this.isFinished = true;
	}

	/// <summary>
	/// キャラ背景表示開始
	/// </summary>
	void AnimationCharaBgStart(){
		this.animatorModal.SetBool("isCharaBg", true);
	}

	/// <summary>
	/// キャラ表示開始
	/// </summary>
	void AnimationShowSD() {
		// The show trigger fires now, while making the character visible waits one frame.
		this.sdCharaView.animator.SetTrigger("showTrigger");

		// キャラ表示状態から、ポジションがズレる。。
		// 表示は1フレームだけズラす
		this.CallbackWaitForFrame(() => {
			this.DisplayCharactor();
		}, 1);

		//SE再生
		AppAudioManager.PlaySE(DEFINE_SE.MASS_SCALING_BIG, Cache.CACHE_TYPE.PANEL);
	}

	private void DisplayCharactor() {
		this.sdCharaView.DisplayCharactor(true);
	}

	/// <summary>
	/// 音声再生
	/// </summary>
	void AnimationPlayVoice(){
		// Nothing plays when SetData found no line for this card.
		if(this.targetVoiceData != null){
			AppAudioManager.PlayVoice(this.mCharaData, this.targetVoiceData, null);
		}
	}

	/// <summary>
	/// SE再生
	/// </summary>
	/// <param name="seId">Se identifier.</param>
	void AnimationPlaySE(int seId){
		AppAudioManager.PlaySE(seId, Cache.CACHE_TYPE.PANEL);
	}

	#endregion

	#region System

	/// <summary>
	/// modal決定ボタン押下時
	/// </summary>
	public override void OnDecideButton() {
		if(this.isFinished) {
			// Hides the SD character and clears the background flag, then hides the modal with the
			// callback given to SetData.
			sdCharaView.animator.SetTrigger("hideTrigger");
			this.animatorModal.SetBool("isCharaBg", false);
			HideModal(this.callback);
		}
	}

	/// <summary>
	/// modalキャンセルボタン押下時
	/// </summary>
	public override void OnCancelButton() {
	}

	#endregion
}
