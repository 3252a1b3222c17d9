/*
 * Presents a card won from an event growth reward. SetData resolves the card and character, loads
 * the background, full art, silhouette and attribute icon with its shadow, colors the band by
 * attribute, sets the English name and rarity stars, and picks a voice line. The private Animation
 * methods carry the staged parts and are not called from within this class: one loads the small
 * character hidden, one triggers it and reveals it a frame later, and one sets isFinished, which
 * the decide button needs before it closes the modal. The cancel button does nothing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class EventGrowthGetCardModal : ModalController {
	#region Inspector変数
	[SerializeField]
	private GameImageView backgroundImage;

	[SerializeField]
	private GameImageView charaImage;

	[SerializeField]
	private GameImageView charaSilhouetteImage;

	[SerializeField]
	private GameImageView iconImage;

	[SerializeField]
	private GameImageView iconImageShadow;

	[SerializeField]
	private Image imgBand;

	[SerializeField]
	private Text txtCharaName;

	[SerializeField]
	private Text txtCharaNameShadow;

	[SerializeField]
	private Text txtCharaComment;

	[SerializeField]
	private List<GameObject> rarityList;

	[SerializeField]
	private GameObject objRare4Effect;

	[SerializeField]
	private RectTransform rectSDCharaPos;

	[SerializeField]
	private RuntimeAnimatorController SDAnimator;			// SDキャラのアニメーター

	#endregion

	#region private変数
	/// <summary>
	/// Set by AnimationSetFinishState; until then OnDecideButton ignores presses.
	/// </summary>
	private bool isFinished;
	private Action callback;

	private MstVoiceData targetVoiceData;

	/// <summary>
	/// Assigned only once the character prefab has loaded; AnimationShowSD and OnDecideButton
	/// dereference it, so both assume that load has finished.
	/// </summary>
	private SDCharaView sdCharaView;

	private MstCardData mCardData;
	private MstCharaData mCharaData;
	#endregion

	#region 初期化
	/// <summary> 初期化 </summary>
	public void SetData(MstEventGrowthData mEventGrowthData ,Action callback = null) {
		// Null data returns with every view and the stored callback left unchanged.
		if (mEventGrowthData == null) {
			return;
		}

		this.callback = callback;
		mCardData = Cache.mst.GetCardData(mEventGrowthData.cardItemId);
		// Neither lookup is null-checked, so the card item id must resolve to a card and the card
		// to a character.
		mCharaData = Cache.mst.GetCharaData(mCardData.charactorId);

		backgroundImage.LoadImageName(string.Format(DEFINE_FILE.EVENT.EVENT_GROWTH_GET_CARD_BG, mEventGrowthData.eventId, mCardData.itemId));

		targetVoiceData = null;
		// The voice prefers an entry whose costumeId matches the card and otherwise takes the
		// first, e.g. ids [0, 3] with card costume 3 pick the second, with costume 5 the first; an
		// empty list leaves no voice and the comment label unchanged.
		List<MstVoiceData> voiceDataList = Cache.mst.GetVoiceListByType(mCharaData.charaId, AppDefine.VOICE_TYPE.CHARA_GET_NEW, mCardData.costumeId);
		if (0 < voiceDataList.Count) {
			foreach (var data in voiceDataList) {
				if (data.costumeId == mCardData.costumeId) {
					targetVoiceData = data;
					break;
				}
			}
			if (targetVoiceData == null) {
				targetVoiceData = voiceDataList[0];
			}
			txtCharaComment.SetLabel(targetVoiceData.text);
		}

		// イメージロード
		this.charaImage.useTexture2DCash = false;
		this.charaSilhouetteImage.useTexture2DCash = false;
		// Caching is turned off and the current image reset before Resources.UnloadUnusedAssets,
		// which frees only assets no longer referenced.
		this.charaImage.ResetImage();

		Resources.UnloadUnusedAssets();

		this.charaImage.LoadImageName(mCardData.GetCardHomeImageFilePath(0));

		this.charaSilhouetteImage.LoadImageName(mCardData.GetCardHomeImageFilePath(0));

		//エクステンド用コールバック
		iconImage.completeCallback = () => {
			//シャドウに画像セットするまでアルファを切る
			iconImageShadow.Init();
			// Once the icon has loaded, its sprite is copied to the shadow; the shadow is also
			// given the same icon name to load itself below.
			iconImageShadow.SetSprite (iconImage.GetSprite());
		};
		//アイコンをセット
		this.iconImage.LoadImageName(string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.CARD_ATTR_ICON], mCardData.mainAttribute));
		this.iconImageShadow.LoadImageName(string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.CARD_ATTR_ICON], mCardData.mainAttribute));
	
		// Any attribute other than these three leaves the band color as it was.
		switch ((AppDefine.PARAM_ATTRIBUTE)mCardData.mainAttribute) {
		case AppDefine.PARAM_ATTRIBUTE.RED:
			imgBand.color = AppDefine.CARD_RED_COLOR;
			break;
		case AppDefine.PARAM_ATTRIBUTE.YELLOW:
			imgBand.color = AppDefine.CARD_YELLOW_COLOR;
			break;
		case AppDefine.PARAM_ATTRIBUTE.BLUE:
			imgBand.color = AppDefine.CARD_BLUE_COLOR;
			break;
		}

		txtCharaName.SetLabel(string.Format("{0} {1}", mCharaData.charaNameEnFirst, mCharaData.charaNameEnFamily));
		txtCharaNameShadow.SetLabel(string.Format("{0} {1}", mCharaData.charaNameEnFirst, mCharaData.charaNameEnFamily));

		// レアリティ
		for(int i=0; i<rarityList.Count; i++) {
			// Star i is shown when i is below rarityId, e.g. rarity 3 shows the first three;
			// rarity 4 also enables the extra effect, which is never switched off here.
			UtilComponent.SetActive(rarityList[i], i < mCardData.rarityId);
		}
		if (mCardData.rarityId == 4) {
			objRare4Effect.SetActive(true);
		}
	}
	#endregion

	#region アニメーション
	// アニメーション：SDキャラを生成
	private void AnimationCreateSD() {
		// Loaded under rectSDCharaPos; a null view leaves sdCharaView unset.
		PrefabBehaviour.Load<SDCharaView>(mCardData.costumeData.sdCharaPrefabPath, rectSDCharaPos, (_view) => {
			if (null != _view) {
				_view.InitSDChara(10, string.Empty, this.gameObject.layer, false);

				_view.ChangeAnimator(SDAnimator);

				_view.ViewWillApper ();
				// SD非表示に
				_view.DisplayCharactor(false);

				sdCharaView = _view;
			}
		});
	}

	private void AnimationSetFinishState() {
		isFinished = true;
	}

	//キャラ背景エフェクト
	private void AnimationCharaBgStart() {
		animatorModal.SetBool("isCharaBg", true);
	}

	//SDショー
	private void AnimationShowSD() {
		sdCharaView.animator.SetTrigger("showTrigger");
		// The character becomes visible one frame after the show trigger rather than together with
		// it.
		CallbackWaitForFrame(DisplayCharactor, 1);
		
		// サウンド - battle_activate
		AppAudioManager.PlaySE(DEFINE_SE.MASS_SCALING_BIG);
	}
	
	private void DisplayCharactor() {
		sdCharaView.DisplayCharactor(true);
	}

	private void AnimationPlayVoice() {
		if (targetVoiceData != null) {
			AppAudioManager.PlayVoice(mCharaData, targetVoiceData, null);
		}
	}

	private void AnimationPlaySE(int seId) {
		AppAudioManager.PlaySE(seId);
	}
	#endregion

	#region ボタンイベント
	/// <summary> 決定ボタンを押した時の処理 </summary>
	public override void OnDecideButton() {
		// Before the finish state is reached, a decide press does nothing; afterwards it hides the
		// small character, turns off the background effect and hides the modal with the stored
		// callback.
		if (isFinished) {
			sdCharaView.animator.SetTrigger("hideTrigger");
			animatorModal.SetBool("isCharaBg", false);
			
			HideModal(callback);
		}
	}

	/// <summary> キャンセルボタンを押した時の処理 </summary>
	public override void OnCancelButton() {
	}
	#endregion
}
