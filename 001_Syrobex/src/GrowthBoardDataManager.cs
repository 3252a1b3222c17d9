/*
 * Holds the growth-board master data for one card together with the player's cleared panels, and
 * answers questions about them. UpdateDataManager, which the constructor also runs, builds the
 * board table, picks a default board and stores the cleared-panel lists, and the other methods
 * read those fields. A panel counts as released once its index is in its board's cleared list.
 * Otherwise it can be released only when its prerequisite panel is cleared. AddClearPanel appends
 * to those same lists, so later status, count and completion queries see the change at once.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 育成パネルのデータ管理クラス
/// </summary>
public class GrowthBoardDataManager
{
    public UserCardData userCard { get; private set; }                                      // ユーザー保持カード
    public Dictionary<int, MstGrowthBoardData> mstBoardData { get; private set; }           // マスターデータのボード情報
    public IDictionary<int, IDictionary<int, MstGrowthBoardPanelData>> mstPanelData { get; private set; } // マスターデータのパネル情報
    /// <summary>
    /// Ordered board list from the master cache, reloaded on every UpdateDataManager call.
    /// </summary>
    public List<MstGrowthBoardData> growthBoardDataList = new List<MstGrowthBoardData>();
    /// <summary>
    /// Maps a board id to its cleared panel indexes in the order they were added;
    /// GetLastReleasedPositionId relies on that order.
    /// </summary>
    private Dictionary<int, List<int>> clearedPanelIdList;                                  // 解除済みパネルID一覧
    public int defaultBoardId;                                                              // デフォルトで表示するボード

    public GrowthBoardDataManager(UserCardData cardData, Dictionary<int, List<int>> clearedPanelIds)
    {
        UpdateDataManager(cardData, clearedPanelIds);
    }

    public void UpdateDataManager(UserCardData cardData, Dictionary<int, List<int>> clearedPanelIds)
    {
        //maasterData取得
        mstBoardData = new Dictionary<int, MstGrowthBoardData>();
        mstPanelData = Cache.mst.GetGrowthBoardPanel(cardData.cardId);
        growthBoardDataList = Cache.mst.GetGrowthBoardList(cardData.cardId);

        // Only boards that have panels for this card are considered, and boards with
        // releaseOrderNum 0 are left out, so GetBoardData and IsOpenBoard treat them as missing.
        foreach (int boardId in mstPanelData.Keys)
        {
            int boardIdKey = Cache.mst.growthBoard[boardId].boardId;
            if (!mstBoardData.ContainsKey(boardIdKey))
            {
                MstGrowthBoardData board = Cache.mst.growthBoard[boardId];
                if (board.releaseOrderNum != 0)
                {
                    mstBoardData.Add(boardIdKey, board);
                }
            }
        }

        // ViewState受け渡し用の指定が存在にしない場合は取得順で取得する。
        // boardIdが存在するかは呼び出し時に判定する。
        defaultBoardId = int.MinValue;
        // Takes the first key the dictionary enumerates and stops; int.MinValue remains when no
        // board qualified.
        foreach (int boardId in mstBoardData.Keys)
        {
            defaultBoardId = boardId;
            break;
        }

        if (defaultBoardId == int.MinValue)
        {
            AppDebug.LogError("defaultBoardIdが設定されませんでした。", AppDebug.Type.Develop);
        }

        userCard = cardData;
        // Keeps the caller's dictionary itself rather than a copy, so AddClearPanel also changes
        // the caller's data; a null argument becomes an empty dictionary below.
        clearedPanelIdList = clearedPanelIds;

        if (clearedPanelIdList == null)
        {
            clearedPanelIdList = new Dictionary<int, List<int>>();
        }
    }


    /// <summary>
    /// デフォルトの育成ボード情報取得
    /// </summary>
    /// <returns></returns>
    public MstGrowthBoardData GetDefaultBoard()
    {
        // Linear scan that logs and returns null when defaultBoardId is still int.MinValue or was
        // set to an id that is not in mstBoardData.
        foreach (KeyValuePair<int, MstGrowthBoardData> pair in mstBoardData)
        {
            if (pair.Value.boardId == defaultBoardId)
            {
                return pair.Value;
            }
        }
        AppDebug.LogError("デフォルトに設定しているボードがありません", AppDebug.Type.Develop);

        return null;
    }


    public MstGrowthBoardData GetOrderGrowthBoard(int orderNo)
    {
        AppDebug.Log("mstBoardData" + mstBoardData.Count, AppDebug.Type.Develop);
        // Returns the first board whose releaseOrderNum matches, or null; order 0 never matches,
        // because those boards were excluded.
        foreach (KeyValuePair<int, MstGrowthBoardData> pair in mstBoardData)
        {
            if (pair.Value.releaseOrderNum == orderNo)
            {
                return pair.Value;
            }
        }
        AppDebug.LogError("指定したオーダー番号のボードが存在しませんでした。", AppDebug.Type.Develop);
        return null;
    }

    /// <summary>
    /// ビューステートのデフォルトボードIdを設定する。
    /// </summary>
    public void SetDefaultBoardId(int defaultboardId)
    {
        defaultBoardId = defaultboardId;

    }

    /// <summary>
    /// 指定の育成ボード情報取得
    /// </summary>
    /// <param name="boardId"></param>
    /// <returns></returns>
    public MstGrowthBoardData GetBoardData(int boardId)
    {
        return mstBoardData.ContainsKey(boardId) ? mstBoardData[boardId] : null;
    }

    /// <summary>
    /// デフォルトの育成パネル情報群取得
    /// </summary>
    /// <returns></returns>
    public IDictionary<int, MstGrowthBoardPanelData> GetDefaultBoardPanelData()
    {
        return GetBoardPanelData(defaultBoardId);
    }

    /// <summary>
    /// 指定の育成パネル情報群取得
    /// </summary>
    /// <param name="boardId"></param>
    /// <returns></returns>
    public IDictionary<int, MstGrowthBoardPanelData> GetBoardPanelData(int boardId)
    {
        // A missing board gives a new empty dictionary instead of null, so callers can iterate the
        // result directly.
        return mstPanelData.ContainsKey(boardId) ? mstPanelData[boardId] : new Dictionary<int, MstGrowthBoardPanelData>();
    }

    /// <summary>
    /// リストの最後のposition_indexを取得する。
    /// </summary>
    /// <param name="boardId"></param>
    /// <returns></returns>
    public int GetLastReleasedPositionId(int boardId)
    {
        // Uses the last entry appended, which is the most recent clear: with cleared [3, 7] it
        // returns panel 7's positionIndex, and that id must exist in mstPanelData for this board
        // because the indexer is used.
        if (clearedPanelIdList.ContainsKey(boardId))
        {
            int lastPanelIndex = clearedPanelIdList[boardId].Count;
            if (lastPanelIndex != 0)//もしかしたらからの可能性もあるので。
            {
                int lastPanelId = clearedPanelIdList[boardId][lastPanelIndex - 1];
                MstGrowthBoardPanelData mstPanelData = this.mstPanelData[boardId][lastPanelId];
                return mstPanelData.positionIndex;
            }
        }

        return 0;//リストがない or 空なので動かさないことを指示する。



    }

    /// <summary>
    /// 現状の対象パネルの状態を取得する
    /// </summary>
    /// <param name="panelData"></param>
    /// <returns></returns>
    public DEFINE_GROWTH_BOARD.PANEL_STATUS GetPanelStatus(MstGrowthBoardPanelData panelData)
    {
        // The checks run in this order: missing panel, already cleared, prerequisite not cleared,
        // and otherwise releasable.
        if (null == panelData)
        {
            return DEFINE_GROWTH_BOARD.PANEL_STATUS.CANNOT_RELEASE;
        }
        if (clearedPanelIdList.ContainsKey(panelData.boardId))
        {
            if (clearedPanelIdList[panelData.boardId].Contains(panelData.panelIndex))
            {
                return DEFINE_GROWTH_BOARD.PANEL_STATUS.RELEASED;
            }
            else
            {
                // A lastPanelIndex of 0 or less means there is no prerequisite. Example: panel 5
                // with lastPanelIndex 4 and cleared [1, 2, 3] is NOT_RELEASE_PRE_PANEL, and after
                // AddClearPanel adds 4 it becomes CAN_RELEASE.
                if (panelData.lastPanelIndex > 0 && !clearedPanelIdList[panelData.boardId].Contains(panelData.lastPanelIndex))
                {
                    return DEFINE_GROWTH_BOARD.PANEL_STATUS.NOT_RELEASE_PRE_PANEL;
                }
            }
        }
        else
        {
            // With nothing cleared on this board, any panel that has a prerequisite is blocked.
            if (panelData.lastPanelIndex > 0)
            {
                return DEFINE_GROWTH_BOARD.PANEL_STATUS.NOT_RELEASE_PRE_PANEL;
            }
        }
        return DEFINE_GROWTH_BOARD.PANEL_STATUS.CAN_RELEASE;
    }

    /// <summary>
    /// 解除出来ない条件を説明するテキストを返す
    /// </summary>
    /// <param name="panelData"></param>
    /// <returns></returns>
    public string GetNeedConditionText(MstGrowthBoardPanelData panelData)
    {
        // Follows the same checks as GetPanelStatus, so the two must change together; a releasable
        // panel gets the empty message.
        string message = string.Empty;

        if (clearedPanelIdList.ContainsKey(panelData.boardId))
        {
            if (clearedPanelIdList[panelData.boardId].Contains(panelData.panelIndex))
            {
                return "解放済みです";
            }
            else
            {
                if (panelData.lastPanelIndex > 0 && !clearedPanelIdList[panelData.boardId].Contains(panelData.lastPanelIndex))
                {
                    return "手前のパネルを解放してください";
                }
            }
        }
        else
        {
            if (panelData.lastPanelIndex > 0)
            {
                return "手前のパネルを解放してください";
            }
        }

        return message;
    }

    /// <summary>
    /// パネル解放リストにパネル解放情報を追加する
    /// </summary>
    /// <param name="boardId"></param>
    /// <param name="panelId"></param>
    public void AddClearPanel(int boardId, int panelId)
    {
        // There is no duplicate check: adding an id twice stores it twice and raises
        // GetClearPanelCount, which IsAllCompleteBoard compares against panel totals.
        if (clearedPanelIdList.ContainsKey(boardId))
        {
            clearedPanelIdList[boardId].Add(panelId);
        }
        else
        {
            clearedPanelIdList.Add(boardId, new List<int>());
            clearedPanelIdList[boardId].Add(panelId);
        }
    }

    /// <summary>
    /// 指定したボードに解放済みのパネル数を取得する
    /// </summary>
    /// <param name="boardId"></param>
    /// <returns></returns>
    public int GetClearPanelCount(int boardId)
    {
        if (clearedPanelIdList.ContainsKey(boardId))
        {
            return clearedPanelIdList[boardId].Count;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// 対象のボードが表示出来るかどうか
    /// </summary>
    /// <param name="boardId"></param>
    /// <returns></returns>
    public bool IsOpenBoard(int boardId)
    {
        MstGrowthBoardData mstBoard = GetBoardData(boardId);
        if (mstBoard != null && userCard != null)
        {
            // A board opens once the card's growthBoardReleaseCount reaches the board's order:
            // with a count of 2, orders 1 and 2 are open and order 3 is not.
            return (mstBoard.releaseOrderNum <= userCard.growthBoardReleaseCount) ? true : false;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 全ボードのパネルをコンプリートしたか
    /// </summary>
    /// <returns></returns>
    public bool IsAllCompleteBoard()
    {
        int count = 0;
        foreach (KeyValuePair<int, MstGrowthBoardData> pair in mstBoardData)
        {
            int panelCount = 0;
            // Only the board whose order equals the number of boards is handled specially, and its
            // EXTRA_RARITY panels are not required. Example: with 3 boards, if the order-3 board
            // has 10 panels and 2 of them are EXTRA_RARITY, 8 clears complete it.
            if (pair.Value.releaseOrderNum != mstBoardData.Count)
            {
                // Completion is judged by counts alone, not by which panels are in the list.
                if (mstPanelData[pair.Key].Count == GetClearPanelCount(pair.Key)) count++;
            }
            else
            {//レリックガシャバグ対応
                foreach (KeyValuePair<int, MstGrowthBoardPanelData> panel in mstPanelData[pair.Key])
                {
                    if (panel.Value.mainEffect.rewardType != AppDefine.REWARD_TYPE.EXTRA_RARITY)
                    {
                        panelCount++;
                    }
                }

                if (panelCount == GetClearPanelCount(pair.Key)) count++;
            }


        }
        return (mstBoardData.Count == count) ? true : false;
    }
}
