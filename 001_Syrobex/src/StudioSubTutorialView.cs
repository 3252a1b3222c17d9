/*
 * Plays the studio's help overlays. Each entry is tied to a studio state and a version and holds
 * help objects plus optional navigation lines. PlayVersionSubTutorial picks the entries for a
 * state, and a coroutine shows them one after another: all at once behind a single tap when
 * skipping, or navigation lines first and then one help object per tap. EndAll hides the
 * background and tap button and calls the callback stored by the last play call. Init runs once to
 * hide everything and fill the static labels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Studio;

public class StudioSubTutorialView : ContentsBehaviour
{
    [Serializable]
    public class VersionSubTutorialData
    {
        [Serializable]
        public class Navi
        {
            [Multiline] public string text;
            public int textId;

            public Vector2 anchorPos = new Vector2(0.35f, 0.5f); 
        }

        // 表示対象ステート
        public StudioPanelController.STUDIO_STATE targetState;
        // 表示対象バージョン
        public AppDefine.VersionInfo targetVersion;

        // 表示アイテム
        public GameObject[] gmoHelpItems;

        // ナビ説明文
        public Navi[] naviInfo;

        // 表示済み
        [NonSerialized]
        public bool displayed;

        // スキップ可能か
        public bool isSkipable = true;
    }


    [SerializeField] private GameObject gmoBackGround;
    [SerializeField] private ButtonComponent btnTapScreenInHelp;

    /// <summary>
    /// Entries searched by PlayVersionSubTutorial. Their displayed flags are not serialized, so
    /// each entry shows once per loaded instance unless display is forced.
    /// </summary>
    [Header("特定のバージョンからヘルプを出したい時に使用")]
    [SerializeField] private VersionSubTutorialData[] versionHelpItems;    // バージョン別説明動画


    [Header("=== トップ説明文 ===")]
    [SerializeField] private Text txtTopChara;
    [SerializeField] private Text txtTopRoomChange;
    [SerializeField] private Text txtTopPhotoChange;

    [Header("=== 模様替え説明文 ===")]
    [SerializeField] private Text txtRoomGarage;
    [SerializeField] private Text txtRoomShop;
    [SerializeField] private Text txtRoomRemoveAll;
    [SerializeField] private Text txtRoomReset;
    [SerializeField] private Text txtRoomConfilm;
    [SerializeField] private Text txtStudioSet;

    [Header("=== 撮影モード説明文 ===")]
    [SerializeField] private Text txtPhotoChara;
    [SerializeField] private Text txtPhotoAllMotion;
    [SerializeField] private Text txtPhotoTiming;
    [SerializeField] private Text txtPhotoShutter;
    [SerializeField] private Text txtCharaSet;


    // 初期化済み
    private bool isInited;

    // チュートリアル終了時アクション
    private Action endTutorialAction;

    /// <summary>
    /// Guarded by isInited, so the call made by each play does not hide items or reset labels
    /// again.
    /// </summary>
    public void Init()
    {
        if (isInited == true)
        {
            return;
        }
        isInited = true;

        gmoBackGround.SafeActive(false);
        btnTapScreenInHelp.SafeActive(false);

        // バージョン説明の非表示処理
        foreach (var h in versionHelpItems)
        {
            foreach (var i in h.gmoHelpItems)
            {
                i.SafeActive(false);
            }
        }

        InitTopTexts();
        InitRoomTexts();
        InitPhotoTexts();

        gameObject.SetActive(true);

    }



    private void InitTopTexts()
    {
        txtTopChara.SetLabel(AppTextData.GetText("Studio", 1100));
        txtTopRoomChange.SetLabel(AppTextData.GetText("Studio", 1101));
        txtTopPhotoChange.SetLabel(AppTextData.GetText("Studio", 1102));
    }

    private void InitRoomTexts()
    {
        txtRoomGarage.SetLabel(AppTextData.GetText("Studio", 1200));
        txtRoomShop.SetLabel(AppTextData.GetText("Studio", 1201));
        txtRoomRemoveAll.SetLabel(AppTextData.GetText("Studio", 1202));
        txtRoomReset.SetLabel(AppTextData.GetText("Studio", 1203));
        txtRoomConfilm.SetLabel(AppTextData.GetText("Studio", 1204));
        txtStudioSet.SetLabel(AppTextData.GetText("Studio", 1205));
    }

    private void InitPhotoTexts()
    {
        txtPhotoChara.SetLabel(AppTextData.GetText("Studio", 1300));
        txtPhotoAllMotion.SetLabel(AppTextData.GetText("Studio", 1301));
        txtPhotoTiming.SetLabel(AppTextData.GetText("Studio", 1302));
        txtPhotoShutter.SetLabel(AppTextData.GetText("Studio", 1303));
        txtCharaSet.SetLabel(AppTextData.GetText("Studio", 1304));
    }

    /// <summary>
    /// スタジオの各ステート時にチュートリアル説明をおこなう
    /// </summary>
    public void PlaySubTutorial(StudioPanelController.STUDIO_STATE studioState, bool skipping = false, Action endAction = null)
    {
        // 直接すべて表示
        PlayVersionSubTutorial(studioState, null, skipping, true, endAction);
    }

    /// <summary>
    /// バージョン別のチュートリアル
    /// </summary>
    public void PlayVersionSubTutorial(StudioPanelController.STUDIO_STATE studioState, AppDefine.VersionInfo lastLookedVersion, bool skipping = false, bool forceDisplay = false, Action endAction = null)
    {
        Init();

        // Replaces any earlier end callback; EndAll calls only the latest one.
        endTutorialAction = endAction;

        gmoBackGround.SafeActive(true);

        List<VersionSubTutorialData.Navi> naviInfoList = new List<VersionSubTutorialData.Navi>();
        List<VersionSubTutorialData> dispList = new List<VersionSubTutorialData>();

        foreach (var data in versionHelpItems)
        {
            if (data.targetState == studioState)
            {
                // 最後に見たバージョンよりも新しく　かつ　表示してないバージョン
                if (forceDisplay || (data.displayed == false && data.targetVersion.IsNewer(lastLookedVersion)))
                {
                    dispList.Add(data);
                    // The entry is marked as soon as it is queued, so a later unforced call for
                    // the same state skips it.
                    data.displayed = true;
                }
            }
        }

        if (dispList.Count > 0)
        {
            // Navigation lines play only for unforced, non-skipping calls; PlaySubTutorial always
            // forces display, so it never shows them.
            bool indNavi = (forceDisplay == false && skipping == false);
            StartCoroutine(PlayHelpCoroutine(dispList, indNavi, skipping));
        }
        else
        {
            // With no matching entry, the overlay closes at once and the end callback still runs.
            EndAll();
        }
    }

    /// <summary>
    /// ヘルプ説明パート
    /// </summary>
    IEnumerator PlayHelpCoroutine(List<VersionSubTutorialData> dispList,bool dispNavi, bool skipping)
    {
        if (dispList != null)
        {
            foreach (var info in dispList)
            {
                bool isEnd = false;
                // The inner coroutine can finish before the user taps, as the skip branch does, so
                // this loop waits for its callback rather than for the yield alone.
                yield return PlayHelpCoroutine(info, dispNavi, skipping, () => { isEnd = true; });
                while (isEnd == false)
                {
                    yield return null;
                }
            }
        }

        EndAll();
    }

    IEnumerator PlayHelpCoroutine(VersionSubTutorialData dispData, bool dispNavi, bool skipping, Action endAction = null)
    {
        if (dispData == null)
        {
            if (endAction != null) endAction();
            yield break;
        }

        // スキップの場合はスキップしてもいいチュートリアルを全部表示/非表示
        if (skipping && dispData.isSkipable)
        {
            // スキップの場合は全部表示して終了
            List<GameObject> targetObjests = new List<GameObject>();

            // A skippable entry shows all its help objects together; one tap hides them all and
            // ends the entry.
            foreach (var obj in dispData.gmoHelpItems)
            {
                targetObjests.Add(obj);
            }

            foreach (var obj in targetObjests)
            {
                obj.SafeActive(true);
            }

            btnTapScreenInHelp.SafeActive(true);
            btnTapScreenInHelp.SetBtnInit(() =>
            {
                foreach (var obj in targetObjests)
                {
                    obj.SafeActive(false);
                }
                if (endAction != null) endAction();
            });
        }
        else
        {
            // ナビ説明の再生
            if(dispNavi)
            {
                yield return PlayNaviMessageCoroutine(dispData.naviInfo);
            }


            // Needs at least one help object, since index 0 is shown unchecked. With three
            // objects, the first tap shows object 1, the second shows object 2, and the third
            // moves index to 3, which ends the loop.
            int index = 0;
            dispData.gmoHelpItems[index].SafeActive(true);


            bool isEndAll = false;

            // ナビの読み込みが終わったらスクリーンをタップするとヘルプが次に送る
            btnTapScreenInHelp.SafeActive(true);
            btnTapScreenInHelp.SetBtnInit(() =>
            {
                dispData.gmoHelpItems[index].SafeActive(false);

                ++index;
                if (dispData.gmoHelpItems.Length > index)
                {
                    dispData.gmoHelpItems[index].SafeActive(true);
                }
                else
                {
                    isEndAll = true;
                }
            });

            while (isEndAll == false)
            {
                yield return null;
            }

            // Hides every help object again before reporting that the entry is done.
            foreach (var obj in dispData.gmoHelpItems)
            {
                obj.SafeActive(false);
            }

            if (endAction != null) endAction();
        }
    }

    IEnumerator PlayNaviMessageCoroutine(VersionSubTutorialData.Navi[] naviList)
    {
        // ナビのセリフを読む
        bool naviTalking = true;

        // Each line waits until the ShowNavigation callback clears naviTalking before the next one
        // is shown.
        foreach (var navi in naviList)
        {
            naviTalking = true;
            var searchText = AppTextData.GetText("Studio", navi.textId);
            string text = string.IsNullOrEmpty(searchText) ? navi.text : searchText;       // TextIdが指定されていたらTextから取得する。
            TutorialManager.Instance.ShowNavigation(text, navi.anchorPos, () => naviTalking = false, true);
            while (naviTalking == true)
            {
                yield return null;
            }
        }

        // Navigation is hidden once, after the last line and before the help objects appear.
        TutorialManager.Instance.HideAll();
    }

    /// <summary>
    /// Runs for both finished and empty tutorials, so the caller's callback is reached either way.
    /// </summary>
    void EndAll()
    {
        gmoBackGround.SafeActive(false);
        btnTapScreenInHelp.SafeActive(false);

        if (endTutorialAction != null) endTutorialAction();
    }
}
