/*
 * Combines a user's parameter object with profile details from a server payload: the avatar, the
 * favorite song and per-difficulty clear and full-combo counts. The constructor reads the avatar
 * and live subtrees, fills the two difficulty tables through AddLiveInfo, and may write a
 * last-login date into the shared UserParamData it was given. The Get*Count methods answer
 * per-difficulty queries from those tables.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class UserProfileData {
    /// <summary>
    /// 基本情報
    /// </summary>
    public UserParamData param;

    /// <summary>
    /// アバター
    /// </summary>
    public UserAvatarData avator;

    /// <summary>
    /// お気に入り楽曲のID
    /// </summary>
    public int favoriteMusicId;

    /// <summary>
    /// お気に入り楽曲のクリア回数
    /// </summary>
    public int favoriteMusicClearCount;

    /// <summary>
    /// プロフィールカーニバルで選択しているお気に入り楽曲のID
    /// </summary>
    public int favoriteCarnivalMusicId;

    /// <summary>
    /// プロフィールカーニバルで選択しているお気に入り楽曲のクリア回数
    /// </summary>
    public int favoriteCarnivalMusicClearCount;

    /// <summary>
    /// 楽曲クリア数
    /// </summary>
    private Dictionary<AppDefine.LIVE_DIFFICULTY, int> liveClearCount = new Dictionary<AppDefine.LIVE_DIFFICULTY, int>();

    /// <summary>
    /// 楽曲フルコンボ数
    /// </summary>
    private Dictionary<AppDefine.LIVE_DIFFICULTY, int> liveFullComboCount = new Dictionary<AppDefine.LIVE_DIFFICULTY, int>();

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public UserProfileData()
    {
        // 空
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="userParam"></param>
    /// <param name="appData"></param>
    public UserProfileData(UserParamData userParam, AppData appData)
    {
        this.param = userParam;
        // The avatar, the live subtree and its favorite and count keys are all read without
        // presence checks.
        this.avator = new UserAvatarData(appData["avatar"]);
        AppData liveData = appData["live"];
        this.favoriteMusicId = (int)liveData["favorite_music_id"];
        AddLiveInfo(ref liveClearCount, liveData["clear_live_count"]);
        AddLiveInfo(ref liveFullComboCount, liveData["full_combo_live_count"]);
        this.favoriteMusicClearCount = (int)liveData["favorite_music_count"];

        // The carnival favorites start as copies of the regular favorite and its clear count;
        // nothing in this class sets them differently.
        this.favoriteCarnivalMusicId = favoriteMusicId;
        this.favoriteCarnivalMusicClearCount = favoriteMusicClearCount;

        appData.GetData("last_login", (val) =>
        {
            string lastLogin = (string)val;
            if (!string.IsNullOrEmpty(lastLogin))
            {
                // This writes through to the shared UserParamData, so every holder of that object
                // sees the new date; an empty string leaves it unchanged.
                param.lastLogin = (DateTime)val;
            }
        });
    }

    /// <summary>
    /// 指定した難易度のクリア数を返す
    /// </summary>
    /// <param name="difficulty"></param>
    /// <returns></returns>
    public int GetClearCount(AppDefine.LIVE_DIFFICULTY difficulty)
    {
        // Returns 0 for a difficulty absent from the table, which covers every difficulty when the
        // parameterless constructor was used.
        if (liveClearCount.ContainsKey(difficulty))
        {
            return liveClearCount[difficulty];
        }

        return 0;
    }

    /// <summary>
    /// 指定した難易度のフルコンボ数を返す
    /// </summary>
    /// <param name="difficulty"></param>
    /// <returns></returns>
    public int GetFullComboCount(AppDefine.LIVE_DIFFICULTY difficulty)
    {
        if (liveFullComboCount.ContainsKey(difficulty))
        {
            return liveFullComboCount[difficulty];
        }

        return 0;
    }


    /// <summary>
    /// 難易度ごとのライブ情報を設定する
    /// </summary>
    /// <param name="setLiveInfo"></param>
    /// <param name="liveCountData"></param>
    private void AddLiveInfo(ref Dictionary<AppDefine.LIVE_DIFFICULTY, int> setLiveInfo, AppData liveCountData)
    {
        // Clearing first keeps Add from throwing on duplicate keys if the same table is filled
        // again; all six difficulty keys are read without presence checks.
        setLiveInfo.Clear();
        setLiveInfo.Add(AppDefine.LIVE_DIFFICULTY.EASY, (int)liveCountData["easy"]);
        setLiveInfo.Add(AppDefine.LIVE_DIFFICULTY.NORMAL, (int)liveCountData["normal"]);
        setLiveInfo.Add(AppDefine.LIVE_DIFFICULTY.HARD, (int)liveCountData["hard"]);
        setLiveInfo.Add(AppDefine.LIVE_DIFFICULTY.EXPERT, (int)liveCountData["expert"]);
        setLiveInfo.Add(AppDefine.LIVE_DIFFICULTY.C_HARD, (int)liveCountData["c_hard"]);
        setLiveInfo.Add(AppDefine.LIVE_DIFFICULTY.C_EXPERT, (int)liveCountData["c_expert"]);
    }
}
