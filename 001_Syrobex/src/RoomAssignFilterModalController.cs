/*
 * Lets the user choose one team or random assignment and reports the choice as a team id, where 0
 * means random. setData stores the callbacks and loads one logo button for each master work entry
 * with an id below 100. OnTeamViewPushed and OnRandomButton keep active only the button whose id
 * matches the selection. OnDecideButton and OnCancelButton run their callbacks before the base
 * handling.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 各部屋割り当てONOFF切替モーダル
/// </summary>

public class RoomAssignFilterModalController : ModalController
{

    [SerializeField]
    [DisplayName("ボタンroot")]
    private Transform teamBtnRoot;

    [SerializeField]
    [DisplayName("ランダムボタン")]
    private ButtonComponent randomButton;

    Action<int> decideAction;
    Action cancelAction;

    int selectedTeamId = 0;

    List<WorkLogoView>viewList = new List<WorkLogoView>();
    protected override void Awake()
    {
        this.randomButton.SetBtnInit(this.OnRandomButton);
        base.Awake();
    }

    public void setData(Action<int>callback,Action cancelCallback=null)
    {
        // 渡す
        decideAction = callback;
        cancelAction = cancelCallback;

        //全員押せる状態=選択無
        selectedTeamId = 0;

        List<MstMainStoryWorkData> teams = UtilSystem.CastCollectionToList<MstMainStoryWorkData>(Cache.mst.MainStoryWorkData.Values);
        viewList.Clear();
        foreach (var workdata in teams)
        {
            if (workdata.id < 100)
            {
                PrefabBehaviour.Load<WorkLogoView>("Prefabs/Common/Parts/TeamLogoButton", this.teamBtnRoot, (_view) =>
                {
                    this.viewList.Add(_view);
                    _view.InitWorkLogo(workdata, OnTeamViewPushed);
                    // Uses selectedTeamId at the moment the load finishes, so a button that loads
                    // after a team was picked still shows the current choice.
                    _view.SetButtonActive(_view.workData.id == selectedTeamId);
                    _view.ViewWillApper();
                });
            }
        }
    }
    /// <summary>
    /// チーム選択のイベント
    /// </summary>
    void OnTeamViewPushed(MstMainStoryWorkData WorkData,WorkLogoView logoView)
    {
        // Example: pushing team 3 leaves only the button with id 3 active and turns the random
        // button state off.
        selectedTeamId = WorkData.id;


        foreach(var view in viewList)
        {
            view.SetButtonActive(view.workData.id == selectedTeamId);
        }

        randomButton.State = false;
    }

    /// <summary>
    /// ランダム割り当てボタンのハンドリング
    /// </summary>
    void OnRandomButton()
    {
        // Random resets the id to 0, the same state setData starts with.
        selectedTeamId = 0;
        randomButton.State = true;

        foreach (var view in viewList)
        {
            view.SetButtonActive(view.workData.id == selectedTeamId);
        }


    }


    public override void OnDecideButton()
    {
        AppDebug.Log("OnDecideButton: " + selectedTeamId, "Develop");
        // コールバック呼ぶ
        if (decideAction != null)
        {
            decideAction(this.selectedTeamId);

        }
        base.OnDecideButton();
    }

    public override void OnCancelButton()
    {
        // コールバック呼ぶ
        if (cancelAction != null)
        {
            cancelAction();
        }
        base.OnCancelButton();
    }
}
