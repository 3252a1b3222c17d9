/*
 * Places and animates the small characters that stand on growth boards. InitChara loads one
 * character per board id into insCharaViews and makes it the current one in lastInitedView.
 * MoveChara, Jump and GetMoveState act only on that current character, while the BoardRoll methods
 * reach any cached character by its board id. A separate effect character is loaded under
 * rectSDCharaRoot by InitEffectSDchara and receives the Effect calls, which expect that load to
 * have finished.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 育成パネルのキャラクターを管理するクラス
/// </summary>
public class GrowthBoardCharaManager : ContentsBehaviour
{
    private GrowthBoardDataView boardDataView;

    /// <summary>
    /// Characters already loaded, keyed by board id; InitChara reuses them and clears them all when
    /// the costume changes.
    /// </summary>
    private Dictionary<int, SDCharaView> insCharaViews = new Dictionary<int, SDCharaView>();

    private SDCharaView lastInitedView;

    /// <summary>
    /// -1 means no costume has been loaded yet; InitChara compares this with the new costume id to
    /// decide whether to throw the cache away.
    /// </summary>
    private int lastInitedCostumeId = -1;

    [SerializeField]
    private RectTransform rectSDCharaRoot;

    public SDCharaView effectSDCharaView;

    /// <summary>
    /// Seconds of tween per world unit of distance, so a longer move takes longer.
    /// </summary>
    [SerializeField]
    private float charaMoveSpeed = 0.005f;

    private const float CHARA_SCALE = 0.6f;


    //最後に指定したキャラを初期化する
    public void InitChara(int boardId, int firstPos, GrowthBoardDataView boardView, MstCostumeData costumeData, bool isInitHide)
    {
        if (boardView == null)
        {
            AppDebug.LogError("boardViewがありません", AppDebug.Type.Develop);
            return;
        }
        //生成したボードのプレハブはシーン完全に切り替わるまで消えないので
        //使い回しした時は前に作成したものは消す
        if (null != lastInitedView && lastInitedCostumeId != costumeData.costumeId)
        {
            foreach (SDCharaView view in insCharaViews.Values)
            {
                view.ViewWillDestroy();
            }
            lastInitedView = null;
            insCharaViews.Clear();
        }
        boardDataView = boardView;

        lastInitedCostumeId = costumeData.costumeId;

        //インスタンスを持っていなければロードする
        if (!insCharaViews.ContainsKey(boardId))
        {
            PrefabBehaviour.Load<SDCharaView>(costumeData.sdCharaPrefabPath, boardDataView.panelParent, _view =>
            {
                // 持ってきたキャラデータが null だったら、
                // キーが重複しているぞって怒られるため
                if (_view != null)
                {
                    // Order 0 on the OutingView layer are the on-board drawing settings, and
                    // BoardRollLandingEffect restores exactly these after a high jump.
                    _view.InitSDChara(0,
                        UtilUnitySettingReader.SortingLayersDict[UtilUnitySettingReader.SortingLayers.OutingView], -1, false);
                    if (isInitHide)
                    {
                        _view.DisplayCharactor(false);
                    }

                    _view.TurnRight(true);
                    _view.ViewWillApper();

                    // The character is scaled to CHARA_SCALE and then given a RectTransform, which
                    // must exist before its anchoredPosition places the character on panel
                    // firstPos.
                    _view.cacheTransform.localScale = Vector3.one * CHARA_SCALE;

                    // RectTransformの取得
                    _view.gameObject.AddComponent<RectTransform>();

                    // 座標の変更
                    _view.rectTransform.anchoredPosition = boardDataView.GetPosition(firstPos);

                    _view.SetPetState(Syrobex.MotionSetting.PET_STATE.NORMAL);
                    insCharaViews.Add(boardId, _view);
                    // lastInitedView changes only here inside the load callback, so the new
                    // character becomes current only once its load completes.
                    lastInitedView = _view;
                    IDictionary<int, MstGrowthBoardData> gData = Cache.mst.growthBoard;

                    AppDebug.Log("SDChara.Make:" + _view.rectTransform.anchoredPosition, AppDebug.Type.Develop);
                }
            }, Cache.CACHE_TYPE.PANEL);
        }
        else
        {
            // On a cache hit nothing is loaded: the existing view just becomes current and keeps
            // its old position instead of moving to firstPos.
            lastInitedView = insCharaViews[boardId];
        }
    }


    public void InitEffectSDchara(MstCostumeData costumeData)
    {
        if (costumeData == null)
        {
            return;
        }
        if (null != effectSDCharaView)
        {
            // The previous effect character is destroyed first so that only one exists, and the
            // field stays null until the new load calls back.
            effectSDCharaView.ViewWillDestroy();
            effectSDCharaView = null;
        }

        PrefabBehaviour.Load<SDCharaView>(costumeData.sdCharaPrefabPath, rectSDCharaRoot, view =>
        {
            if (view != null)
            {
                effectSDCharaView = view;
                // Uses the UI sorting layer at order 10, the same settings BoardRollHighJumpEffect
                // applies, and starts hidden.
                effectSDCharaView.InitSDChara(10, UtilUnitySettingReader.SortingLayersDict[UtilUnitySettingReader.SortingLayers.UI], -1, true);
                effectSDCharaView.DisplayCharactor(false);
                effectSDCharaView.ViewWillApper();
            }

        }, Cache.CACHE_TYPE.PANEL);
    }


    /// <summary>
    /// 指定座標にキャラクターを移動させる
    /// </summary>
    public void MoveChara(MstGrowthBoardPanelData movePanel, System.Action moveEnd = null)
    {
        if (null == lastInitedView)
        {
            return;
        }

        // Sets the target anchoredPosition only to read its world position, then puts the
        // character back, so the tween can run between two world points.
        Vector3 beforePos = lastInitedView.transform.position;
        lastInitedView.rectTransform.anchoredPosition = boardDataView.GetPosition(movePanel.positionIndex);
        Vector3 afterPos = lastInitedView.transform.position;
        lastInitedView.transform.position = beforePos;

        float distance = Vector3.Distance(beforePos, afterPos);
        if (distance > 0)
        {
            // Duration is charaMoveSpeed times the world distance: with the default 0.005 and a
            // distance of 200, the move lasts 1 second.
            TweenPosition tp = TweenPosition.Begin(lastInitedView.gameObject, charaMoveSpeed * distance, afterPos, true);
            // The tween calls MoveEndChara by name on this GameObject when it ends, so renaming
            // that method stops the walk from ever ending.
            tp.callWhenFinished = "MoveEndChara";
            tp.eventReceiver = gameObject;
            tp.animationCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            lastInitedView.SetWalking(true);
            lastInitedView.useAutoTurnMovement = true;
        }
        else
        {//動いていない場合はMOVE終了に
            MoveEndChara();
        }
    }

    /// <summary>
    /// キャラクターの移動を終了する
    /// </summary>
    void MoveEndChara()
    {
        // Clears the walking state set in MoveChara; GetMoveState reads useAutoTurnMovement
        // turning false as the move having stopped.
        lastInitedView.SetWalking(false);
        lastInitedView.useAutoTurnMovement = false;
    }

    /// <summary>
    /// 最後にInitしたキャラをジャンプさせる
    /// </summary>
    public void Jump(bool flg)
    {
        if (null == lastInitedView) return;
        lastInitedView.SetJump(flg);
    }

    public bool GetMoveState()
    {
        if (null == lastInitedView) return false;
        // True from the start of a tween until MoveEndChara runs, so callers can poll this to wait
        // for a move to finish.
        return lastInitedView.useAutoTurnMovement;
    }


    // 任意のボードのキャラクターに演出を加える。
    public void BoardRollHighJumpEffect(int boardId, bool isjump)
    {
        if (insCharaViews.ContainsKey(boardId))
        {
            SDCharaView tmpChara = insCharaViews[boardId];
            // Lifts the character to the UI layer at order 10 for the jump; BoardRollLandingEffect
            // returns it to order 0 on OutingView.
            tmpChara.DrawSetting(10, UtilUnitySettingReader.SortingLayersDict[UtilUnitySettingReader.SortingLayers.UI], -1, true);
            tmpChara.SetHighJump();
        }
    }


    // 任意のボードのキャラクターに演出を加える。
    public void BoardRollLandingEffect(int boardId)
    {
        if (insCharaViews.ContainsKey(boardId))
        {
            SDCharaView tmpChara = insCharaViews[boardId];
            tmpChara.DrawSetting(0, UtilUnitySettingReader.SortingLayersDict[UtilUnitySettingReader.SortingLayers.OutingView], -1, false);
            tmpChara.SetLanding();
        }
    }

    /// <summary>
    /// 指定したボードのキャラを非アクティブにする
    /// </summary>
    public void BoardCharaNotActive(int boardId)
    {
        if (insCharaViews.ContainsKey(boardId))
        {
            SDCharaView tmpChara = insCharaViews[boardId];
            tmpChara.SetBoardNotActive();
        }
    }

    public void EffectHighJump()
    {
        // Like the other Effect methods, this expects InitEffectSDchara's load to have set
        // effectSDCharaView already.
        effectSDCharaView.SetHighJump();
    }

    public void EffectLanding()
    {
        effectSDCharaView.SetLanding();
    }


    public void EffectClapCard()
    {
        effectSDCharaView.SetEffectClapCard();
    }

    public void EffectIntoCard()
    {
        effectSDCharaView.SetEffectIntoCard();
    }

    public void EffectExitCard()
    {
        effectSDCharaView.SetEffectExitCard();
    }

    public void EffectRightTurn()
    {
        effectSDCharaView.TurnRight(true);
    }

    public void EffectLeftTurn()
    {
        effectSDCharaView.TurnLeft(true);
    }
}
