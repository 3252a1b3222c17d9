/*
 * Keeps a row of difficulty buttons for one song and tracks which difficulty is selected. Buttons
 * are indexed by difficulty in a dictionary built lazily from difficultButtonList. Each Init call
 * first resets every indexed button to a bare, unplayable state, then fills the ones that have
 * data and wires their taps back here. InitLiveGroupDataView serves songs with user live data and
 * reports a UserLiveData; InitRandomLiveGroupView serves random play and reports a difficulty.
 * Both pick an initial selection, and the matching OnSelect handler updates selectedDifficulty,
 * notifies the callback, refreshes selectLiveDataView and moves the selection frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Live難易度選択のボタンを制御を行うコントローラ部
/// </summary>
public class LiveGroupDisplayController : PrefabBehaviour
{
    /// <summary>
    /// 現在の難易度表示のView
    /// </summary>
    [Header("アクティブなステージ表示用")]
    public LiveDataView selectLiveDataView;


    /// <summary>
    /// 難易度別表示ラップ
    /// </summary>
    [Header(("難易度の低いものから順に入れていくこと"))]
    public LiveDifficultyButton[] difficultButtonList;

    /// <summary>
    /// 選択されている難易度を返す
    /// </summary>
    public AppDefine.LIVE_DIFFICULTY selectedDifficulty { get; private set; }

    /// <summary>
    /// 難易度ボタンを高速で取得したいので
    /// Arrayだと遅いのでDictionaryに格納して使用する
    /// </summary>
    Dictionary<AppDefine.LIVE_DIFFICULTY, LiveDifficultyButton> difficultButtonDict;


    /// <summary>
    /// Song passed to the last InitLiveGroupDataView; OnSelectLive uses it when the chosen button
    /// has no user data.
    /// </summary>
    MstLiveMusicData mMusic;
    Action<UserLiveData> selectLiveAciton;
    Action<AppDefine.LIVE_DIFFICULTY> selectRandomLiveAciton;


    /// <summary>
    /// 選択できる状態かどうか
    /// 選択できない時にクリックしてもコールバックを通さない。
    /// </summary>
    public bool isSelectable = true;



    void Awake()
    {
        // Builds the index early so SetDifficulty works before any init call.
        SettingDifficultyButton();
    }



    private void InitDifficultyButton(AppDefine.LIVE_DIFFICULTY firstDifficulty)
    {
        if(firstDifficulty == AppDefine.LIVE_DIFFICULTY.NONE)
        {
            firstDifficulty = AppDefine.LIVE_DIFFICULTY.EASY;
        }
        AppDebug.Log("InitLiveGroupDataView:", "Develop");
        SettingDifficultyButton();
        // Reset pass: each button loses its data and gets its own difficulty, unplayable and with
        // no callback, so buttons not filled afterwards ignore taps.
        foreach (var item in difficultButtonDict)
        {
            item.Value.ResetData();
            item.Value.InitDifficultyButton(item.Key, false);
        }
    }
    private void SettingDifficultyButton()
    {
        // The index is built only once, so buttons added to difficultButtonList later are not
        // indexed. Null entries are skipped, and for a repeated difficulty the first button is
        // kept and the rest are only logged.
        if (difficultButtonDict == null)
        {
            difficultButtonDict = new Dictionary<AppDefine.LIVE_DIFFICULTY, LiveDifficultyButton>();
            int buttonLength = difficultButtonList.Length;

            for (int i = 0; i < buttonLength; i++)
            {
                var item = difficultButtonList[i];
                if (item != null)
                {
                    item.SetSelected(false);
                    if (!difficultButtonDict.ContainsKey(item.difficulty))
                    {
                        difficultButtonDict.Add(item.difficulty, item);
                    }
                    else
                    {
                        AppDebug.LogError("同じ難易度が設定されています->" + item.difficulty + ":" + this.gameObject.name, "Develop");
                    }
                }
            }
        }
    }


    /// <summary>
    /// 外部から難易度をセットする
    /// ボタンを押したと同じ処理を実行する
    /// </summary>
    /// <param name="difficulty"></param>
    public void SetDifficulty(AppDefine.LIVE_DIFFICULTY difficulty)
    {
        // Unknown difficulties are ignored; otherwise this runs the user-data selection path, even
        // after a random init.
        if (difficultButtonDict.ContainsKey(difficulty))
        {
            OnSelectLive(difficultButtonDict[difficulty]);
        }
    }

    public void InitLiveGroupDataView(MstLiveMusicData musicData, List<UserLiveData> userLiveDataList, Action<UserLiveData> selectAction = null, AppDefine.LIVE_DIFFICULTY firstDifficulty = AppDefine.LIVE_DIFFICULTY.EASY)
    {
        mMusic = musicData;
        InitDifficultyButton(firstDifficulty);
        // Set after the reset but before the loop, so a selection made inside the loop already
        // reaches the new callback.
        selectLiveAciton = selectAction;
        bool isTopDifficulty = false;
        if (userLiveDataList != null)
        {
            for (int i = 0; i < userLiveDataList.Count; i++)
            {
                var item = userLiveDataList[i];
                // item.mstLive must be set; lives whose difficulty has no button are logged and
                // skipped.
                if (difficultButtonDict.ContainsKey(item.mstLive.difficulty))
                {
                    difficultButtonDict[item.mstLive.difficulty].InitDifficultyButton(item, OnSelectLive);
                    difficultButtonDict[item.mstLive.difficulty].SetNew(item.isNew);

                    // The requested first difficulty is selected straight away only if its live is
                    // not UNPLAYABLE.
                    if (firstDifficulty == item.mstLive.difficulty && item.status != AppDefine.LIVE_PLAY_STATE.UNPLAYABLE)
                    {
                        isTopDifficulty = true;
                        OnSelectLive(difficultButtonDict[item.mstLive.difficulty]);
                    }
                }
                else
                {
                    AppDebug.LogError("not found Difficulty" + item.mstLive.liveId + ":" + item.mstLive.difficulty, "Develop");
                }
            }
        }

        if (isTopDifficulty == false)
        {
            //難易度の高いものから選択できるものを優先
            for (int i = difficultButtonList.Length-1; i >= 0 ; i--)
            {
                if (difficultButtonList[i].isPlayable)
                {
                    isTopDifficulty = true;
                    OnSelectLive(difficultButtonList[i]);
                    break;
                }
            }

            if (isTopDifficulty == false)
            {
                // If nothing is playable, the first (easiest) button is selected anyway.
                OnSelectLive(difficultButtonList[0]);
            }
        }
    }

    private void OnSelectLive(LiveDifficultyButton difficultyDataView)
    {
        // While not selectable, a tap changes nothing, including selectedDifficulty.
        if(isSelectable == false)
        {
            return;
        }

        var mstLive = difficultyDataView.mstLiveData;
        var userLive = difficultyDataView.userLiveData;
        // A button without stage data is reported with the button's own difficulty.
        selectedDifficulty = mstLive != null ? mstLive.difficulty:difficultyDataView.difficulty;
        // The callback gets null when the button has no user data, e.g. after the index-0
        // fallback.
        if (selectLiveAciton != null)
        {
            selectLiveAciton(userLive);
        }
        if (selectLiveDataView != null)
        {
            // Full live details are shown when user data exists; otherwise random or unreleased
            // details come from mMusic, where mstLive may be null.
            if (userLive != null)
            {
                selectLiveDataView.InitLiveDataView(userLive, null, null);
            }
            else if (mMusic != null)
            {
                if(mMusic.isRandomData){
                    selectLiveDataView.InitRandomData(selectedDifficulty, null, false);
                }
                else
                {
                    selectLiveDataView.InitUnReleasedData(mMusic, mstLive, null);
                }
            }
        }

        for (int i = 0; i < difficultButtonList.Length; i++)
        {
            // Frames only buttons holding this same master record; when mstLive is null, no button
            // is framed.
            difficultButtonList[i].SetSelected(mstLive != null && difficultButtonList[i].mstLiveData == mstLive);
        }
    }

    public void InitRandomLiveGroupView(ICollection<AppDefine.LIVE_DIFFICULTY> playableDifficulties,Action<AppDefine.LIVE_DIFFICULTY> selectAction = null, AppDefine.LIVE_DIFFICULTY firstDifficulty = AppDefine.LIVE_DIFFICULTY.EASY)
    {
        selectRandomLiveAciton = selectAction;
        InitDifficultyButton(firstDifficulty);
        
        bool isTopDifficulty = false;
        // playableDifficulties must not be null; difficulties without a button are skipped
        // silently.
        foreach (var lDiff in playableDifficulties)
        {
            if (difficultButtonDict.ContainsKey(lDiff))
            {
                // Marked playable with the random handler; other buttons keep the bare,
                // callback-less state from the reset pass.
                difficultButtonDict[lDiff].InitDifficultyButton(lDiff,true, OnSelectRandomLive);
                if (lDiff == firstDifficulty)
                {
                    isTopDifficulty = true;
                    OnSelectRandomLive(difficultButtonDict[lDiff]);
                }
            }
        }


        if (isTopDifficulty == false)
        {
            // Same highest-first fallback, but membership in playableDifficulties decides instead
            // of isPlayable.
            for (int i = difficultButtonList.Length - 1; i >= 0; i--)
            {
                if (playableDifficulties.Contains(difficultButtonList[i].difficulty))
                {
                    isTopDifficulty = true;
                    OnSelectRandomLive(difficultButtonList[i]);
                    break;
                }
            }

            if (isTopDifficulty == false)
            {
                OnSelectRandomLive(difficultButtonList[0]);
            }
        }

        AppDebug.Log("InitLiveGroupDataView.End", "Develop");
    }

    private void OnSelectRandomLive(LiveDifficultyButton difficultyDataView)
    {
        if (isSelectable == false)
        {
            return;
        }

        // Random buttons carry no master data, so the button's own difficulty is used.
        selectedDifficulty = difficultyDataView.difficulty;
        if (selectRandomLiveAciton != null)
        {
            selectRandomLiveAciton(selectedDifficulty);
        }
        if (selectLiveDataView != null)
        {
            selectLiveDataView.InitRandomData(selectedDifficulty, null, false);
        }

        for (int i = 0; i < difficultButtonList.Length; i++)
        {
            // Framed by difficulty equality, so every button sharing the selected difficulty is
            // framed.
            difficultButtonList[i].SetSelected(difficultButtonList[i].difficulty == selectedDifficulty);
        }
    }
}
