/*
 * Confirms an outing to a map spot with two SD characters, then plays a walk-off performance
 * before closing. SetData sets the texts, starts loading both character views and stores the
 * decide action; the decide button only runs that action. Play, when called, hides the button and
 * shadow and runs Performance, which moves the characters off screen and hides the modal with the
 * end action. The cancel button hides with the same endAction, set by SetCancelAction or Play,
 * whichever ran last.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// お出かけ確認モーダルのコントローラ.
/// </summary>
public class OutingConfirmModalController : ModalController
{
    /// <summary>
    /// 左キャラ位置.
    /// </summary>
    [SerializeField]
    [DisplayName("左キャラ位置")]
    private Transform lCharaTransform;

    /// <summary>
    /// 右キャラ位置.
    /// </summary>
    [SerializeField]
    [DisplayName("右キャラ位置")]
    private Transform rCharaTransform;

    /// <summary>
    /// お出かけ先.
    /// </summary>
    [SerializeField]
    [DisplayName("おでかけ先")]
    private Group spotGroup;

    /// <summary>
    /// 所要時間.
    /// </summary>
    [SerializeField]
    [DisplayName("おでかけ先")]
    private Group timeGroup;

    [SerializeField]
    [DisplayName("ボタン")]
    private GameObject gmoButton;

    /// <summary>
    /// Distance added to the characters' parent x each frame; it is not scaled by frame time.
    /// </summary>
    [SerializeField]
    [DisplayName("移動速度")]
    private float moveSpeed = 3f;

    [SerializeField]
    [DisplayName("黒板")]
    private Image blackImage;

    [SerializeField]
    [DisplayName("開始演出")]
    private GameObject gmoStartEffect;

    /// <summary>
    /// お出かけキャラ左.
    /// </summary>
    private SDChara sdCharaL = null;

    /// <summary>
    /// お出かけキャラ右.
    /// </summary>
    private SDChara sdCharaR = null;
    /// <summary>
    /// 決定アクション.
    /// </summary>
    private System.Action desideAction = null;

    /// <summary>
    /// 終了アクション.
    /// </summary>
    private System.Action endAction = null;

    /// <summary>
    /// データセット.
    /// </summary>
    /// <param name="spot">お出かけ先スポットマスタデータ</param>
    /// <param name="left">左charaId</param>
    /// <param name="right">右charaId</param>
    /// <param name="decide">決定アクション</param>
    public void SetData(MstMapSpotData spot, int left, int right, System.Action decide = null, bool isReOuting = false)
    {
        this.txtTitle.SetLabel(AppTextData.GetText("Map", 4));

        // A null spot puts a placeholder name in the message and leaves the spot and time labels
        // untouched.
        var message = AppTextData.GetText("Map", 5, spot != null ? spot.name : "○○");

        this.txtMessage.SetLabel(message);

        if (spot != null)
        {
            this.spotGroup.value.SetLabel(spot.name);
            this.timeGroup.value.SetLabel(spot.GetStrRequiedTime(1));
        }

        // Both views load asynchronously; the right one is given order 2 and the left one the
        // default 1.
        this.sdCharaL = new SDChara(left, lCharaTransform);
        this.sdCharaR = new SDChara(right, rCharaTransform, 2);

        this.desideAction = decide;

        // A repeat outing relabels the decide button; otherwise it reads OK.
        if (isReOuting)
        {
            this.decideButton.SetLabel("もう一度おでかけ");
        }
        else
        {
            this.decideButton.SetLabel("OK");
        }
    }

    /// <summary>
    /// 演出再生.
    /// </summary>
    /// <param name="end">終了アクション</param>
    public void Play(System.Action end)
    {
        this.endAction = end;

        // When the modal is not shown, Play only records the end action; nothing runs and the
        // action is not called.
        if (isShow == true)
        {
            GameObjectExtension.SafeActive(gmoButton, false);
            ModalMonoManager.ActiveShadow(false);

            if (null != blackImage)
            {
                blackImage.enabled = true;
            }

            // The button and shadow are hidden and the black image enabled first; Performance
            // undoes the shadow and black image at its end.
            StartCoroutine(Performance());
        }
    }

    /// <summary>
    /// 演出.
    /// </summary>
    private IEnumerator Performance()
    {
        if (isShow == true)
        {
            gmoStartEffect.SetActive(true);

            sdCharaL.view.SetWalking(true);
            sdCharaR.view.SetWalking(true);

            // The characters move together through their shared parent, the left position's
            // parent.
            RectTransform moveTransform = lCharaTransform.parent as RectTransform;

            if (null != moveTransform)
            {
                // The target x is half the screen width plus the parent's width. Example: a 1080
                // wide screen and a 600 wide parent give 1140; from x 0 at speed 3 that takes 380
                // frames.
                float w = (Screen.width / 2f) + moveTransform.sizeDelta.x;
                while (moveTransform.localPosition.x < w)
                {
                    moveTransform.AddLocalPositionX(moveSpeed);
                    yield return null;
                }
            }

            // Both views are deactivated once the parent passes the target, before the modal
            // hides.
            GameObjectExtension.SafeActive(sdCharaL.view, false);
            GameObjectExtension.SafeActive(sdCharaR.view, false);

            gmoStartEffect.SetActive(false);

            if (null != blackImage)
            {
                blackImage.enabled = false;
            }

            ModalMonoManager.ActiveShadow(true);

            this.HideModal(this.endAction);
        }
        else
        {
            // When the modal is not shown, only the shadow is restored and the end action called,
            // without hiding.
            ModalMonoManager.ActiveShadow(true);
            if (this.endAction != null)
                this.endAction();
        }
    }

    /// <summary>
    /// キャンセル
    /// </summary>
    /// <param name="cancelAction"></param>
    public void SetCancelAction(System.Action cancelAction)
    {
        // A null cancel action keeps the current endAction.
        if (cancelAction != null)
        {
            this.endAction = cancelAction;
        }
    }

    public override void OnDecideButton()
    {
        //決定アクション
        if (isShow == true)
        {
            // Deciding does not hide the modal; whatever follows is up to the decide action.
            if (this.desideAction != null)
                this.desideAction();
        }
    }

    /// <summary>
    /// Cancel is ignored while AccessMonoManager reports a process in progress; otherwise it hides
    /// with endAction, which SetCancelAction may have replaced.
    /// </summary>
    public override void OnCancelButton()
    {
        //お出かけボタン入力抑制フラグ
        if (ContentsBehaviour<AccessMonoManager>.Instance.isProcess)    //true->不正入力
            return;

        //終了アクション
        this.HideModal(this.endAction);
    }

    /// <summary>
    /// お出かけ確認モーダルグループクラス.
    /// </summary>
    [System.Serializable]
    public class Group
    {
        /// <summary>
        /// タイトルラベル.
        /// </summary>
        public Text title;

        /// <summary>
        /// 値ラベル.
        /// </summary>
        public Text value;
    }

    //-------------------------------------------------
    // Inner Class(お出かけ用のキャラを表示する)
    //-------------------------------------------------

    /// <summary>
    /// SD表示のクラス.
    /// </summary>
    private class SDChara
    {
        /// <summary>
        /// Stays null until the costume prefab loads, and stays null if the user has no such
        /// character.
        /// </summary>
        public SDCharaView view;

        public SDChara(int charaId, Transform parent, int order = 1)
        {
            var character = Cache.user.GetUserChara(charaId);

            if (character != null)
            {
                // Loads the character's SD costume under parent, sets its OutingView sorting layer
                // and Modal layer, resets its scale and leaves it idle and not turned right.
                PrefabBehaviour.Load<SDCharaView>(character.sdCostumeResource, parent, (SDCharaView _view) =>
                {
                    if (null != _view)
                    {
                        view = _view;

                        view.InitSDChara(
                            order,
                            UtilUnitySettingReader.GetSortingLayerName(UtilUnitySettingReader.SortingLayers.OutingView),
                            LayerMask.NameToLayer(UtilUnitySettingReader.Layers.Modal.ToString()),
                            false);

                        view.cacheTransform.SetParent(parent);
                        view.cacheTransform.localScale = Vector3.one;

                        view.ViewWillApper();

                        view.TurnRight(false);
                        view.SetIdle();
                    }
                }, Cache.CACHE_TYPE.PANEL);
            }
        }
    }
}
