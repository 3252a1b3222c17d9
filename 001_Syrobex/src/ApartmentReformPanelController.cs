/*
 * Lets the player preview apartment exterior items and time-of-day samples, then save one exterior
 * to the server. ViewActionPrep lists the owned exterior items and indexes the time toggles by
 * their parent object name. ViewActionDidApper turns on the toggle for the current game time and
 * applies that sample. Tapping an item previews it through ApartmentManager.Reform and reapplies
 * the toggled time. Decide applies the reform and sends the exterior id, cancel resets the
 * preview, and leaving the panel restores the real game time.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Apartmentリフォームパネルクラス
/// </summary>
public class ApartmentReformPanelController : PanelController
{
    [SerializeField]
    [DisplayName("決定ボタン")]
    private ButtonComponent decideButton;

    [SerializeField]
    [DisplayName("キャンセルボタン")]
    private ButtonComponent cancelButton;

    [SerializeField]
    [DisplayName("朝ボタン")]
    private ButtonComponent morningButton;

    [SerializeField]
    [DisplayName("夕ボタン")]
    private ButtonComponent eveningButton;

    [SerializeField]
    [DisplayName("夜ボタン")]
    private ButtonComponent nightButton;

    [SerializeField]
    [DisplayName("ヘルプ")]
    private GameObject gmoHelp;
    /// <summary>
    /// Found under gmoHelp in Awake rather than set in the inspector.
    /// </summary>
    private Text helpText;

    [SerializeField]
    private ToggleGroup toggleGroup;

    [SerializeField]
    private DataViewListScrollComponent itemViewList;

    /// <summary>
    /// Keyed by each toggle's parent GameObject name; ChangeSampleTime acts only on the names
    /// Morning, Evening and Night.
    /// </summary>
    private Dictionary<string, Toggle> dicToggle = new Dictionary<string, Toggle>();

    /// <summary>
    /// Game time captured when the panel appears; it is used only to pick the starting toggle.
    /// </summary>
    private GameTimeManager.GameTime sampleTime;

    /// <summary>
    /// The view currently marked selected: first set by InitItemDataView to the equipped exterior,
    /// then replaced by taps.
    /// </summary>
    private ExteriorItemDataView selItemView = null;

    private void Awake()
    {
        //全てのボタンの初期化
        this.decideButton.SetBtnInit(new BtnOption("決定", (int)BtnOption.STYLE.RED, this.OnDecideButton));
        this.cancelButton.SetBtnInit(new BtnOption("キャンセル", (int)BtnOption.STYLE.YELLOW, this.OnCancelButton));
        this.morningButton.SetBtnInit(this.OnMorningButton);
        this.eveningButton.SetBtnInit(this.OnEveningButton);
        this.nightButton.SetBtnInit(this.OnNightButton);
        helpText = this.gmoHelp.SafeGetComponentInChildren<Text>();
        helpText.SetLabel(AppTextData.GetText(AppDefine.TEXT_KEY.APARTMENT,2001));
    }

    protected override void ViewActionPrep()
    {
        List<UserItemDataBase> itemList = new List<UserItemDataBase>();
        foreach (var item in Cache.user.itemExterior)
        {
            itemList.Add(item.Value);
        }
        this.MakeItemViewList(itemList);

        if (null != this.toggleGroup)
        {
            var toggles = this.toggleGroup.GetComponentsInChildren<Toggle>();
            foreach (var toggle in toggles)
            {
                // Add throws on a repeated key, so each toggle's parent needs a distinct name.
                dicToggle.Add(toggle.transform.parent.gameObject.name, toggle);
            }
        }
        ViewPreped();
    }

    protected override void ViewActionWillApper()
    {
        base.ViewActionWillApper();
    }

    protected override void ViewActionDidApper()
    {
        base.ViewActionDidApper();

        sampleTime = GameTimeManager.NowGameTime;
        // The enum spells this value Evning, so it is mapped to the toggle name Evening; other
        // values use their enum name as is.
        string sampleTimeName = (sampleTime == GameTimeManager.GameTime.Evning) ? "Evening" : sampleTime.ToString();
        this.toggleGroup.SetAllTogglesOff();
        //時刻はデフォルト設定時から動かない
        if (dicToggle.ContainsKey(sampleTimeName))
        {
            dicToggle[sampleTimeName].isOn = true;
            dicToggle[sampleTimeName].Select();
        }
        //時刻のサンプルを起動時の時刻にする
        this.ChangeSampleTime(sampleTimeName);
    }

    protected override void ViewActionWillDisappear()
    {
        // Any previewed time is replaced by the actual current game time as the panel leaves.
        ContentsBehaviour<ApartmentManager>.Instance.SampleChageGameTime(GameTimeManager.NowGameTime);

        base.ViewActionWillDisappear();
    }
    #region ★ ItemList ★
    private void MakeItemViewList(List<UserItemDataBase> list)
    {
        AppDebug.Log("MakeItemViewList " + list.Count, AppDefine.TAG_DEVELOP);
        if (null != this.itemViewList)
        {
             this.itemViewList.InitData<UserItemDataBase>(list, "Prefabs/Apartment/Parts/ExteriorItemDataView", this.InitItemDataView);
        }
    }

    private void InitItemDataView(PrefabBehaviour prefabComponent, object data)
    {
        var view = prefabComponent as ExteriorItemDataView;
        UserItemDataBase userItemData = data as UserItemDataBase;

        bool isSelected = false;
        if (userItemData != null)
        {
            var itemMaster = Cache.mst.GetItemData(userItemData.itemId);
            // An item counts as equipped when its master id equals the exterior item id of
            // apartment entry 1, and that view becomes the initial selection.
            if (itemMaster.itemId == Cache.user.apartment[1].exteriorItemId)
            {
                isSelected = true;
                selItemView = view;
            }
            else
            {
                isSelected = false;
            }

        }

        view.Init(userItemData, isSelected,OnListItemButton);
        view.ViewWillApper();
    }

    #endregion

    /// <summary>
    /// Any other name leaves the sample unchanged.
    /// </summary>
    private void ChangeSampleTime(string name)
    {
        switch (name)
        {
            case "Morning":
                this.OnMorningButton();
                break;
            case "Evening":
                this.OnEveningButton();
                break;
            case "Night":
                this.OnNightButton();
                break;
        }
    }
    public void OnDecideButton()
    {
        if (null != this.selItemView)
        {
            //決定時は強制実行
            ContentsBehaviour<ApartmentManager>.Instance.Reform(this.selItemView.ResourceId, false);
            this.Request(this.selItemView.ResourceId);
        }
        else
        {
            //選択されていない時は
            this.OnBack();
        }
    }

    public void OnCancelButton()
    {
        ContentsBehaviour<ApartmentManager>.Instance.ResetReformSample();
        this.OnBack();
    }

    /// <summary>
    /// Applies the time sample of the active toggle and gives it a white normal colour, with grey
    /// for every other toggle. Does nothing when no toggle is on.
    /// </summary>
    public void OnGameTimeButton()
    {
        if (null != this.toggleGroup)
        {
            ColorBlock openColors;
            var select = toggleGroup.ActiveToggles().FirstOrDefault();
            if (null != select)
            {
                openColors = select.colors;
                openColors.normalColor = Color.white;
                select.colors = openColors;
                string sampleTimeName = select.transform.parent.gameObject.name;
                this.ChangeSampleTime(sampleTimeName);

                foreach (KeyValuePair<string, Toggle> toggle in dicToggle)
                {
                    if (toggle.Value != select)
                    {
                        openColors = toggle.Value.colors;
                        openColors.normalColor = Color.grey;
                        toggle.Value.colors = openColors;
                    }
                }
            }
        }
    }

    public void OnMorningButton()
    {
        ContentsBehaviour<ApartmentManager>.Instance.SampleChageGameTime(GameTimeManager.GameTime.Morning);
    }

    public void OnEveningButton()
    {
        ContentsBehaviour<ApartmentManager>.Instance.SampleChageGameTime(GameTimeManager.GameTime.Evning);
    }

    public void OnNightButton()
    {
        ContentsBehaviour<ApartmentManager>.Instance.SampleChageGameTime(GameTimeManager.GameTime.Night);
    }

    public void OnListItemButton(ExteriorItemDataView view)
    {
        // Tapping the item that is already selected does nothing.
        if (false == view.isSelect)
        {
            //既に選択済の物がある場合は、非表示にする
            if (null != this.selItemView)
            {
                this.selItemView.Selected(false);
            }
            // isSelect is false on this path, so this always selects the view.
            view.Selected(!view.isSelect);
            this.selItemView = view;
            //アイテム採用
            ContentsBehaviour<ApartmentManager>.Instance.Reform(view.ResourceId, true);
            // Reapplies the currently toggled time sample after the preview reform.
            this.OnGameTimeButton();
        }

    }

    private void Request(int exterior_id)
    {
        var request = new Dictionary<object, object> {
            { "exteior_id"  , exterior_id}
        };
        //内装変更APIリクエストリクエスト
        this.RequestApiAccess("apartment/update_exterior/index", request, this.ResponseSuccess);
    }

    /// <summary>
    /// Closes the panel after a successful response; nothing in the response is read.
    /// </summary>
    private void ResponseSuccess(ServerAccess access = null, AppData data = null)
    {
        this.OnBack();
    }
}
