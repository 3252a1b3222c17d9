/*
 * Runs the animated sequence for a live-item event exchange. SetData fills the material item views
 * by cycling through the exchange's cost list and shows the received item. It can also spawn the
 * user's two welcome SD characters, and it switches the BGM while remembering the previous one.
 * After that, the tap and skip buttons move the main Animator on through triggers. The public
 * Anim* methods flash items, play sounds, change BGM and drive motions on the spawned characters.
 * EndEffectView restores the remembered BGM and destroys the object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// ライブイベント交換演出制御クラス
/// </summary>
public class LiveItemEventExchangeEffectView : PrefabBehaviour {
    /// <summary>
    /// BGMID
    /// </summary>
    [SerializeField] private int bgmId;

    /// <summary>
    /// デフォルトで流れているBGM
    /// </summary>
    private int defaultBgmId = 0;

    /// <summary>
    /// メインアニメーション
    /// </summary>
	[SerializeField]
	private Animator mAnimator;

    /// <summary>
    /// 
    /// 演出中に表示するアイテム表示物
    /// 
    /// /// </summary>
    [Header("表示アイテム関連")]
    [SerializeField]
    List<ExchangeItem> itemList;

    /// <summary>
    /// 結果表示アイテム
    /// </summary>
    [SerializeField]
    private ItemDataView resultItemView;

    /// <summary>
    /// 
    /// ルームにいるSDキャラを生成するか否か
    /// 
    /// /// </summary>
    [Header("SDキャラ生成関連")]
    [SerializeField]
    private bool isCreateHomeSdChara;

    /// <summary>
    /// 左SD親
    /// </summary>
    [SerializeField]
    private Transform trnLeftSdRoot;

    /// <summary>
    /// 右SD親
    /// </summary>
    [SerializeField]
    private Transform trnRightSdRoot;

    /// <summary>
    /// SDコントローラー
    /// </summary>
    [SerializeField]
    private RuntimeAnimatorController sdCharaAnimCtrl;

    /// <summary>
    /// 
    /// 演出進行用ボタン
    /// 
    /// /// </summary>
    [Header("ボタン関連")]
    [SerializeField]
    private ButtonComponent tapButton;

    /// <summary>
    /// スキップボタン
    /// </summary>
    [SerializeField]
    private ButtonComponent skipButton;

    /// <summary>
    /// 
    /// 演出用に生成したSDキャラのリスト
    /// 
    /// /// </summary>
    private List<SDCharaView> createSdCharas;

    /// <summary>
    /// 結果演出フラグ
    /// </summary>
    public bool isDisplayResultEffect = true;

	/// <summary>
	/// 足りないキャラにはランダムに表示を行うか
	/// </summary>
	[SerializeField]
	private bool isFillingEmptySD = true;

    /// <summary>
    /// 再生完了しているか
    /// </summary>
	public bool isEndEffect
	{
		get
		{
			// With no Animator assigned, the effect counts as finished at once, so a caller
			// polling isEndEffect is not held up.
			if (mAnimator != null)
				return mAnimator.GetCurrentAnimatorStateInfo (0).IsName ("End");

			return true;
		}
	}

    private void Awake() {
        // The buttons are bound in Awake, before SetData, so they answer even if SetData is never
        // called.
        tapButton.SetBtnInit(OnTapButton);
        skipButton.SetBtnInit(OnTapSkip);
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="exchangeData"></param>
    public void SetData(int eventId, UserExchangeData exchangeData) {
        // Slots take the cost items in turn and wrap around. Example: 5 slots and 2 costs give c0,
        // c1, c0, c1, c0. A null exchange or an empty cost list leaves the slots as they were.
        if (exchangeData != null && 0 < exchangeData.mstData.costList.Count) {
            int index = 0;
            for (int i = 0; i < itemList.Count; ++i) {
                // Resetting the index once it reaches the cost count is what makes the assignment
                // wrap instead of running past the list.
                if(exchangeData.mstData.costList.Count <= index) {
                    index = 0;
                }
                itemList[i].Init(exchangeData.mstData.costList[index].item);
                ++index;
            }
        }
        
        if(resultItemView != null && exchangeData != null) {
            resultItemView.InitItemData(exchangeData.mstData.item, exchangeData.mstData.itemNum);
        }

        /// SDキャラクター生成
        createSdCharas = new List<SDCharaView>();
        if (isCreateHomeSdChara) {
            if (trnLeftSdRoot != null) {
                // The left character faces right and the right one faces left, on layers 1 and 2.
                CreateChara(Cache.user.param.welcomeLeftCard, trnLeftSdRoot, /*isTurnRight*/true, 1/*layerIdx*/);
            }
            if (trnRightSdRoot != null) {
                CreateChara(Cache.user.param.welcomeRightCard, trnRightSdRoot, /*isTurnRight*/false, 2/*layerIdx*/);
            }
        }

        /// BGMを流す
        if(bgmId != 0) {
            // The playing BGM id is saved before switching so EndEffectView can return to it. With
            // bgmId 0, nothing is switched here and the restore is skipped as well.
            defaultBgmId = AppAudioManager.Instance.playedBgmId;
            AppAudioManager.Instance.PlayBgm(bgmId, null, Cache.CACHE_TYPE.SCENE);
        }
    }

    private void CreateChara(UserCardData targetCard, Transform parent, bool isTurnRight, int layerIdx) {

		// When isFillingEmptySD is false, a missing card means no character is spawned for that
		// side.
		if (targetCard == null && isFillingEmptySD)
		{
			//targetcardの設定値nullはユーザーが所持してない場合
			//エラーにはしたくないため、暫定でランダムにして生成する
			targetCard = Cache.user.GetRandomUserCard();
		}

        if (targetCard != null) {
            string path = targetCard.sdCostumeResource;
            // Characters are added to createSdCharas only inside the load callback, so motion
            // calls reach a character only after its load has completed.
            PrefabBehaviour.Load<SDCharaView>(path, parent, (SDCharaView sdChara) => {
                sdChara.InitSDChara(layerIdx, string.Empty, -1);
                if (isTurnRight)
                    sdChara.TurnRight(true);
                else
                    sdChara.TurnLeft(true);
                if(sdCharaAnimCtrl != null) {
                    sdChara.ChangeAnimator(sdCharaAnimCtrl);
                }
                sdChara.useAutoTurnMovement = true;
                sdChara.ViewWillApper(null);

                createSdCharas.Add(sdChara);
            }, Cache.CACHE_TYPE.PANEL);
        }
    }

    /// <summary>
    /// 演出終了
    /// </summary>
    public void EndEffectView() {
        if (bgmId != 0) {
            // This plays back the id saved in SetData, even if AnimPlayBgm or AnimFadeOutBgm
            // changed the music in the meantime.
            AppAudioManager.Instance.PlayBgm(defaultBgmId, null, Cache.CACHE_TYPE.SCENE);
        }
        // The view destroys itself, so callers must not use it after this call.
        Destroy(gameObject);
    }

    /// <summary>
    /// ボタン押した時
    /// </summary>
    public void OnTapButton() {
		if (mAnimator != null)
		{
			mAnimator.SetTrigger ("Start");
		}
    }

    /// <summary>
    /// スキップボタン
    /// </summary>
    public void OnTapSkip() {
		if (mAnimator != null)
		{
			mAnimator.SetTrigger("Skip");
		}
    }

    /// <summary>
    /// アイテム点滅開始
    /// </summary>
    /// <param name="index"></param>
    public void AnimItemFlash(int index) {
        // An index at or beyond the number of slots is ignored, so the animation may name more
        // slots than are assigned.
        if (itemList.Count > index) {
            itemList[index].PlayFlash();
        }
    }

    /// <summary>
    /// アイテム点滅終了
    /// </summary>
    /// <param name="index"></param>
    public void AnimItemEnd(int index) {
        if (itemList.Count > index) {
            itemList[index].PlayFinish();
        }
    }

    /// <summary>
    /// SE再生
    /// </summary>
    /// <param name="seId"></param>
    public void AnimPlaySe(int seId) {
        AppAudioManager.Instance.PlaySe(seId, Cache.CACHE_TYPE.PANEL, true);
    }

    /// <summary>
    /// BGM停止
    /// </summary>
    public void AnimFadeOutBgm() {
        // Stopping here leaves defaultBgmId untouched, so EndEffectView can still restore the
        // earlier BGM when bgmId is set.
        AppAudioManager.Instance.StopBgm();
    }

    /// <summary>
    /// BGM再生
    /// </summary>
    /// <param name="_bgmId"></param>
    public void AnimPlayBgm(int _bgmId) {
        // Any id can be played here; it is not remembered, and EndEffectView still restores the id
        // saved in SetData.
        AppAudioManager.Instance.PlayBgm(_bgmId, null, Cache.CACHE_TYPE.SCENE);
    }

    /// <summary>
    /// SDキャラ　ライブ終了後のモーション
    /// </summary>
    /// <param name="value"></param>
    public void AnimPlaySdLiveFinishMotion(int value) {
        // Before SetData, the list is null and these motion calls do nothing.
        if (createSdCharas == null) {
            return;
        }
        foreach (SDCharaView view in createSdCharas) {
            view.ActivateFinishEffect(value);
        }
    }

    /// <summary>
    /// SDキャラ　アクションの有効化
    /// </summary>
    /// <param name="keyCode"></param>
    public void AnimPlaySdMotionActive(string keyCode) {
        PlaySdMotion(keyCode, true);
    }

    /// <summary>
    /// SDキャラ　アクションの無効化
    /// </summary>
    /// <param name="keyCode"></param>
    public void AnimPlaySdMotionUnActive(string keyCode) {
        PlaySdMotion(keyCode, false);
    }

    private void PlaySdMotion(string keyCode, bool isActive) {
        if(createSdCharas == null) {
            return;
        }
        // Every spawned character receives the same key and flag.
        foreach(SDCharaView view in createSdCharas) {
            view.ChangeMotion(keyCode, isActive);
        }
    }

    [System.Serializable]
    // 交換する素材アイテム
    class ExchangeItem {
        [SerializeField]
        ItemDataView itemView;

        [SerializeField]
        Animator anim;

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init(MstItemData item) {
            if (itemView != null) {
                itemView.InitItemData(item);
            }
        }

        /// <summary>
        /// フラッシュ再生
        /// </summary>
        public void PlayFlash() {
            anim.SetBool("Flash", true);
        }

        /// <summary>
        /// 終了演出
        /// </summary>
        public void PlayFinish() {
            anim.SetBool("Finish", true);
        }
    }
}
