/*
 * Runs the side-story screen, switching between a character picker and a story list. On
 * preparation it reads an int character id and a bool apartment flag from the panel arguments. In
 * apartment mode it disables the apartment camera, pauses game time and hides the clock, and it
 * undoes this when the panel disappears. Entering the story list requests read flags from the
 * server; the response fills the shared read set and hands it to the story list view, whose read
 * taps queue a skit.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ストーリ一覧画面コントローラ
/// </summary>
public class SideStoryTopPanelController : PanelController {
    [Space]//------------------

    [SerializeField, DisplayName("背景画像")] private GameImageView bgImage;        //背景画像

    [SerializeField]
    private SideStoryCharaListDataView charaListDataView;

    [SerializeField]
    private SideStoryStoryListDataView storyListDataView;


    //表示切り替え
    private enum DisplayMode {
        CharaList,
        StoryList
    }

    private DisplayMode displayMode;


    private int charaId;
    private MstCharaData selCharaData;
    private bool isApartment;
    /// <summary>
    /// True only when this panel stopped game time, so disappearing resumes time only in that case
    /// and leaves an earlier pause in place.
    /// </summary>
    private bool isTimeStoppedHere;

    /// <summary>
    /// Read ids accumulate across responses and are never removed, so the set grows as characters
    /// are browsed.
    /// </summary>
    private HashSet<int> readedList = new HashSet<int>();

    /// <summary>
    /// デバッグ表示
    /// </summary>
    public bool IsDebugView {
        get { return isDebugView; }
        // Setting the flag refreshes the story list at once.
        set {
            isDebugView = value;
            if (null != storyListDataView) { storyListDataView.ViewUpdate(); }
        }
    }
    private bool isDebugView;

    /// <summary>
    /// 表示前準備
    /// </summary>
    protected override void ViewActionPrep() {
        //キャラID取得
        var argInt = GetArgument(typeof(int).Name);
        // Missing arguments default to character id 0 and to not being in the apartment.
        charaId = (null != argInt) ? (int)argInt : 0;

        var argBool = GetArgument(typeof(bool).Name);
        isApartment = (null != argBool) ? (bool)argBool : false;
        bgImage.LoadImageName("drama/story_bg.png");

        if (isApartment) {
            if (null != ContentsBehaviour<ApartmentManager>.Instance) {
                ContentsBehaviour<ApartmentManager>.Instance.DisableCamera();
            }
            isTimeStoppedHere = !GameTimeManager.isStop;
            if (isTimeStoppedHere) {
                GameTimeManager.Stop();
            }
            GameTimeManager.ShowGameTime(false);
            Syrobex.PageManager.Instance.DisplayDefaultBackground();

            // In the apartment, id 0 goes straight to the shared-room list without looking up a
            // character. Elsewhere, any id without a master record opens the character picker.
            if (0 == charaId) {
                ChangeDisplay(DisplayMode.StoryList);
            } else {
                this.selCharaData = Cache.mst.GetCharaData(charaId);
                if (null == this.selCharaData) {
                    ChangeDisplay(DisplayMode.CharaList);
                } else {
                    ChangeDisplay(DisplayMode.StoryList);
                }
            }
        } else {
            this.selCharaData = Cache.mst.GetCharaData(charaId);
            if (null == this.selCharaData) {
                ChangeDisplay(DisplayMode.CharaList);
            } else {
                ChangeDisplay(DisplayMode.StoryList);
            }
        }

        ViewPreped();
    }

    /// <summary>
    /// オブジェクトの初期化を実装.
    /// </summary>
    protected override void ViewActionInstantiate() {
        base.ViewActionInstantiate();
    }

    /// <summary>
    /// 表示前処理実装
    /// </summary>
    protected override void ViewActionWillApper() {
        base.ViewActionWillApper();
    }

    protected override void ViewActionWillDisappear() {
        if (isApartment) {
            if (null != ContentsBehaviour<ApartmentManager>.Instance) {
                ContentsBehaviour<ApartmentManager>.Instance.EnableCamera();
            }
            GameTimeManager.ShowGameTime(true);
            if (isTimeStoppedHere) {
                GameTimeManager.Play();
            }
        }
        base.ViewActionWillDisappear();
    }

    /// <summary>
    /// 表示モード変更
    /// </summary>
    private void ChangeDisplay(DisplayMode mode) {
        displayMode = mode;
        switch (displayMode) {
            case DisplayMode.CharaList:
                if (null != charaListDataView) {
                    charaListDataView.SetData(OnCharaButton);
                    charaListDataView.ViewWillApper();
                }
                if (null != storyListDataView) {
                    storyListDataView.ViewWillDisappear();
                }
                bgImage.LoadImageName("drama/story_bg.png");
                break;
            case DisplayMode.StoryList:
                // A null selection requests id 0, the shared-room list, and switches to the
                // shared-room background.
                int chara_id = (null != selCharaData) ? selCharaData.charaId : 0;
                if (null != charaListDataView) {
                    charaListDataView.ViewWillDisappear();
                }
                if (null != storyListDataView) {
                    var params_ = new Dictionary<object, object>(){ { "chara_id", chara_id }
                                                            };
                    // The story list is filled in ResponseSuccessTop, not here, so it appears only
                    // after the request succeeds.
                    RequestApiAccess("sideStory/list/chara", params_, ResponseSuccessTop);
                }
                if (0 == chara_id) {
                    bgImage.LoadImageName("drama/sharedroom_bg.png");
                }
                break;
        }

    }

    /// <summary>
    /// 戻るボタンが押された
    /// </summary>
    public override void OnBack() {

        //演出中は押させない
        if (ApartmentManager.isRunSkit) {
            return;
        }

        switch (displayMode) {
            case DisplayMode.CharaList:
                //戻るボタンで終了する
                base.OnBack();
                break;
            case DisplayMode.StoryList:
                // Because && binds tighter than ||, back returns to the picker when the panel was
                // opened outside the apartment with id 0, or inside it with a negative id. In
                // every other case the panel closes.
                if (0 == charaId && false == isApartment || 0 > charaId && true == isApartment) {
                    ChangeDisplay(DisplayMode.CharaList);
                } else {
                    //戻るボタンで終了する
                    base.OnBack();
                }
                break;
        }
    }

    /// <summary>
    /// 「キャラ」が選ばれる時のコールバック
    /// </summary>
    private void OnCharaButton(MstCharaData data) {
        selCharaData = data;

        ChangeDisplay(DisplayMode.StoryList);
    }

    private void OnStoryReadButton(MstSideStoryData story, bool isFirst) {
        // Taps are ignored while a skit runs, so no second skit is queued meanwhile.
        if (ApartmentManager.isRunSkit) {
            return;
        }
        ApartmentManager.AddSkitCommand(new SkitADVPlayCommand(story, 0, 1001, isFirst));
        ApartmentManager.RunSkit(null);
    }

    //一覧再取得
    void ResponseSuccessTop(ServerAccess access, AppData data) {
        if (null != data) {
            AppData action = data["action"];
            // A story counts as read when its record has both side_story_id and read_adv_nos.
            // Closeness flags are read only when side_story_flags is also present.
            if (action.ContainsKey("side_story_flags")) {
                var length = action["side_story_flags"].Count.Value;
                foreach (AppData rec in action["side_story_flags"].getArray) {
                    if (rec.ContainsKey("side_story_id") && rec.ContainsKey("read_adv_nos")) {
                        var storyId = (int)rec["side_story_id"];

                        if (false == readedList.Contains(storyId)) {
                            readedList.Add(storyId);
                        }
                    }
                }

                if (action.ContainsKey("side_story_closeness_flags")) {
                    foreach (AppData rec in action["side_story_closeness_flags"].getArray) {
                        if (rec.ContainsKey("side_story_id") && rec.ContainsKey("read_adv_nos")) {
                            var storyId = (int)rec["side_story_id"];

                            if (false == readedList.Contains(storyId)) {
                                readedList.Add(storyId);
                            }
                        }
                    }
                }
            }
        }

        // The list is set even when data is null, using whatever read ids were gathered earlier.
        storyListDataView.SetData(selCharaData, readedList, OnStoryReadButton);
        storyListDataView.ViewWillApper();
    }
}
