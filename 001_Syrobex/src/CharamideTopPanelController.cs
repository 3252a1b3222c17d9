/*
 * Fetches the player's charamide serial codes from the server. It lists them in a scroll view
 * sorted by creation time and shows an empty-state object when there are none. It also fills the
 * print-term label from the first master charamide entry flagged for display. ViewActionPrep wires
 * the help button and sends the list request. Only the success callback calls base.ViewActionPrep,
 * so the panel's lifecycle moves on only after the response, and ViewActionInstantiate then reads
 * the serialCodeList that the callback filled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ゲーム連動キャラマイド画面　トップパネル.
/// </summary>
public class CharamideTopPanelController : PanelController
{
    /// <summary>
    /// 一覧ビュー.
    /// </summary>
    [SerializeField, DisplayName("スクロール")]
    private DataViewListScrollComponent dataViewScrollComp = null;

    /// <summary>
    /// データ無し時の表示オブジェクト.
    /// </summary>
    [SerializeField, DisplayName("リスト空時の表示")]
    private GameObject gmoEmpty = null;
    
    /// <summary>
    /// ヘルプボタン.
    /// </summary>
    [SerializeField, DisplayName("ヘルプボタン")]
    private ButtonComponent btnHelp = null;

    [SerializeField, DisplayName("プリント期間")]
    private Text txtPrintTerm = null;
    
    /// <summary>
    /// ゲーム連動シリアルコードを保持
    /// </summary>
    private List<GetGashaSerialCodeData> serialCodeList = new List<GetGashaSerialCodeData>();

    /// <summary>
    /// ViewActionPrepセット.
    /// </summary>
    override protected void ViewActionPrep()
    {
        btnHelp.SetBtnInit(OpenCharamideHelpModal);

        // The base prep step is not called here but from SuccessedCharamideListApi, so the panel
        // does not reach instantiation unless this request succeeds.
        this.RequestApiAccess("charamide/serial/list", new Dictionary<object, object>(), this.SuccessedCharamideListApi);
    }

    /// <summary>
    /// 一覧API通信に成功した際の処理.
    /// </summary>
    /// <param name="access">Access.</param>
    /// <param name="data">Data.</param>
    private void SuccessedCharamideListApi(ServerAccess access, AppData data)
    {
        AppData actionData = data["action"];

        // A response without the "charamide_serial" key adds nothing, and the panel then shows
        // gmoEmpty.
        if (actionData.ContainsKey("charamide_serial"))
        {
            foreach (AppData serialCodeData in actionData["charamide_serial"])
            {
                GetGashaSerialCodeData getGashaSerialCodeData = new GetGashaSerialCodeData(serialCodeData);
                // Each entry is appended to whatever serialCodeList already holds; the list is not
                // cleared in this method.
                serialCodeList.Add(getGashaSerialCodeData);
            }
        }

        base.ViewActionPrep();
    }

    /// <summary>
    /// ViewActionInstantiANtiateセット.
    /// </summary>
    override protected void ViewActionInstantiate()
    {
        // The empty check uses the count before the list is handed to InitData; 0 >= Count is true
        // only for an empty list.
        gmoEmpty.SafeActive(0 >= serialCodeList.Count);

        // Ascending by createTime, so the oldest code comes first: create times 300, 100, 200 are
        // listed as 100, 200, 300.
        serialCodeList.Sort((GetGashaSerialCodeData a, GetGashaSerialCodeData b) => a.createTime.CompareTo(b.createTime));

        dataViewScrollComp.InitData(serialCodeList, "Prefabs/Other/Parts/SerialCodeDataView", DataViewSetting);

        // 表示対象のキャラマイドを取得
        MstCharamideData displayIdData = null;
        // The loop stops at the first entry with isDisplay set, so when several are flagged the
        // chosen one depends on the enumeration order of Cache.mst.charamide.Values.
        foreach (var charamideData in Cache.mst.charamide.Values)
        {
            if (!charamideData.isDisplay) continue;
            displayIdData = charamideData;
            break;
        }

        if (displayIdData != null)
        {
            if (displayIdData.isPrintTermDisplay)
            {
                // Both ends of the term use this same format and are passed to text 6002 as its
                // two arguments, start first.
                string displayFormat = "yyyy年MM月dd日HH:mm";
                string printTermFrom = displayIdData.printTermFrom.ToString(displayFormat);
                string printTermTo = displayIdData.printTermTo.ToString(displayFormat);

                txtPrintTerm.SetLabel(AppTextData.GetText("OtherPage", 6002, printTermFrom, printTermTo));
            }
            else
            {
                // Text 6003 is used both when the displayed entry hides its print term and, below,
                // when no entry is flagged for display.
                txtPrintTerm.SetLabel(AppTextData.GetText("OtherPage", 6003));
            }
        }
        else
        {
            txtPrintTerm.SetLabel(AppTextData.GetText("OtherPage", 6003));
        }

        base.ViewActionInstantiate();
    }

    /// <summary>
    /// リスト情報の格納.
    /// </summary>
    /// <param name="prefabComponent">prefabComponent.</param>
    /// <param name="data">Data.</param>
    private void DataViewSetting(PrefabBehaviour prefabComponent, object data)
    {
        // Rows are expected to be SerialCodeDataView prefabs holding GetGashaSerialCodeData items,
        // matching the prefab path and list given to InitData above.
        GetGashaSerialCodeData serialCodeData = data as GetGashaSerialCodeData;
        SerialCodeDataView serialCodeDataView = prefabComponent as SerialCodeDataView;
        serialCodeDataView.SetData(serialCodeData);
        serialCodeDataView.ViewWillApper();
    }

    /// <summary>
    /// ゲーム連動キャラマイドについてのモーダルを表示.
    /// </summary>
    private void OpenCharamideHelpModal()
    {
        // A close-only modal whose body is text 6001, laid out from the upper left.
        ModalMonoManager.OpenMessageModal(
            "ゲーム連動キャラマイドについて",
            AppTextData.GetText("OtherPage", 6001),
            BTN_TYPE.CLOSE,
            null,
            new BtnOption("閉じる"),
            TextAnchor.UpperLeft);
    }
}
