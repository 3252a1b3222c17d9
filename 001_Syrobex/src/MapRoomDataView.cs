/*
 * Shows one room tile on the apartment map: the occupant's face icon and name, or a vacant label,
 * plus outing and new marks. It also holds a scaled-down room interior prefab that gets a dark
 * curtain when the room is vacant. SetData fills the tile and the prefab arrives through a load
 * callback, which applies the curtain once the prefab exists. In removal mode,
 * ModeRemoveSelectRoom toggles the tile's selection frame and removal mark.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MapRoomDataView : ApartmentRoomView
{
    [SerializeField, DisplayName("内装画像")]
    private GameImageView roomImageView;

    [SerializeField, DisplayName("キャラ画像image")]
    private GameImageView charaImageView;

    [SerializeField, DisplayName("キャラ画像")]
    private GameObject gmoCharaImage;

    [SerializeField, DisplayName("キャラ名")]
    private Text txtCharaName;

    [SerializeField, DisplayName("空き部屋キャラ画像")]
    private GameObject gmoVacantRoomImage;
    
    [SerializeField, DisplayName("お出かけ中マーク")]
    private GameObject gmoOuttingMark;
    
    [SerializeField, DisplayName("newマーク")]
    private GameObject gmoNewMark;

    /// <summary>
    /// Set by SetCharaData; 0 or below means a vacant room.
    /// </summary>
    public int charaId { get; private set; } = 0;

    public int interiorItemId { get; private set; } = 0;
    /// <summary>
    /// 部屋No
    /// </summary>
    private int roomNo = 0;

    /// <summary>
    /// 内装ルート
    /// </summary>
    [SerializeField, DisplayName("部屋アセットバンドル親")]
    private Transform trnSDRoom = null;


    /// <summary>
    /// 部屋データ
    /// </summary>
    public SDRoomView roomView { get; private set; } = null;

    public UserApartmentRoomData roomData { get; private set; } = null;

    /// <summary>空き部屋フラグ</summary>
    public bool isEmptyChara { get; private set; } = false;

    /// <summary>部屋選択フラグ</summary>
    public bool isSelectRoom { get; private set; } = false;

    /// <summary>
    /// 選択枠ゲームオブジェクト
    /// </summary>
    [SerializeField, DisplayName("選択枠")]
    private GameObject gmoSelectFrame = null;

    /// <summary>
    /// 退却マークゲームオブジェクト
    /// </summary>
    [SerializeField, DisplayName("退却確認マーク")]
    private GameObject gmoRemoveMark;

    /// <summary>お出かけ中フラグ</summary>
    public bool isOutingChara { get; private set; } = false;




    /// <summary>
    /// 表示更新
    /// </summary>
    /// <param name="_roomData">部屋データ</param>
    public void SetData(UserApartmentRoomData _roomData = null, Action<MapRoomDataView> buttonAction = null)
    {
        // Each refresh clears the selection flag, and the outing state is looked up from the
        // occupant's id.
        roomData = _roomData;
        isSelectRoom = false;
        isOutingChara = Cache.user.IsOuting(roomData.charaId);

        // The click handler is replaced only when an action is given, so a call without one keeps
        // the earlier handler.
        if (buttonAction != null)
        {
            selectButton.SetBtnInit(() =>
            {
                buttonAction(this);
            });
        }
        this.roomNo = _roomData.roomNo;
        this.interiorItemId = _roomData.interiorItemId;

        SetCharaData(_roomData.charaId);
        /* お出かけ中マーク */
        gmoOuttingMark.SafeActive(isOutingChara);
        LoadRoom(_roomData.interiorResourceID, false);

        // Only a newFlag of 1 shows the mark.
        gmoNewMark.SafeActive(roomData.newFlag == 1 ? true: false);
    }

    /// <summary>
    /// キャラデータ表示更新
    /// </summary>
    /// <param name="_charaId">キャラマスタID</param>
    public void SetCharaData(int _charaId)
    {
        var name = string.Empty;

        // Ids of 0 or below show the vacant text from the Apartment table; the face icon is then
        // hidden, not cleared.
        isEmptyChara = _charaId <= 0;
        if (isEmptyChara)
        {
            /* 空き部屋 */
            name = AppTextData.GetText("Apartment", 1101);
        }
        else
        {
            var masterCharaData = Cache.mst.GetCharaData(_charaId);
            name = masterCharaData.charaName;
            var fileName = masterCharaData.GetFaceIconPath(false);
            charaImageView.LoadImageName(fileName);
        }
        this.charaId = _charaId;
        txtCharaName.SetLabel(name);

        gmoCharaImage.SafeActive(!isEmptyChara);
        gmoVacantRoomImage.SafeActive(isEmptyChara);
    }

    /// <summary>
    /// カーテン制御(SDRoom更新処理の中に置いておく)
    /// </summary>
    public void _ViewUpdate()
    {
        if (roomView != null)
        {
            // Vacant rooms get a black curtain at alpha 145 of 255; occupied rooms do not get one.
            roomView.SetCurtain(isEmptyChara, new Color32(0, 0, 0, 145));
        }
    }

    /// <summary>
    /// 内装ロード
    /// </summary>
    /// <param name="resourceId">リソースID</param>
    /// <param name="isSample">内装ショップのプレビューかどうか</param>
    /// <param name="isReset">部屋をシール類をリセットするか</param>
    protected override void LoadRoom(int resourceId, bool isSample, bool isReset = true)
    {
        // The resource id is zero-padded to three digits, e.g. 7 →
        // Prefabs/Apartment/SDRoom/SDRoom007.
        var filePath = string.Format("Prefabs/Apartment/SDRoom/SDRoom{0:D3}", resourceId);

        PrefabBehaviour.Load<SDRoomView>(filePath, trnSDRoom, (_view) =>
        {
            // A newly loaded prefab replaces the previous one, which is destroyed unless it is the
            // same instance. The curtain is applied here because roomView is set only when the
            // load completes.
            if (roomView != null && roomView != _view)
            {
                UnityEngine.Object.Destroy(roomView.gameObject);
            }
            roomView = _view;
            roomView.transform.localScale = new Vector3(0.27f, 0.27f, 0.27f);
            _view.SetSignborad(emptyRoomSprite, false);
            SetMapRoomCurtain();

            _view.ViewWillApper();
        });
    }

    /// <summary>
    /// 内装表示更新
    /// </summary>
    /// <param name="itemId">内装ID</param>
    public void SetRoomData(int itemId)
    {
        interiorItemId = itemId;
        var masterItemData = Cache.mst.GetItemData(itemId);
        // An unknown item loads resource 0, i.e. SDRoom000.
        var resourceId = masterItemData != null ? masterItemData.resourceId : 0;
        LoadRoom(resourceId, false);
    }
    /// <summary>
    /// 部屋の空き判断処理
    /// </summary>
    public void SetMapRoomCurtain()
    {
        if (roomView != null)
        {
            roomView.SetCurtain(isEmptyChara, new Color32(0, 0, 0, 145));
        }
    }
    /// <summary>
    /// NEWマーク処理
    /// </summary>
    public void SetNewMark(bool isNew)
    {
        gmoNewMark.SafeActive(isNew);
    }
    /// <summary>
    /// 部屋の選択
    /// </summary>
    public void SetSelectFrame()
    {
        // Each call flips the selection and shows or hides the frame to match.
        isSelectRoom = !isSelectRoom;
        gmoSelectFrame.SafeActive(isSelectRoom);
    }

    /// <summary>
    /// キャラの退却を行う
    /// </summary>
    public void ModeRemoveSelectRoom()
    {
        // Outing or vacant rooms cannot be selected for removal. Otherwise the removal mark
        // follows the toggled selection.
        if (isOutingChara == true || isEmptyChara == true)
        {
            return;
        }

        SetSelectFrame();   //選択フレーム表示
        if (isSelectRoom == true)
        {
            gmoRemoveMark.SafeActive(true);   //退却マーク表示
        }
        else
        {
            gmoRemoveMark.SafeActive(false);  //退却マーク非表示
        }
    }
}
