/*
 * Provides a tabbed furniture list, with one tab and one scroll view per furniture type, plus a
 * confirmation modal that shows a furniture item before it is applied. Derived classes supply the
 * item lists for each type, the row prefab path and the row setup; the base shows one type at a
 * time through CreateFurnitureView. The last opened type is static, so a newly opened list returns
 * to the tab used before, or to FLOOR at first. The confirmation modal stores the furniture and
 * two callbacks in SetData and runs the matching one before the base decide or cancel handling.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public abstract class StudioFurnitureListModal : ModalController
{
    #region インスペクター
    [SerializeField]
    [DisplayName("タブ背景")]
    private ButtonComponent bgTabButton;

    [SerializeField]
    [DisplayName("タブ床")]
    private ButtonComponent floorTabButton;

    [SerializeField]
    [DisplayName("タブ壁")]
    private ButtonComponent wallTabButton;

    [SerializeField]
    [DisplayName("タブ天井")]
    private ButtonComponent ceilingTabButton;

    [SerializeField]
    [DisplayName("配置数")]
    private Text txtSetInteriorNum;

    [SerializeField]
    [DisplayName("配置できる最大数")]
    private Text txtMaxSetInteriorNum;

    [SerializeField]
    [DisplayName("背景スクロールビュー")]
    private DataViewListScrollComponent bgScrollComponent;

    [SerializeField]
    [DisplayName("床スクロールビュー")]
    private DataViewListScrollComponent floorScrollComponent;

    [SerializeField]
    [DisplayName("壁スクロールビュー")]
    private DataViewListScrollComponent wallScrollComponent;

    [SerializeField]
    [DisplayName("天井スクロールビュー")]
    private DataViewListScrollComponent ceilingScrollComponent;

    [SerializeField]
    private GameObject gmoEmpty;

    #endregion

    private DataViewListScrollComponent activeScroll;
    private ButtonComponent activeButton;

    /// <summary>
    /// Refilled from CreateFurnitureDataList each time the view is instantiated; a type with no key
    /// shows as an empty list.
    /// </summary>
    Dictionary<AppDefine.FURNITURE_TYPE, List<UserItemDataBase>> furnitureListData = new Dictionary<AppDefine.FURNITURE_TYPE, List<UserItemDataBase>>();
    /// <summary>
    /// A single static field on the abstract class, so every derived list shares the same
    /// remembered tab.
    /// </summary>
    protected static AppDefine.FURNITURE_TYPE lastOpenedFurnituretype = AppDefine.FURNITURE_TYPE.FLOOR;

    protected override void Awake()
    {
        // Tab handlers are bound before base.Awake runs.
        bgTabButton.SetBtnInit(OnBgTabButton);
        floorTabButton.SetBtnInit(OnFloorTabButton);
        wallTabButton.SetBtnInit(OnWallTabButton);
        ceilingTabButton.SetBtnInit(OnCeilingTabButton);

        base.Awake();
    }

    protected override void ViewActionInstantiate()
    {
        base.ViewActionInstantiate();
        // Every scroll view is hidden and every tab cleared first, so only the tab opened next
        // ends up visible and selected.
        furnitureListData = CreateFurnitureDataList(); 
        bgScrollComponent.SafeActive(false);
        floorScrollComponent.SafeActive(false);
        wallScrollComponent.SafeActive(false);
        ceilingScrollComponent.SafeActive(false);

        if (bgTabButton != null)
        { 
            bgTabButton.State = false;
        }
        
        if (floorTabButton != null)
        { 
            floorTabButton.State = false;
        }

        if (wallTabButton != null)
        { 
            wallTabButton.State = false;
        }

        if (ceilingTabButton != null)
        {
            ceilingTabButton.State = false;
        }

        CreateFurnitureView(lastOpenedFurnituretype);
    }

	private void OnBgTabButton(){
        CreateFurnitureView(AppDefine.FURNITURE_TYPE.BACKGROUND);
	}

    private void OnFloorTabButton(){
    	CreateFurnitureView(AppDefine.FURNITURE_TYPE.FLOOR);
    }

    private void OnWallTabButton(){
    	CreateFurnitureView(AppDefine.FURNITURE_TYPE.WALL);
    }

    private void OnCeilingTabButton(){
    	CreateFurnitureView(AppDefine.FURNITURE_TYPE.CELLING);
    }
    
	private void CreateFurnitureView(AppDefine.FURNITURE_TYPE furnitureType){
        List<UserItemDataBase> listData;
        if (furnitureListData.ContainsKey(furnitureType))
        {
            listData = furnitureListData[furnitureType];
        }
        else
        {
            listData = new List<UserItemDataBase>();
        }

        // The previously active scroll view and tab are turned off before the new pair is chosen.
        activeScroll.SafeActive(false);
        if (activeButton != null){
            activeButton.State = false;
        }
        switch (furnitureType)
        {
        case AppDefine.FURNITURE_TYPE.BACKGROUND:
            activeScroll = bgScrollComponent;
            activeButton = bgTabButton;
            break;
        case AppDefine.FURNITURE_TYPE.FLOOR:
            activeScroll = floorScrollComponent;
            activeButton = floorTabButton;
            break;
        case AppDefine.FURNITURE_TYPE.WALL:
            activeScroll = wallScrollComponent;
            activeButton = wallTabButton;
            break;
        case AppDefine.FURNITURE_TYPE.CELLING:
            activeScroll = ceilingScrollComponent;
            activeButton = ceilingTabButton;
            break;
        }

        // The empty indicator follows the chosen type's list; for example, it shows when that type
        // has no key in furnitureListData.
        gmoEmpty.SafeActive(listData.Count == 0);

        if (activeScroll != null)
        {
            activeScroll.SafeActive(true);
            activeScroll.InitData(listData, listPrefabPath, InitFurtnireDataView);
        }

        if (activeButton != null)
        {
            activeButton.State = true;
        }

        SetPlacementNum(furnitureType);

        // Remembered so that the next instantiation reopens this tab.
        lastOpenedFurnituretype = furnitureType;
    }

    protected abstract string listPrefabPath { get; }
    protected abstract Dictionary<AppDefine.FURNITURE_TYPE, List<UserItemDataBase>> CreateFurnitureDataList();

    private void SetPlacementNum(AppDefine.FURNITURE_TYPE furnitureType)
    {
        // The maximum shown is a fixed value, and the placed count is the size of the whole studio
        // object list.
        this.txtMaxSetInteriorNum.SetLabel(55);
        int num = StudioManager.instance.GetStudioObjectList().Count;
        this.txtSetInteriorNum.SetLabel(num);
    }

    protected abstract void InitFurtnireDataView(PrefabBehaviour obj, object data);
}

public class StudioFurnitureSetConfilmModalController : ModalController
{
    #region インスペクター

    [SerializeField]
    private StudioFurnitureSetView furnitureView;

    [SerializeField]
    private StudioFurnitureSetView preFurnitureView;

    #endregion

    private UserStudioFurniture myFurniture;
    private Action<UserStudioFurniture> decideAction;
    private Action cancelAction;

    /// <summary>
    /// 家具の情報セット
    /// </summary>
    public void SetData(UserStudioFurniture furnitureData, Texture2D dispImg, Texture2D preImg, Action<UserStudioFurniture> decide, Action cancel)
    {
        this.myFurniture = furnitureData;
        this.decideAction = decide;
        this.cancelAction = cancel;

        // Both views show the same furniture and differ only in image; the second view is hidden
        // when no earlier image is given.
        furnitureView.SetData(myFurniture, dispImg, null, null, null, null);

        if (preImg != null)
        {
            preFurnitureView.SetData(myFurniture, preImg, null, null, null, null);
            preFurnitureView.Enable();
        }
        else
        {
            preFurnitureView.Disable();
        }
    }

    /// <summary>
    /// OKボタン押下：反映
    /// </summary>
    public override void OnDecideButton()
    {
        // The decide callback runs before the base handling and is skipped when null;
        // OnCancelButton follows the same order.
        if (this.decideAction != null)
        {
            this.decideAction(this.myFurniture);
        }
        base.OnDecideButton();
    }

    /// <summary>
    /// キャンセルボタン押下時
    /// </summary>
    public override void OnCancelButton()
    {
        if (this.cancelAction != null)
        {
            this.cancelAction();
        }
        base.OnCancelButton();
    }
}
