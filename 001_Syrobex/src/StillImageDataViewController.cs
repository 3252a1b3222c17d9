/*
 * Fills one still-image cell. It shows either the unlocked image or a locked placeholder, labels
 * the cell with its chapter and episode, and shows a new badge. A tap hands the whole controller
 * to the callback, so the owner can read mStillData and later clear the badge with SetNewBadge.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class StillImageDataViewController : PrefabBehaviour {
    public StillDisplayData mStillData;
    // スチルテキスト
    [SerializeField, DisplayName("スチルテキスト")] private Text txtStill = null;

    // スチルイメージ
    [SerializeField, DisplayName("スチルイメージ")] private GameImageView imgStill;

    // スチルボタン
    [SerializeField, DisplayName("スチルボタン")] private ButtonComponent btnStill = null;

    // クリア前制御
    [SerializeField, DisplayName("未クリアオブジェクト")] private GameObject gmoNoImage;

    // クリア後制御
    [SerializeField, DisplayName("クリア済みオブジェクト")] private GameObject gmoOnImage;

    // スチル未解放用
    [SerializeField, DisplayName("newオブジェクト")] private GameObject gmoNew;

    private Action<StillImageDataViewController> StillExpansionSettingCallBack;

    /// <summary>
    /// スチルデータの初期化
    /// </summary>
    public void InitDataView(StillDisplayData stillData, Action<StillImageDataViewController> StillExpansionSettingCallBack) {
        mStillData = stillData;
        MstMainStoryStillData stillMasterData = stillData.stillData;

        // Exactly one of the two objects is active: displayable stills show gmoOnImage and load
        // their image, others show gmoNoImage and skip loading.
        gmoOnImage.SafeActive(stillData.isDisplayable);
        gmoNoImage.SafeActive(!stillData.isDisplayable);

        //表示できるならスチルの画像読み込む
        if (stillData.isDisplayable) {
            imgStill.LoadImageName(stillMasterData.stillListImageName);
        }

        //スチルボタン名を設定
        MstMainStoryChapterData chapterData = Cache.mst.MainStoryChapterData[stillMasterData.mainStoryData.chapterId];
        // The chapter number comes from the chapter master, looked up by the story's chapterId,
        // and the episode from orderNo; chapterNo 2 and orderNo 5 give 第2章 5話.
        txtStill.SetLabel(string.Format("第{0}章 {1}話", chapterData.chapterNo, stillMasterData.mainStoryData.orderNo));

        //スチルボタンのセットアップ
        this.StillExpansionSettingCallBack = StillExpansionSettingCallBack;
        btnStill.SetBtnInit(OnStillButton);

        // newマークの表示処理
        if (null != gmoNew) {
            gmoNew.SafeActive(mStillData.isNew);
        }
    }

    /// <summary>
    /// スチルタッチ
    /// </summary>
    private void OnStillButton() {
        // Calls the callback stored by InitDataView, passing this cell.
        StillExpansionSettingCallBack(this);
    }

    /// <summary>
    /// Newマークのセット
    /// </summary>
    public void SetNewBadge(bool isNew) {
        if (null != gmoNew) {
            gmoNew.SafeActive(isNew);
        }
    }
}
