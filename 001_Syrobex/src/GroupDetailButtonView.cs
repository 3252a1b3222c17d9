/*
 * A selectable button for one character group. InitView stores the group and a parent callback and
 * loads the button image. A tap hands this view back to the parent, which reads groupData from it
 * to decide what to show.
 */
using System;

using UnityEngine;



/// <summary>
/// キャラグループの見た目データを扱うビュー
/// </summary>
public class GroupDetailButtonView : PrefabBehaviour {
    [SerializeField]
    [DisplayName("ボタン画像")]
    private GameImageView btnImg;
    [SerializeField]
    [DisplayName("ボタン")]
    private ButtonComponent btnTap;

    //グループデータ
    public MstCharaGroupData groupData {get; private set;}

    //押下後の親側からのコールバック
    private Action<GroupDetailButtonView> callback;
    
    //--------------------------------------------------
    void Awake () {
        this.btnTap.SetBtnInit (OnBtnTapped);
    }

    //--------------------------------------------------
    public void InitView (MstCharaGroupData data, Action<GroupDetailButtonView> cb = null) {
        this.callback = cb;
        this.groupData = data;

        if (null != this.btnImg) {
            this.btnImg.LoadImageName(this.groupData.btnResource);
        }
    }

    //--------------------------------------------------
    private void OnBtnTapped () {
        // Taps before InitView, or with no callback given, do nothing.
        if (null != this.callback) {
            this.callback (this);
        }
    }
}
