/*
 * Lists a character's dormitory side stories in two stages: first a scrolling list of partner
 * character buttons, then the stories shared with the pressed partner. SetData fills the shared
 * dicPertner map (partner chara id to stories) from story master data and builds one button per
 * key. OnCharaButton reads that map to build story rows, pairing each story with a matching item
 * and its costume. OnCancelButton uses partnerCharaId to choose between stepping back to the
 * button list and closing the modal. SetData has to run before any button exists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

/// <summary>
/// 解放済みのサイドストーリー
/// </summary>
public class SideStoryListModalController : ModalController {

    /// <summary>
    /// Widgets of the partner-button stage; gmoButtonHeader is hidden by OnCharaButton and shown
    /// again by OnCancelButton.
    /// </summary>
    [Header("キャラ一覧")]
    [SerializeField] private GameObject gmoButtonHeader = null;
    [SerializeField][DisplayName("SDアイコン")]private GameImageView buttonIconView = null;
	[SerializeField][DisplayName("タイトル")] private Text buttonTitleText = null;
	/// <summary>
	/// Widgets of the story-list stage; OnCharaButton fills both icons and the title each time a
	/// partner is chosen.
	/// </summary>
	[Header("詳細一覧")]
    [SerializeField] private GameObject gmoItemHeader = null;
    [SerializeField][DisplayName("SDアイコン(自分)")]private GameImageView itemIconView = null;
    [SerializeField][DisplayName("SDアイコン(相手)")]private GameImageView itemPertnerIconView = null;
    [SerializeField][DisplayName("タイトル")] private Text itemTitleText = null;

    /// <summary>
    /// Only one of the two lists is enabled at a time; when either is null, its Make...ViewList
    /// method builds nothing.
    /// </summary>
    [SerializeField] private DataViewListScrollComponent buttonDataViewList = null;
    [SerializeField] private DataViewListScrollComponent itemDataViewList = null;

    public const string PREFAB_PATH = "Prefabs/Modal/Apartment/SideStoryListModal";


    private System.Action closeAction;
    /// <summary>
    /// Set only by the three-argument SetData. When it is null, rows get a false flag and pressing
    /// a story does nothing.
    /// </summary>
    private System.Action<MstSideStoryDormitoryData, ModalController> doAction;

    /// <summary>
    /// Loaded by SetData and scanned linearly in OnCharaButton to find the item whose effect value
    /// equals a story's motion_id.
    /// </summary>
    private List<MstItemData> itemList = null;
    //メインキャラID
    private int mainCharaId = 0;
    //パートナーキャラID
    private int partnerCharaId =0;
    /// <summary>
    /// Each key becomes one button; each list keeps its stories in the order SetData met them,
    /// which later sets the row numbers.
    /// </summary>
    private Dictionary<int, List<MstSideStoryDormitoryData>> dicPertner = new Dictionary< int, List<MstSideStoryDormitoryData>>();
    protected override void ViewActionWillApper()
    {
        base.ViewActionWillApper();
        
    }

    /// <summary>
    /// Reads only the stories that ApartmentManager returns for this chara, the same set
    /// InitItemDataView checks. It clears doAction, so this mode is view-only.
    /// </summary>
    public  void SetData( int charaId,System.Action close)
    {
        this.mainCharaId = charaId;
        this.closeAction = close;
        this.doAction = null;

        itemList = Cache.mst.GetItemList(200);
        Dictionary<int, MstSideStoryDormitoryData> dicSideStory = ContentsBehaviour<ApartmentManager>.Instance.GetCharaSideStory(charaId);
        foreach (var item in dicSideStory)
        {
            MstSideStoryDormitoryData story = item.Value;
            // A story with partnerGroupId 0 or motion_id 0 is dropped in this overload; for
            // example, group 5 with motion 0 adds nothing.
            if (story.partnerGroupId != 0 && story.motion_id != 0)
            {
                var partnerList = Cache.mst.GetSideStoryPartnerList(story.partnerGroupId, story.charaId);
                // Stories are grouped under the chara id of the first entry in their partner list,
                // and that list has exactly one entry here; a group with several partners, or none,
                // is skipped.
                if (1 == partnerList.Count)
                {
                    int _charaId = partnerList[0].charaId;
                    if (!dicPertner.ContainsKey(_charaId))
                    {
                        dicPertner.Add(_charaId, new List<MstSideStoryDormitoryData>());
                    }

                    dicPertner[_charaId].Add(story);
                }
            }
        }
        // The keys are copied into a list, and each int key is later handed to InitButtonDataView
        // as its row data.
        List<int> listChara = UtilSystem.CastCollectionToList<int>(dicPertner.Keys);
        this.MakeButtonViewList<int>(listChara);

        MstCharaData chara = Cache.mst.GetCharaData(charaId);
        // If the chara is unknown, the header icon and title stay as they are. A missing icon view
        // skips only the icon, not the title.
        if (chara != null)
        {
            if (null != buttonIconView)
            {
                buttonIconView.LoadImageName(chara.GetFaceIconPath(true));
            }
			buttonTitleText.SetLabel(chara.charaName + "の寮ストーリー");
        }
    }
    /// <summary>
    /// Scans every dormitory story in the master data, not only this chara's. Partner stories are
    /// grouped whatever their charaId. The caller's own stories without a partner group or motion
    /// go under charaId itself, which yields a button for the main chara.
    /// </summary>
    public void SetData(int charaId,System.Action close, System.Action<MstSideStoryDormitoryData, ModalController> _doAction)
    {
        this.mainCharaId = charaId;
        this.closeAction = close;
        this.doAction = _doAction;

        itemList = Cache.mst.GetItemList(200);
        //主人公の寮ストーリーはすべてマッピング
        IDictionary<int, MstSideStoryDormitoryData> mstSideStory = Cache.mst.dataSideStoryDormitory;
        foreach (var item in mstSideStory)
        {
            MstSideStoryDormitoryData story = item.Value;
            if (story.partnerGroupId != 0 && story.motion_id != 0)
            {
                var partnerList = Cache.mst.GetSideStoryPartnerList(story.partnerGroupId, story.charaId);
                if (1 == partnerList.Count)
                {
                    int _charaId = partnerList[0].charaId;
                    if (!dicPertner.ContainsKey(_charaId))
                    {
                        dicPertner.Add(_charaId, new List<MstSideStoryDormitoryData>());
                    }

                    dicPertner[_charaId].Add(story);
                }
            }
            else if (story.charaId == charaId)
            {
                if (!dicPertner.ContainsKey(charaId))
                {
                    dicPertner.Add(charaId, new List<MstSideStoryDormitoryData>());
                }

                dicPertner[charaId].Add(story);
            }
        }
        List<int> listChara = UtilSystem.CastCollectionToList<int>(dicPertner.Keys);
        this.MakeButtonViewList<int>(listChara);

        MstCharaData chara = Cache.mst.GetCharaData(charaId);
        if (chara != null)
        {
            if (null != buttonIconView)
            {
                buttonIconView.LoadImageName(chara.GetFaceIconPath(true));
            }
			buttonTitleText.SetLabel(chara.charaName + "の寮ストーリー");
        }
    }

    protected void MakeButtonViewList<T>(List<T> list)
    {
        if (buttonDataViewList != null)
        {
            string prefabPath = "Prefabs/Modal/Apartment/SideStoryListButtonView";
            // InitButtonDataView is passed as the per-row callback and receives each element of
            // the list as object data.
            buttonDataViewList.InitData<T>(list, prefabPath, InitButtonDataView);
        }
    }

    protected void InitButtonDataView(PrefabBehaviour prefabComponent, object data)
    {
        SideStoryListButtonView iconView = prefabComponent as SideStoryListButtonView;
        // The data is the boxed partner chara id, and a press routes that id back into
        // OnCharaButton.
        iconView.SetData((int)data, OnCharaButton);
        iconView.ViewWillApper();
    }

    private void OnCharaButton(int charaId)
    {
        // A nonzero partnerCharaId is what OnCancelButton reads as "story stage is open".
        partnerCharaId = charaId;
        itemDataViewList.Enable();
        buttonDataViewList.Disable();

        gmoButtonHeader.SafeActive(false);
        gmoItemHeader.SafeActive(true);

        MstCharaData mainChara = Cache.mst.GetCharaData(mainCharaId);
        if (null != itemIconView)
        {
            itemIconView.LoadImageName(mainChara.GetFaceIconPath(true));
        }

        MstCharaData partnerChara = Cache.mst.GetCharaData(partnerCharaId);
        if (null != itemPertnerIconView)
        {
            itemPertnerIconView.LoadImageName(partnerChara.GetFaceIconPath(false));
        }

        // Equal ids come from the self key added by the three-argument SetData, so only one name
        // is shown.
        if (mainCharaId == partnerCharaId)
        {
			itemTitleText.SetLabel(string.Format("{0}の寮ストーリー", mainChara.charaName));
		}
        else
        {
			itemTitleText.SetLabel( string.Format("{0}と{1}の寮ストーリー",mainChara.charaName, partnerChara.charaName));
        }


        {
            // Rows are numbered from 1 in list order; three stories get 1, 2 and 3.
            int index = 1;
            List<SideStoryListItemView.ReciveData> dataList = new List<SideStoryListItemView.ReciveData>();
            foreach (var story in dicPertner[charaId])
            {
                SideStoryListItemView.ReciveData rd = new SideStoryListItemView.ReciveData(index);
                // The first matching item wins. If nothing matches, rd.item keeps whatever the
                // ReciveData constructor gave it.
                foreach (var item in itemList)
                {
                    if(item.effectData.effectValue == story.motion_id)
                    {
                        rd.item = item;
                        break;
                    }
                }
                // The costume is looked up by the story's costumeId and stored with the story for
                // the row view.
                rd.costume = Cache.mst.GetCostumeData(story.costumeId);
                rd.story = story;
                dataList.Add(rd);
                index++;
            }
            this.MakeItemViewList<SideStoryListItemView.ReciveData>(dataList);
        }
        
    }
    protected void MakeItemViewList<T>(List<T> list)
    {
        if (itemDataViewList != null)
        {
            string prefabPath = "Prefabs/Modal/Apartment/SideStoryListItemView";
            itemDataViewList.InitData<T>(list, prefabPath, InitItemDataView);
        }
    }

    protected void InitItemDataView(PrefabBehaviour prefabComponent, object data)
    {
        // Fetched again for each row; its keys are the main chara's story ids used for the row
        // flag below.
        Dictionary<int, MstSideStoryDormitoryData> dic = ContentsBehaviour<ApartmentManager>.Instance.GetCharaSideStory(mainCharaId);
        SideStoryListItemView.ReciveData rData = (SideStoryListItemView.ReciveData)data;
        SideStoryListItemView view = prefabComponent as SideStoryListItemView;
        // In view-only mode the flag is always false. Otherwise it is true only when the story's
        // sideStoryId is among the main chara's stories.
        if (doAction == null)
        {
            view.SetData(rData, OnStoryButton, false);
        }
        else
        {
            view.SetData(rData, OnStoryButton, dic.ContainsKey(rData.story.sideStoryId));
        }
        
        view.ViewWillApper();
    }

    override public void OnCancelButton()
    {
        // From the story stage, cancel resets to the button stage and keeps the modal open. Only a
        // second cancel hides it.
        if (0 < partnerCharaId)
        {
            partnerCharaId = 0;
            buttonDataViewList.Enable();
            itemDataViewList.Disable();

            gmoButtonHeader.SafeActive(true);
            gmoItemHeader.SafeActive(false);
        }
        else 
        {
            // HideModal gets no callback here; closeAction is run directly afterwards.
            HideModal(null);
            if (closeAction != null)
            {
                closeAction();
            }
        }
    }
    private void OnStoryButton(MstSideStoryDormitoryData story)
    {
        if( doAction != null)
        {
            // The modal itself is passed along so the receiver can act on this instance.
            doAction(story,this);
        }
    }
}
