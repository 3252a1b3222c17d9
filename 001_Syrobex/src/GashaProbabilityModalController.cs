/*
 * Shows a gasha's rate tables. SetData stores the gasha and must precede appearing. On appear, the
 * code binds the two list buttons, builds the notice text, shows both buttons only when a special
 * rarity table exists, and opens the normal list. CreateList fills per-rarity percentage rows and
 * one loaded entry per card. The virtual methods let subclasses choose other tables or notice
 * text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GashaProbabilityModalController : ModalController
{
    [SerializeField]
    protected ButtonComponent btnNormalList;

    [SerializeField]
    protected ButtonComponent btnSpecialList;

    [SerializeField]
    private Transform trTarentRoot;

    [SerializeField]
    private List<Text> txtProbList;

    [SerializeField]
    private List<GameObject> gmoProbData;

    [SerializeField]
    protected GashaStepProbabilityNoticeText noticeText;

    protected GashaData gashaData;

    public void SetData(GashaData data)
    {
        gashaData = data;
    }

    protected override void ViewActionWillApper()
    {
        if (btnNormalList != null)
        {
            btnNormalList.BtnInit(OnNormalList);
        }

        if (btnSpecialList != null)
        {
            btnSpecialList.BtnInit(OnSpecialList);
        }

        CreateNoticeText();

        // Both buttons depend on the special table, so without one neither button is shown and
        // only the normal list appears.
        btnNormalList.SafeActive(gashaData.GetDrawingInfo().sRarityTable != null);
        btnSpecialList.SafeActive(gashaData.GetDrawingInfo().sRarityTable != null);

        OnNormalList();

        base.ViewActionWillApper();
    }

    protected virtual void CreateNoticeText()
    {
        // Builds the notice with argument 0 and the stored gasha.
        noticeText.SetNoticeText(0, gashaData);
    }

    protected virtual void OnNormalList()
    {
        CreateList(gashaData.GetDrawingInfo().nRarityTable, gashaData.GetDrawingInfo().nCardTable);
    }

    protected virtual void OnSpecialList()
    {
        CreateList(gashaData.GetDrawingInfo().sRarityTable, gashaData.GetDrawingInfo().sCardTable);
    }

    protected void CreateList(Dictionary<int, float> targetRarityTable, List<GashaRarityValueData> targetCardTable)
    {
        // Hides every rarity row first, so only rarities present in the table are shown.
        foreach (GameObject p in gmoProbData)
        {
            p.SafeActive(false);
        }

        foreach (int key in targetRarityTable.Keys)
        {
            // Keys are 1-based rarities: key 1 uses row 0. Every key must fall within both lists.
            int pos = key - 1;
            gmoProbData[pos].SafeActive(true);

            // 確率
            string prostr = targetRarityTable[key].ToString("0.000");
            // Three decimals with a percent sign: 3.5 becomes "3.500%".
            txtProbList[pos].SetLabel(string.Format("{0}%", prostr));
        }

        // Clears earlier card entries so switching lists does not stack them.
        UtilComponent.DestroyChildren(trTarentRoot);

        foreach(var data in targetCardTable)
        {
			// Each card entry loads its own prefab under the root and fills it once loaded.
			PrefabBehaviour.Load<GashaProbabilityTarentDataView>("Prefabs/Modal/Gasha/GashaProbabilityTarentDataView", trTarentRoot, (GashaProbabilityTarentDataView dataView) =>
			{
				dataView.InitView(data);
                dataView.ViewWillApper();

            });
		}
    }
}
