/*
 * Fills one release dialog for a single panel, a batch of panels or a whole board. Each SetData
 * overload gathers the item costs and a diamond count, then SetRelease lists each cost as its name
 * followed by held/needed. The decide button is shown only when release is allowed and every item
 * is held in full. The diamond button is shown when release is allowed and the count is positive.
 * Either button hides the modal and then calls the release callback, with false for items or true
 * for diamonds.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 成長ボードの解放確認モーダル（パネル一枚、まとめて解放するパネル、ボード）.
/// 解放に要る成長アイテムと所持数を並べ、解放できるときだけ決定ボタン（アイテムで解放）と、ダイヤの数があればダイヤで解放するボタンを出す.
/// 解放できないときは閉じるだけ.
/// </summary>
public class GrowthBoardReleaseModalController : ModalController
{
	[SerializeField, DisplayName("ダイヤで解放ボタン")]
	private ButtonComponent stoneButton = null;

	[SerializeField, DisplayName("必要アイテム")]
	private Text txtCost = null;

	[SerializeField, DisplayName("パネル効果")]
	private GrowthBoardPanelRewardDataView panelView = null;

	/// <summary>
	/// パネル一枚. 効果があればその効果（前 -> 後、解放済みなら得たもの）を出し、解放できる（CAN_RELEASE）なら releaseAction(パネル, ダイヤで解放するか) で解放する.
	/// </summary>
	public void SetData(MstGrowthBoardPanelData panel, GrowthBoardDataManager dataMgr, DEFINE_GROWTH_BOARD.PANEL_STATUS status, Action<MstGrowthBoardPanelData, bool> releaseAction = null)
	{
		title = panel.title;
		// A released panel shows only its description; other panels add the unmet condition text
		// on a new line.
		message = (DEFINE_GROWTH_BOARD.PANEL_STATUS.RELEASED == status) ? panel.description : panel.description + "\n" + dataMgr.GetNeedConditionText(panel);
		bool canRelease = DEFINE_GROWTH_BOARD.PANEL_STATUS.CAN_RELEASE == status && null != releaseAction;
		// Wraps releaseAction so that SetRelease needs only the items-or-diamonds flag.
		SetRelease(canRelease, GetCosts(new List<MstGrowthBoardPanelData> { panel }), panel.vmNum, isStone => releaseAction(panel, isStone));
		panelView.SafeActive(null != panel.mainEffect);
		if (null != panel.mainEffect)
		{
			panelView.InitGrowthBoardModalPanel(panel, status);
		}
	}

	/// <summary>
	/// まとめて解放するパネル. decideAction(ダイヤで解放するか) で解放する.
	/// </summary>
	public void SetData(List<MstGrowthBoardPanelData> panels, GrowthBoardDataManager dataMgr, Action<bool> decideAction)
	{
		var titles = new StringBuilder();
		int vmNum = 0;
		foreach (var panel in panels)
		{
			titles.AppendLine(panel.title);
			vmNum += panel.vmNum;
		}
		// One title per line; TrimEnd drops the last line break.
		message = titles.ToString().TrimEnd();
		SetRelease(0 < panels.Count && null != decideAction, GetCosts(panels), vmNum, decideAction);
	}

	/// <summary>
	/// ボード. 解放できるなら releaseAction(カードID, 使うアイテムID) で解放する（needNum 個使う）.
	/// </summary>
	public void SetData(MstGrowthBoardData board, DEFINE_GROWTH_BOARD.PANEL_STATUS status, Action<int, int> releaseAction, int itemId, int needNum)
	{
		var costs = new Dictionary<int, int> { { itemId, needNum } };
		bool canRelease = DEFINE_GROWTH_BOARD.PANEL_STATUS.CAN_RELEASE == status && null != releaseAction;
		// A vmNum of 0 means no diamond button; the flag is ignored and the item ID is passed
		// back.
		SetRelease(canRelease, costs, 0, _ => releaseAction(board.cardId, itemId));
	}

	public void SetDecideButtonName(string name)
	{
		if (null != decideButton)
		{
			decideButton.SetLabel(name);
		}
	}

	/// <summary>
	/// 必要アイテムを並べ、解放できるときは決定（アイテム）と、vmNum があればダイヤのボタンを出す. アイテムが足りなければ決定は出さない.
	/// </summary>
	private void SetRelease(bool canRelease, Dictionary<int, int> costs, int vmNum, Action<bool> release)
	{
		var text = new StringBuilder();
		bool isEnough = true;
		foreach (var cost in costs)
		{
			var item = Cache.mst.GetGrowthItemData(cost.Key);
			var userItem = Cache.user.GetGrowthItem(cost.Key);
			// A missing user item counts as 0 held.
			int have = (null != userItem) ? userItem.itemCount : 0;
			isEnough &= have >= cost.Value;
			// Need 3 and hold 2: the line shows name 2/3 and isEnough turns false, which hides
			// decide but not the diamond button.
			text.AppendLine(string.Format("{0} {1}/{2}", (null != item) ? item.itemName : cost.Key.ToString(), have, cost.Value));
		}
		txtCost.SetLabel(text.ToString().TrimEnd());
		decideButton.SafeActive(canRelease && isEnough);
		if (canRelease && isEnough)
		{
			decideButton.SetBtnInit(() => HideModal(() => release(false)));
		}
		stoneButton.SafeActive(canRelease && 0 < vmNum);
		if (canRelease && 0 < vmNum && null != stoneButton)
		{
			stoneButton.SetBtnInit(() => HideModal(() => release(true)));
		}
	}

	/// <summary>
	/// パネルのコストグループの成長アイテムごとの必要数の合計.
	/// </summary>
	private static Dictionary<int, int> GetCosts(List<MstGrowthBoardPanelData> panels)
	{
		var costs = new Dictionary<int, int>();
		foreach (var panel in panels)
		{
			foreach (var cost in panel.costList)
			{
				foreach (var item in Cache.mst.GetGrowthBoardReleaseCost(cost.costGroupId))
				{
					int num;
					// TryGetValue leaves num at 0 for a new item, so two panels that each need 2
					// of item 7 sum to 4.
					costs.TryGetValue(item.itemId, out num);
					costs[item.itemId] = num + item.itemNum;
				}
			}
		}
		return costs;
	}
}
