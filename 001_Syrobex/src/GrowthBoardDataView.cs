/*
 * Lays out a growth board's panels on a scrollable canvas and draws a connecting line to each
 * panel from the one before it. InitGrowthBoard picks the background set from the board's release
 * order, then calls CreatePanel. CreatePanel sizes the content from the widest row, places the
 * first panel, and creates or reuses one panel view per panel index. On its first call only, it
 * also creates a line from each panel to its previous panel. GetPosition turns a position index
 * into a staggered grid coordinate centred by boardSizeW, so it depends on CreatePanel having set
 * that width first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GrowthBoardDataView : PrefabBehaviour
{
    /// <summary>
    /// Position indices are split by this value: index % 10 is the horizontal slot (row) and index
    /// / 10 picks the vertical band (col) in GetPosition.
    /// </summary>
    const int MAX_ROW_COUNT = 10;

    // パネル配置の間隔
    [SerializeField]
    [DisplayName("パネル配置の間隔")]
    Vector2 gridSize = new Vector2(180.0f, 90.0f);

    // pos0の位置
    [SerializeField]
    [DisplayName("pos0の位置")]
    Vector2 firstPos = new Vector2(150.0f, 11.0f);

    /// <summary>
    /// Distance cut from both ends of every connecting line, so lines stop short of the panel
    /// centres; GetLineAddPosition reads this field.
    /// </summary>
    [SerializeField]
    [DisplayName("ラインを引くときのパネルサイズ")]
    float panelAddSize = 40.0f;

    [SerializeField]
    public Animator animator;

    [SerializeField]
    public Transform panelParent;

    [SerializeField]
    RectTransform displayContent = null;

    [SerializeField]
    UniScrollRect scrollRect;

    /// <summary>
    /// Panel views keyed by panelIndex; created on the first CreatePanel call and reused
    /// afterwards, so GetPanelData returns null until then.
    /// </summary>
    Dictionary<int, GrowthBoardPanelDataView> instancePanelDict = null;

    [SerializeField]
    [DisplayName("未解放パネルへのラインPrefab")]
    LineRenderer linePrefabNormal;

    [SerializeField]
    [DisplayName("解放済パネルへのラインPrefab")]
    LineRenderer linePrefabReleased;

    /// <summary>
    /// Width of the widest row, set by CreatePanel; GetPosition subtracts half of it to centre the
    /// board horizontally.
    /// </summary>
    float boardSizeW = 0;

    [SerializeField]
    [DisplayName("初期パネル")]
    GrowthBoardPanelDataView firstPanel;

    [SerializeField]
    [DisplayName("カラフル星背景")]
    GameObject gmoColorfulStarBg;

    [SerializeField]
    [DisplayName("白星背景")]
    GameObject gmoWhiteStarBg;

    [SerializeField]
    [DisplayName("暗幕")]
    GameObject gmoBlackCurtain;

    /// <summary>
    /// Set after the first line pass, so later CreatePanel calls keep the existing lines and their
    /// prefab colours even when a panel's status changes.
    /// </summary>
    bool isLineCreate = false;

    public GrowthBoardPanelDataView GetPanelData(int panelIndex)
    {
        if (instancePanelDict != null && instancePanelDict.ContainsKey(panelIndex))
        {
            return instancePanelDict[panelIndex];
        }
        return null;
    }

    public Dictionary<int, GrowthBoardPanelDataView> GetPanelData()
    {
        return instancePanelDict;
    }

    public LineRenderer GetReleaseLineData()
    {
        return linePrefabReleased;
    }

    public float GetLineSize()
    {
        return panelAddSize;
    }

    public GrowthBoardPanelDataView GetFirstpanel()
    {
        return firstPanel;
    }

    public void InitGrowthBoard(GrowthBoardDataManager dataMgr, int targetBoardId, Action<MstGrowthBoardPanelData> tapAction, Action<MstGrowthBoardPanelData> longHoldAction)
    {
		var board = dataMgr.GetBoardData(targetBoardId);
		// A release order of 1 shows the white star background without the curtain; every other
		// value shows the colourful stars with the curtain on.
		if(board.releaseOrderNum == 1)
		{
			gmoColorfulStarBg.gameObject.SetActive(false);
			gmoWhiteStarBg.gameObject.SetActive(true);
			gmoBlackCurtain.gameObject.SetActive(false);
		}
		else
		{
			gmoColorfulStarBg.gameObject.SetActive(true);
			gmoWhiteStarBg.gameObject.SetActive(false);
			gmoBlackCurtain.gameObject.SetActive(true);
        }
		CreatePanel(dataMgr, targetBoardId, tapAction, longHoldAction);
    }

    private void CreatePanel(GrowthBoardDataManager dataMgr, int targetBoardId, Action<MstGrowthBoardPanelData> tapAction, Action<MstGrowthBoardPanelData> longHoldAction)
    {
        var boardPanels = dataMgr.GetBoardPanelData(targetBoardId);

        // 解放条件が満たされてない場合、longHoldAction（詳細ポップアップ）　を表示させない
        if (!dataMgr.IsOpenBoard(targetBoardId))
        {
            // With a null action, InitGrowthBoardPanel registers no long-hold handler and clears
            // any action it stored before.
            longHoldAction = null;
        }

        // 板の周囲を決定する
        var maxRow = 0;
        foreach (var panelData in boardPanels)
        {
            var row = panelData.Value.positionIndex % MAX_ROW_COUNT;

            if (maxRow < row)
            {
                maxRow = row;
            }
        }
        // Example: position indices 3, 17 and 25 give rows 3, 7 and 5, so maxRow is 7 and
        // boardSizeW is 7 * 180 = 1260 with the default grid.
        boardSizeW = maxRow * gridSize.x;

        if (displayContent != null)
        {
            var sizeDelta = displayContent.sizeDelta;
            // Content width is the board width plus a fixed margin; with the example above it
            // becomes 1880.
            sizeDelta.x = boardSizeW + 620.0f;
            displayContent.sizeDelta = sizeDelta;
        }

        {
            // This local int shadows the Vector2 field firstPos inside this block, so the first
            // panel goes to GetPosition(0), the same point a negative index gives.
            var firstPos = 0;

            // 初期パネルを配置 
            if (firstPanel == null)
            {
                Load<GrowthBoardPanelDataView>("Prefabs/Talent/Parts/GrowthBoard/GrowthBoardPanel", panelParent, (data) =>
                {
                    firstPanel = data;
                    data.Show();
                    data.rectTransform.anchoredPosition =
                        GetPosition(firstPos);
                }, Cache.CACHE_TYPE.PANEL, null);
            }
            else
            {
                firstPanel.rectTransform.anchoredPosition = GetPosition(firstPos);
            }
        }

        if (instancePanelDict == null)
        {
            instancePanelDict = new Dictionary<int, GrowthBoardPanelDataView>();
        }

        foreach (var panel in boardPanels.Values)
        {
            GrowthBoardPanelDataView dataView = null;

            // New panel indices load a prefab view and register it, while known ones reuse the
            // stored view, so repeated calls do not duplicate panels.
            if (!instancePanelDict.ContainsKey(panel.panelIndex))
            {
                // パネルを作成
                Load<GrowthBoardPanelDataView>("Prefabs/Talent/Parts/GrowthBoard/GrowthBoardPanel", panelParent, (_view) =>
                {
                    dataView = _view;
                    instancePanelDict.Add(panel.panelIndex, dataView);
                }, Cache.CACHE_TYPE.PANEL, null);
            }
            else
            {
                dataView = instancePanelDict[panel.panelIndex];
            }

            // パネルデータを生成　データ表示更新　位置決め　データ更新
            dataView.InitGrowthBoardPanel(panel,
                dataMgr.GetPanelStatus(panel),
                tapAction, longHoldAction);

            dataView.ViewWillApper();
            if (boardPanels.Count > 0)
            {
                dataView.rectTransform.anchoredPosition = GetPosition(panel.positionIndex);
            }
        }

        if (!isLineCreate)
        {
            // Each stored view needs a matching entry in boardPanels, because the dictionary
            // indexer throws KeyNotFoundException for a missing key.
            foreach (var iPanelDic in instancePanelDict)
            {
                var panelData = boardPanels[iPanelDic.Key];
                var panelDataView = iPanelDic.Value;

                // Released panels get the released line prefab; any other status gets the normal
                // one.
                var lineObj = UnityEngine.Object.Instantiate((panelDataView.panelStatus == DEFINE_GROWTH_BOARD.PANEL_STATUS.RELEASED ? linePrefabReleased : linePrefabNormal));

                if (lineObj == null)
                {
                    continue;
                }

                lineObj.transform.SetParent(panelParent, false);
                // Lines share panelParent with the panels and sit at its local origin, and the
                // panels' localPositions below become their end points.
                lineObj.transform.localPosition = Vector2.zero;
                lineObj.gameObject.SetActive(true);

                Transform lastTransform;
                // A lastPanelIndex that has no stored view links the line back to firstPanel.
                if (instancePanelDict.ContainsKey(panelData.lastPanelIndex))
                {
                    lastTransform = instancePanelDict[panelData.lastPanelIndex].transform;
                }
                else
                {
                    lastTransform = firstPanel.transform;
                }

                lineObj.SetPositions(GetLineAddPosition(
                    lastTransform.transform.localPosition,
                    panelDataView.transform.localPosition, panelAddSize));
            }

            isLineCreate = true;
        }
    }

    /// <summary>
    /// BoardのViewから、positionInboardを参照して、
    /// rectTransform.Positionで位置設定できる値を返す
    /// </summary>
    /// <param name="positionIdx"></param>
    /// <returns></returns>
    public Vector2 GetPosition(int positionIdx)
    {
        // Negative indices give the same point as index 0: half the board width to the left of
        // firstPos.
        if (positionIdx < 0)
        {
            return firstPos - new Vector2(boardSizeW / 2.0f, 0);
        }

        float row = (positionIdx % MAX_ROW_COUNT);
        var col = (positionIdx / MAX_ROW_COUNT);

        float y = 0;
        // Odd bands go up and even bands go down, alternating around band 0 with integer division:
        // col 0, 1, 2, 3, 4 gives y 0, 1, -1, 2, -2.
        if ((col & 0x01) == 0x01)
        {
            y = (col / 2) + 1;
        }
        else
        {
            y = -(col / 2);
        }

        // Each band away from the centre shifts half a grid step to the right, which staggers the
        // rows. Example: index 23 has row 3 and col 2, so y is -1 and row becomes 3.5. With the
        // default grid the result is (630 - boardSizeW / 2, -90) + firstPos.
        row += Mathf.Abs(y) * 0.5f;

        return new Vector2(row * gridSize.x - boardSizeW / 2.0f, y * gridSize.y) + firstPos;
    }

    /// <summary>
    /// ラインを引くときに、元のサイズから＋する分の値を返す
    /// </summary>
    /// <param name="pos1"></param>
    /// <param name="pos2"></param>
    /// <param name="circelSize"></param>
    /// <returns></returns>
    public Vector3[] GetLineAddPosition(Vector3 pos1, Vector3 pos2, float circelSize)
    {
        var dis = pos2 - pos1;

        float rate = 0.0f;

        // Only x and y count toward the distance; z is ignored.
        var distance = Mathf.Sqrt(dis.x * dis.x + dis.y * dis.y);

        if (distance != 0.0f)
        {
            // rate scales the offset vector to length panelAddSize. Example: pos1 (0,0) and pos2
            // (300,0) give rate 40/300, so the points are (40,0) and (260,0), each with z raised
            // by 1.
            rate = panelAddSize / distance;
        }
        else
        {
            // Coincident points get no offset, which avoids dividing by zero; both points keep
            // their positions with z raised by 1.
            rate = 0.0f;
        }

        var addX = dis.x * rate;
        var addY = dis.y * rate;

        Vector3[] result = { pos1 + new Vector3(addX, addY, 1.0f), pos2 + new Vector3(-addX, -addY, 1.0f) };

        return result;
    }

    public void MoveRockSetting(bool isMove)
    {
        // Turns horizontal dragging of the scroll rect on or off.
        scrollRect.horizontal = isMove;
    }

    public void BoardActivate(bool isActive)
    {
        // Switches state without the effect, whereas BoardRollIn and BoardRollOut set useEffect to
        // true.
        animator.SetBool("isActive",isActive);
        animator.SetBool("useEffect",false);
    }

    Action rollInCallback;
    Action rollOutCallback;

    public void BoardRollIn(Action callback)
    {
        // The callback stays stored after it runs, so each later AnimationRollInFinished call runs
        // it again until BoardRollIn replaces it.
        rollInCallback = callback;

        animator.SetBool("isActive", true);
        animator.SetBool("useEffect", true);
    }

    public void BoardRollOut(Action callback)
    {
        rollOutCallback = callback;

        animator.SetBool("isActive", false);
        animator.SetBool("useEffect", true);
    }

    private void AnimationRollInFinished()
    {
        if (rollInCallback != null)
        {
            rollInCallback();
        }
    }

    private void AnimationRollOutFinished()
    {
        if (rollOutCallback != null)
        {
            rollOutCallback();
        }
    }
}
