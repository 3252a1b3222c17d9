/*
 * Shows the outing result modal with two SD characters in a banzai pose and a friendship view for
 * the pair. SetData sets the title, keeps the close callback for OnCancelButton, creates each
 * SDChara once and loads a FriendshipView prefab under parentFriendship. The characters and the
 * friendship view all come from asynchronous prefab loads, so their views stay null until each
 * load callback runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// おでかけ結果 パラメータの増減量
/// </summary>
public class OutingResultParamModalController : ModalController
{

    [DisplayName("SDキャラ位置 左")]
    public Transform sdPositionL;

    [DisplayName("SDキャラ位置 右")]
    public Transform sdPositionR;

    [SerializeField]
    [DisplayName("友好度表示位置")]
    private Transform parentFriendship;

    private Action closeAction;
    private FriendshipView friendshipView;
    private SDChara sdCharaL;
    private SDChara sdCharaR;

    /// <summary>
    /// SDキャラ
    /// </summary>
    private class SDChara
    {
        public SDCharaView view = null;

        /// <summary>
        /// Nothing is loaded when the user has no data for charaId, and view then stays null. The
        /// sorting order is 100 plus sortOrder, so SetData gives the left character 100 and the
        /// right one 101.
        /// </summary>
        public SDChara(int charaId, Transform parent, bool isLeft, int sortOrder = 0)
        {
            var charaData = Cache.user.GetUserChara(charaId);
            if (charaData != null)
                PrefabBehaviour.Load<SDCharaView>(charaData.sdCostumeResource, parent, (view) =>
                {
                    if (view != null)
                    {
                        this.view = view;

                        this.view.InitSDChara(100 + sortOrder, UtilUnitySettingReader.GetSortingLayerName(UtilUnitySettingReader.SortingLayers.OutingView), LayerMask.NameToLayer("Modal"));
                        // SetParent keeps the world scale by default, so the local scale is reset
                        // to one afterwards to take on the parent's scale.
                        this.view.cacheTransform.SetParent(parent);
                        this.view.cacheTransform.localScale = Vector3.one;

                        this.view.ViewWillApper(null);

                        // SetData passes isLeft false for the left position and true for the
                        // right, so the left character takes TurnRight and the right one TurnLeft.
                        if (isLeft)
                            this.view.TurnLeft(false);
                        else
                            this.view.TurnRight(false);

                        this.view.SetBanzai(true);
                    }
                });
        }
    }

    protected override void OnDestroy()
    {
        this.sdCharaL = null;
        this.sdCharaR = null;
    }

    /// <summary>
    /// 表示前
    /// </summary>
    protected override void ViewActionWillApper()
    {
        // The position is saved and restored so that anything the base appearance handling does to
        // localPosition is undone.
        var pos = this.transform.localPosition;
        base.ViewActionWillApper();
        this.transform.localPosition = pos;

        // The view stays null until the prefab load finishes; the load callback sets banzai
        // itself in that case.
        if (this.sdCharaL != null && this.sdCharaL.view != null)
            this.sdCharaL.view.SetBanzai(true);
        if (this.sdCharaR != null && this.sdCharaR.view != null)
            this.sdCharaR.view.SetBanzai(true);
    }

    //-------------------------------------------

    /// <summary>
    /// 可視を設定する
    /// </summary>
    /// <param name="data"></param>
    public void SetData(List<UserCharaFriendship> data, int charaId1, int charaId2, Action callback)
    {
        txtTitle.SetLabel(AppTextData.GetText("Apartment", 3102));

        this.closeAction = callback;

        // Characters are created only on the first call; a later SetData keeps the existing ones
        // even if the ids differ, while the friendship view below is loaded again on every call.
        if (sdCharaL == null)
            this.sdCharaL = new SDChara(charaId1, this.sdPositionL, false);

        if (sdCharaR == null)
            this.sdCharaR = new SDChara(charaId2, this.sdPositionR, true, 1);

        PrefabBehaviour.Load<FriendshipView>("Prefabs/Common/Parts/FriendshipView", this.parentFriendship, (_view) =>
        {
            this.friendshipView = _view;
            // This check runs once the load completes, so the loaded view is given this data.
            if (null != this.friendshipView)
            {
                this.friendshipView.SetData(charaId1, charaId2, true, false);
                this.friendshipView.ViewWillApper(null);
                this.friendshipView.EffectOn();
            }
        });
    }

    //-------------------------------------------

    /// <summary>
    /// 閉じる
    /// </summary>
    public override void OnCancelButton()
    {
        this.HideModal(this.closeAction);
    }

}
