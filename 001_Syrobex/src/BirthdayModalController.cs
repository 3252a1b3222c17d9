/*
 * Shows a birthday modal for the user's favorite card. On appear it loads a voice view for that
 * card's character under charaRoot. It then fills month, day and nickname into one of two layouts,
 * chosen by the character's mainGroupId. After the show animation, timers play a voice and reveal
 * the tap button. Tapping runs the action given to SetData and hides the modal, so SetData must be
 * called before the tap for it to take effect.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

// 誕生日モーダル
// ガシャ演出ではなく、ツキホム誕生日演出
public class BirthdayModalController : ModalController {
    [SerializeField, DisplayName("月テキスト")]
    private Text txtMonth;
    [SerializeField, DisplayName("日テキスト")]
    private Text txtDay;
    [SerializeField, DisplayName("ユーザ名テキスト")]
    private Text txtUserName;

    [SerializeField, DisplayName("マネズ月テキスト")]
    private Text txtMonthMgs;
    [SerializeField, DisplayName("マネズ日テキスト")]
    private Text txtDayMgs;
    [SerializeField, DisplayName("マネズユーザ名テキスト")]
    private Text txtUserNameMgs;
    [SerializeField, DisplayName("誕生日テキスト")]
    private Text txtBirthday;

    [SerializeField, DisplayName("アイドル表示パーツ")]
    private GameObject gmoIdolParts;
    [SerializeField, DisplayName("マネズ表示パーツ")]
    private GameObject gmoMgsParts;

    [SerializeField, DisplayName("キャラroot")]
    private Transform charaRoot;
    [SerializeField, DisplayName("tap button")]
    private ButtonComponent tapButton;

    private CharaRandomVoiceView charaVoiceView;

    private MstCharaData favCardCharaData;

    private System.Action endAction;

    protected override void Awake() {
        base.Awake();
        tapButton.SetBtnInit(OnPushedTapButton);
    }

    // Modalが描画された時に呼ばれる処理
    protected override void ViewActionWillApper() {
        var favCard = Cache.mst.GetCardData(Cache.user.param.favoriteCardId);
        // Cached so ViewActionDidApper can decide whether to run the voice sequence; it is null
        // when the favorite card id has no card data.
        this.favCardCharaData = favCard != null ? favCard.charaData : null;
        if(favCard != null) {
            // 音声流すためダイアログ表示中は不可視で生成する
            PrefabBehaviour.Load<CharaRandomVoiceView>("Prefabs/Common/Parts/CharaRandomVoiceView", charaRoot.transform, delegate(CharaRandomVoiceView _view) {
                if(null != _view) {
                    // A view left from an earlier appearance is destroyed first, so only one voice
                    // view stays under charaRoot.
                    if(null != charaVoiceView) {
                        Destroy(charaVoiceView.gameObject);
                        charaVoiceView = null;
                    }
                    charaVoiceView = _view;
                    charaVoiceView.InitCharaCostumeWithVoiceType(favCard.charaData, favCard.costumeData.charaPrefabPath, AppDefine.VOICE_TYPE.HOME_TAP_YOUR_BIRTYDAY);
                    charaVoiceView.ViewWillApper();
                }
            });
            // mainGroupId 5001 switches to the Mgs text set and parts; every other group uses the
            // idol set, which also shows a voice line.
            if(this.favCardCharaData.mainGroupId == 5001) {
                // プロデューサーの時
                gmoMgsParts.SafeActive(true);
                gmoIdolParts.SafeActive(false);

                txtMonthMgs.SetLabel(AppKvsManager.user.GetUserBirthMonth());
                txtDayMgs.SetLabel(AppKvsManager.user.GetUserBirthDay());
                txtUserNameMgs.SetLabel(Cache.user.param.nickName);
            }else{
                // アイドルの時
                gmoMgsParts.SafeActive(false);
                gmoIdolParts.SafeActive(true);

                txtMonth.SetLabel(AppKvsManager.user.GetUserBirthMonth());
                txtDay.SetLabel(AppKvsManager.user.GetUserBirthDay());
                txtUserName.SetLabel(Cache.user.param.nickName);
                // 誕生日テキスト
                var birthVoice = Cache.mst.GetVoiceListByType(favCard.charactorId, AppDefine.VOICE_TYPE.HOME_TAP_YOUR_BIRTYDAY).FirstOrDefault();
                if (birthVoice != null) {
                    txtBirthday.SetLabel(birthVoice.text);
                }
            }
        }
        
        // Hidden here and shown again in ViewActionDidApper, so the modal can't be closed before
        // the show animation has finished.
        if (tapButton != null) tapButton.gameObject.SetActive(false);
        base.ViewActionWillApper();
    }

    // モーダル表示のアニメが完了した時に呼ばれる処理
    protected override void ViewActionDidApper() {
		// マネズPの場合は演出は行わない。
        if (this.favCardCharaData != null && this.favCardCharaData.mainGroupId != 5001) {
            // charaVoiceView is set only inside the load callback, so if that callback hasn't run
            // by now no voice plays.
            if (null != charaVoiceView) {
			    CallbackWaitForSeconds (delegate() {
				    charaVoiceView.PlayRandomVoice ();
			    }, 0.3f);
		    }
		    CallbackWaitForSeconds( delegate () {
			    if (tapButton != null) tapButton.gameObject.SetActive(true);
		    }, 1f);
        }else{
            // When favCardCharaData is null or its group is 5001, the button is shown at once
            // without any delay.
            if (tapButton != null) tapButton.gameObject.SetActive(true);
        }
        base.ViewActionDidApper();
    }

    private void SetTapButtonActive(bool isActive){
        if (tapButton != null) tapButton.gameObject.SetActive(isActive);
    }

    public void SetData(System.Action action = null){
        // アクション設定
        endAction = action;
    }

    private void OnPushedTapButton() {
        // endAction runs before HideModal is requested; if SetData was never given an action, the
        // tap only hides the modal.
        if(endAction != null) endAction.Invoke();
        HideModal();
    }

}
