/*
 * Builds the mission list for one mission type. It sets the title, the user's best value for that
 * type and a title sprite, then loads one MissionDataView prefab for each matching mission. Rows
 * arrive through load callbacks that fill dicMissionDataView, so PushStamp can be called before
 * its row exists. Such mission numbers are kept in reserveStamp, and Update plays them once the
 * dictionary holds as many rows as dataCount expects.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// ライブ・ライブカーニバルにて表示する難易度に合わせたミッションリスト
/// </summary>
public class MissionGroupView : PrefabBehaviour
{
    /// <summary>
    /// ミッション用のオブジェクトを生成するオブジェクト
    /// </summary>
    [SerializeField]
    private Transform tranMissionObjRoot;

    /// <summary>
    /// 難易度に合わせた項目名
    /// </summary>
    [SerializeField]
    private Text txtTitle;

    /// <summary>
    /// ユーザ情報にある値
    /// </summary>
    [SerializeField]
    private Text txtUserValue;

    /// <summary>
    /// 難易度に合わせたタイトルと専用Titleスプライトリスト
    /// </summary>
    [SerializeField]
    private Image imgTitle;

    /// <summary>
    /// 難易度に合わせたタイトル専用のスプライト
    /// </summary>
    [SerializeField]
    private List<Sprite> spTitles;

    /// <summary>
    /// 難易度に合わせたミッションデータView群
    /// </summary>
    private Dictionary<int,MissionDataView> dicMissionDataView;

    /// <summary>
    /// UIGrid用データ数
    /// </summary>
    private int dataCount;

    /// <summary>
    /// 判子表示のリザーブ用
    /// </summary>
    private Stack<int> reserveStamp = new Stack<int>();

    /// <summary>
    /// ミッションリストデータをもとに画面を作成
    /// </summary>
    /// <param name="missionType">missionType</param>
    /// <param name="missionList">missionListData</param>
    /// <param name="clearedIds">clearedMissionNo</param>
    /// <param name="mstLive">liveInfo</param>
    /// <param name="userLive">userInfo</param>
    public void InitMissionGroupView(AppDefine.MISSION_TYPE missionType, List<MstLiveMissionData> missionList,List<int> clearedIds, MstLiveData mstLive, UserLiveData userLive)
    {
        if(userLive == null)
        {
            // A fresh UserLiveData stands in when no user record exists, so the value labels below
            // can still be read.
            userLive = new UserLiveData();
        }

        // 項目とユーザー値設定
        switch (missionType)
        {
            case AppDefine.MISSION_TYPE.GRADE:
                txtTitle.SetLabel(AppTextData.GetText("Live", 1030));
                txtUserValue.SetLabel(userLive.maxScore.ToString());
                imgTitle.sprite = spTitles[0];
                break;

            case AppDefine.MISSION_TYPE.COMBO:
                txtTitle.SetLabel(AppTextData.GetText("Live", 1031));
                txtUserValue.SetLabel(userLive.maxCombo.ToString());
                imgTitle.sprite = spTitles[1];
                break;

            case AppDefine.MISSION_TYPE.PLAY_COUNT:
                txtTitle.SetLabel(AppTextData.GetText("Live", 1032));
                txtUserValue.SetLabel(userLive.clearCount.ToString());
                imgTitle.sprite = spTitles[2];
                break;
        }

        dataCount = 0;
        // Reset on each call, so that the counts and rows from an earlier list are not mixed into
        // this one.
        dicMissionDataView = new Dictionary<int, MissionDataView>();

        // 難易度であっているミッション引っ張り出して生成&表示
        for (int i = 0; i < missionList.Count; i++)
        {
            if (missionType == missionList[i].missionType)
            {
                var missionData = missionList[i];
                // The callback may run after this loop ends. missionData is captured separately on
                // each pass, so each callback sees its own mission.
                Load<MissionDataView>("Prefabs/Live/Parts/MissionDataView", tranMissionObjRoot, delegate (MissionDataView insView) {
                    var isCleared = clearedIds.Contains(missionData.missionNo);
                    insView.ViewWillApper();
                    insView.InitMissionView(missionData, mstLive, isCleared);
                    // Adding two missions with the same number would make Add throw.
                    dicMissionDataView.Add(missionData.missionNo, insView);
                },Cache.CACHE_TYPE.PANEL);
                // Counted when the load is requested, not when it finishes, so that Update can
                // tell when every callback has run.
                dataCount++;
            }
        }
    }

    /// <summary>
    /// 達成済みの必達ミッションに判子を押す
    /// </summary>
    /// <param name="data">達成されたミッション情報</param>
    public void PushStamp(MstLiveMissionData data)
    {
        // InitMissionGroupView must run first, since dicMissionDataView starts out null.
        if(dicMissionDataView.ContainsKey(data.missionNo))
        {
            dicMissionDataView[data.missionNo].PlayStumpAnim();
        }
        else if(!reserveStamp.Contains(data.missionNo))
        {
            // The row is not loaded yet, so the number is saved once for Update to play later.
            reserveStamp.Push(data.missionNo);
        }
    }

    /// <summary>
    /// 全ミッションViewの生成後、リザーブされた判子を押す
    /// </summary>
    private void Update()
    {
        // Waits until every requested row has been added before playing reserved stamps.
        if (dicMissionDataView != null && dataCount == dicMissionDataView.Count)
        {
            while (0 < reserveStamp.Count)
            {
                var key = reserveStamp.Pop();
                dicMissionDataView[key].PlayStumpAnim();
            }
        }
    }
}
