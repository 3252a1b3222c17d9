using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// アパート部屋API.
/// </summary>
public class ApartmentRoomView : PrefabBehaviour
{
	/// <summary>
	/// 部屋番号.
	/// </summary>
	[DisplayName("部屋番号"),SerializeField]
	protected int roomNumber = default(int);
	/// <summary>
	/// 部屋番号を取得.
	/// </summary>
	/// <value>The room number.</value>
	public int RoomNumber{get{ return this.roomNumber;}}
	/// <summary>
	/// 選択ボタン.
	/// </summary>
	[DisplayName("選択ボタン"),SerializeField]
	protected ButtonComponent selectButton = default(ButtonComponent);
	/// <summary>
	/// 選択フラグ.
	/// </summary>
	/// <value><c>true</c> if is select; otherwise, <c>false</c>.</value>
	public bool isSelect { get; private set; }
	/// <summary>
	/// 空き部屋カード画像.
	/// </summary>
	[HideInInspector]
	public Sprite emptyRoomSprite = default(Sprite);
	/// <summary>
	/// 外出カード画像.
	/// </summary>
	[HideInInspector]
	public Sprite outingRoomSprite = default(Sprite);
	/// <summary>
	/// タップアクション.
	/// </summary>
	[NonSerialized]
	public Action<ApartmentRoomView> tapAction = default(Action<ApartmentRoomView>);
	/// <summary>
	/// ボタンアクション.
	/// </summary>
	[NonSerialized]
	public Action<ApartmentRoomView, bool> buttonAction = default(Action<ApartmentRoomView, bool>);
	/// <summary>
	/// 外出背景カーソルAPI.
	/// </summary>
	protected OutingCursorView cursorView = default(OutingCursorView);
	/// <summary>
	/// 銘板API.
	/// </summary>
	protected NameplateView nameplateView = default(NameplateView);
	/// <summary>
	/// 居住者API.
	/// </summary>
	protected Resident resident = default(Resident);
	/// <summary>
	/// 現在の居住者を取得.
	/// </summary>
	/// <value>The current resident.</value>
	public Resident CurrentResident{ get{ return resident;} protected set{} }
	/// <summary>
	/// 無人フラグ.
	/// </summary>
	/// <value><c>true</c> if is empty; otherwise, <c>false</c>.</value>
	public virtual bool isEmpty { get { return null == resident; } }
	/// <summary>
	/// 外出中か.
	/// </summary>
	/// <value><c>true</c> if is outing; otherwise, <c>false</c>.</value>
	public bool isOuting { get { return null != resident ? Cache.user.IsOuting(resident.charaId) : false; } }
	/// <summary>
	/// 一時的に部屋にいて欲しい
	/// </summary>
	public bool isNew = default(bool);
	/// <summary>
	/// 配置アイテム.
	/// </summary>
	protected GameObject gmoItem = default(GameObject);
	/// <summary>
	/// 配置アイテムデータ.
	/// </summary>
	protected MstItemData itemData = default(MstItemData);
	/// <summary>
	/// 輝きAPI.
	/// </summary>
	GlitterView glitterView = default(GlitterView);
	/// <summary>
	/// SD部屋API.
	/// </summary>
	protected SDRoomView sdRoomView = default(SDRoomView);
	/// <summary>
	/// 願い事API.
	/// </summary>
	protected ApartmentWishView wishView = default(ApartmentWishView);
	/// <summary>
	/// 部屋内装アイテムID.
	/// </summary>
	public int interiorResourceId = -1;
    /// <summary>
    /// 部屋内装アイテムリソースIDを取得.
    /// </summary>
    /// <value>The interior resource identifier.</value>
    public int InteriorResourceId { get { return interiorResourceId; } }
    /// <summary>
    /// 部屋内装アイテムID.
    /// </summary>
    public int interiorId { get; private set; }
    /// <summary>
    /// Tracks the last SetLight call; SetCurtain and SetSignborad read it to pick the dark tint and
    /// to force the curtain while the light is off.
    /// </summary>
    protected bool isLight = true;
    /// <summary>
    /// 今いるか.
    /// </summary>
    /// <value><c>true</c>.</value>
    public bool isInRoom{ get{ return null != resident ? resident.IsStayRoom(roomNumber) : false;} }
    /// <summary>
    /// 初期キャラクター位置を取得.
    /// </summary>
    /// <value>The default chara position.</value>
    public Vector3 defaultCharaPosition { get { return null != sdRoomView ? sdRoomView.defaultCharaPosition : Vector3.zero; } }
    /// <summary>
    /// 寝室キャラクター位置を取得.
    /// </summary>
    /// <value>The sleep position.</value>
    public Vector3 sleepCharaPosition { get { return null != sdRoomView ? sdRoomView.sleepCharaPosition : Vector3.zero; } }
    /// <summary>
    /// リビングキャラクター位置を取得.
    /// </summary>
    /// <value>The livingL chara position.</value>
    public Vector3 visitRoomCharaPosition { get { return null != sdRoomView ? sdRoomView.residentPositionToVisitRoom : Vector3.zero; } }
    /// <summary>
    /// 外出しているキャラクターの位置を計算
    /// </summary>
    /// <returns>The chara position y.</returns>
    /// <param name="y">Y.</param>
    /// <param name="no">No.</param>
    public float CalcCharaPositionY(float y, int no){ return y + defaultCharaPosition.y - (3 * no);}
    /// <summary>
    /// SD部屋ディメンションを取得.
    /// </summary>
    /// <value>The size of the room.</value>
    public Vector2 roomSize { get { return null != sdRoomView ? sdRoomView.roomSize : Vector2.zero; } }
    /// <summary>
    /// SD部屋移動範囲を取得.
    /// </summary>
    /// <value>The move range.</value>
    public Syrobex.Range moveRange { get { return null != sdRoomView ? sdRoomView.moveRange : new Syrobex.Range(); } }
	/// <summary>
	/// いる訪問者.
	/// </summary>
	public List<Resident> visitorList = new List<Resident>();
	/// <summary>
	/// 訪問者がおるか.
	/// </summary>
	/// <value><c>true</c> if is visitor; otherwise, <c>false</c>.</value>
	public bool isVisitor{ get{ return 0 < visitorList.Count;} }
	/// <summary>
	/// 訪問者番号を取得.
	/// </summary>
	/// <returns>The visitor number.</returns>
	/// <param name="charaId">Chara identifier.</param>
	public int GetVisitorNumber(int charaId)
	{
		// Linear scan; a visitor's number is its index in arrival order, so removing an earlier
		// visitor shifts every later one down by one.
		for (int ii = visitorList.Count, jj = 0; jj < ii; jj++){
			if (charaId != visitorList[jj].charaId) continue;
	
			return jj;
		}
		// An unknown charaId also yields 0, which cannot be told apart from the first visitor.
		return 0;
	}
	/// <summary>
	/// 訪問者番号反転を取得.
	/// </summary>
	/// <returns>The visitor reverce number.</returns>
	/// <param name="charaId">Chara identifier.</param>
	public int GetVisitorReverceNumber(int charaId)
	{
		// Always zero or negative: with three visitors, index 0 gives -3 and index 2 gives -1.
		return GetVisitorNumber(charaId) - visitorList.Count;
	}
	/// <summary>
	/// 帰ってきているお客さん.
	/// </summary>
	public List<Resident> homecomingList = new List<Resident>();
	/// <summary>
	/// 帰ってきた客がおるか.
	/// </summary>
	/// <value><c>true</c> if is homecoming; otherwise, <c>false</c>.</value>
	public bool isHomecoming{ get{ return 0 < homecomingList.Count;} }
	/// <summary>
	/// 部屋が読み込まれているか.
	/// </summary>
	/// <value><c>true</c> if is load; otherwise, <c>false</c>.</value>
	public bool isLoad { get { return null != sdRoomView; } }
	/// <summary>
	/// ドア画像を取得.
	/// </summary>
	/// <value>The door image.</value>
	public UnityEngine.UI.Image doorImage { get { return null != sdRoomView ? sdRoomView.doorImage : null; } }
	/// <summary>
	/// ドアサイズを取得.
	/// </summary>
	/// <value>The size of the door.</value>
	public Vector2 doorSize
	{
		get
		{
			if (null != sdRoomView && null != sdRoomView.doorImage)
			{
				return sdRoomView.doorImage.rectTransform.sizeDelta;
			}
			return Vector2.zero;
		}
	}
	/// <summary>
	/// ドア位置を取得.
	/// </summary>
	/// <value>The door position.</value>
	public Vector3 doorPosition
	{
		get
		{
			if (null != sdRoomView && null != sdRoomView.doorImage)
			{
				return sdRoomView.doorImage.rectTransform.position;
			}
			return Vector3.zero;
		}
	}
	/// <summary>
	/// ドアローカル位置を取得.
	/// </summary>
	/// <value>The door local position.</value>
	public Vector3 doorLocalPosition
	{
		get
		{
			if (null != sdRoomView && null != sdRoomView.doorImage)
			{
				return sdRoomView.doorImage.rectTransform.localPosition;
			}
			return Vector3.zero;
		}
	}
	/// <summary>
	/// 訪問者を追加.
	/// </summary>
	/// <param name="resident">Resident.</param>
	public virtual void AddVisitor(Resident resident)
	{
		if (null != resident)
		{
			visitorList.Add(resident);
		}
	}
	/// <summary>
	/// 訪問者を外出させる
	/// </summary>
	/// <param name="resident">Resident.</param>
	public virtual void RemoveVisitor(Resident resident)
	{
		if (null != resident)
		{
			visitorList.Remove (resident);
			// A removed visitor is moved to the homecoming list, even when it was not in the
			// visitor list.
			homecomingList.Add (resident);
		}
	}
    /// <summary>
    /// 既に訪問してきているか
    /// </summary>
    /// <param name="charaId">Chara identifier.</param>
    public bool CheckVisitor(int charaId)
    {
        // The null guard makes a missing list count as no visitors rather than throw.
        for (int ii = (null != visitorList ? visitorList.Count : 0), jj = 0; jj < ii; jj++)
        {
            if (charaId != visitorList [jj].charaId) continue;

            return true;
        }

        return false;
    }
    /// <summary>
    /// 全員部屋に訪問しているか
    /// </summary>
    /// <returns><c>true</c>, if visitor was checked, <c>false</c> otherwise.</returns>
    /// <param name="hash">Hash.</param>
    public bool CheckVisitor(HashSet<int> hash)
    {
        // True when every current visitor's id is in the set; an empty visitor list gives true. A
        // null set throws once there is a visitor.
        for (int ii = (null != visitorList ? visitorList.Count : 0), jj = 0; jj < ii; jj++)
        {
            if (!hash.Contains (visitorList [jj].charaId)) {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// 帰宅リストを削除.
    /// </summary>
    /// <param name="resident">Resident.</param>
    public virtual void RemoveHomecoming(Resident resident)
	{
		if (null != homecomingList)
		{
			homecomingList.Remove(resident);
		}
	}
    /// <summary>
    /// Awake.
    /// </summary>
    protected virtual void Awake()
	{
		// The click handler uses slot 1 and the press and release handlers share slot 0, so
		// buttonAction sees down and up while tapAction sees only a completed click.
		this.selectButton.SetBtnInit(OnButton, 1, ButtonComponent.Trigger.OnClick, true);
		this.selectButton.SetBtnInit(OnButtonDown, 0, ButtonComponent.Trigger.OnButtonDown, true);
		this.selectButton.SetBtnInit(OnButtonUp, 0, ButtonComponent.Trigger.OnRelease, true);
	}
	/// <summary>
	/// Update this instance.
	/// </summary>
	protected virtual void Update()
	{
		if (null != resident)
		{
			// A resident who lives here but is staying in another room is not updated by this
			// view.
			if (!resident.IsStayRoom(roomNumber)) return;
			resident.Update();
		}
	}
	/// <summary>
	/// 部屋を活性化
	/// </summary>
	protected virtual void OnEnable()
	{
		if (null != resident)
		{
			// When the room is re-enabled while the resident is out, the outing look is applied
			// again with number 0.
			if (isOuting)
			{
				//外見を戻している
				this.Outing(0);
			}
			else
			{
				resident.CheckSituation();
			}
		}
	}
	/// <summary>
	/// Init the specified action.
	/// </summary>
	/// <param name="action">Action.</param>
	public virtual void Init(Action<ApartmentRoomView> action=null)
	{
		this.tapAction = action;
		// An outing resident always shows the outing sign with the flag on, whatever else is true.
		if (isOuting)
		{
			SetSignborad(outingRoomSprite, true);
		}
		else
		{
			SetSignborad(emptyRoomSprite, null == this.resident);
		}
		// Glitter is only checked at Init; Reset leaves any existing glitter as it is.
		SpawnGlitter();
	}
    /// <summary>
    /// Reset this instance.
    /// </summary>
    public virtual void Reset()
	{
		if (isOuting)
		{
			SetSignborad(outingRoomSprite, true);
		}
		else
		{
			SetSignborad(emptyRoomSprite, null == this.resident);
		}
	}
    /// <summary>
    /// Raises the button event.
    /// </summary>
    public void OnButton()
	{
		if (null != tapAction) tapAction(this);
	}
	/// <summary>
	/// Raises the button down event.
	/// </summary>
	public void OnButtonDown()
	{
		if (null != buttonAction) buttonAction(this, true);
	}
	/// <summary>
	/// Raises the button up event.
	/// </summary>
	public void OnButtonUp()
	{
		if (null != buttonAction) buttonAction(this, false);
	}
    /// <summary>
    /// 部屋に行かせる
    /// </summary>
    /// <param name="newResident">New resident.</param>
    public virtual bool InRoom(Resident newResident)
	{
		if (null == newResident)
		{
			AppDebug.LogWarning("居住させる住人がいません", "Develop");
			return false;
		} 
		// Any current resident is evicted first, so the old resident's living room is cleared
		// before the new one takes it.
		if (null != this.resident)
		{
			OutRoom();
		}
		resident = newResident;
		resident.InRoom(defaultCharaPosition, moveRange, cacheTransform);
		resident.SetLivingRoom(roomNumber);
		// A sleeping resident turns the light off, which makes later sign and curtain calls keep
		// the curtain closed.
		SetLight (!resident.CheckState ("Sleep"));
		SetSignborad(emptyRoomSprite, false);
		return true;
	}
    /// <summary>
    /// 部屋から出さす
    /// </summary>
    /// <param name="charaId">Chara identifier.</param>
    public virtual List<Resident> OutRoom(int charaId = 0)
	{
		if (null == this.resident)
		{
			AppDebug.LogWarning("すでに退去済みです", "Develop");
			return null;
		}
		List<Resident> list = new List<Resident>();
		Resident deleteResident = this.resident;
		// Living room 0 means no room; the list holds the single evicted resident so the return
		// type matches the shared-room override.
		resident.SetLivingRoom(0);
		resident = null;
		SetSignborad(emptyRoomSprite, true);
		list.Add(deleteResident);
		if(null != wishView){
			wishView.ViewWillDisappear();
		}
		return list;
	}
	/// <summary>
	/// 部屋にいる所の外出する所を表示をさせたり
	/// </summary>
	public void Outing(int no = 0)
	{
		if (null != this.resident)
		{
			resident.Outing(no);
		}
		SetSignborad(outingRoomSprite, true);
	}
    /// <summary>
    /// 外出から戻ってきたときの処理
    /// </summary>
    public virtual void Homecoming()
	{
		if (null != resident)
		{
			// Only a resident who is back from outing but still shown at the outing spot is moved
			// back; calling this again does nothing.
			if (!resident.isOuting && resident.dispSpotOuting)
			{
				resident.Homecoming();
				resident.InRoom(defaultCharaPosition, moveRange, cacheTransform);
				resident.ViewWillApper();
				//睡眠状態に差が出ていたら睡眠状態にしたりする
				if (resident.isWaitingSleep != resident.CheckState("Sleep"))
				{
					AppDebug.Log("Change Sleeping State", "Develop");
					resident.Execute ();
				}

				//輝きがあったら削除
				if (isGlitter) {
					glitterView.ViewWillDestroy ();
					glitterView = null;
				}
				bool flag = resident.isInRoom ? false : true;
				SetSignborad (outingRoomSprite, flag);
			}
		}
	}	
	/// <summary>
	/// 強制的に部屋に突っ込む
	/// <remarks>データの整合性のため問題もデータの操作は行っていないので、リストをどうにかするか「Residents」から除外する必要がある</remarks>
	/// </summary>
	/// <param name="newResident">New resident.</param>
	public virtual bool UndoRoom(Resident newResident)
	{
		if (null == newResident)
		{
			AppDebug.LogWarning("居住させる住人がいません", "Develop");
			return false;
		}
		// Unlike InRoom, the previous resident is neither evicted nor given a living room here.
		resident = newResident;
		resident.InRoom(defaultCharaPosition, moveRange, cacheTransform);
		if (resident.IsStayRoom (roomNumber)) {
			SetSignborad(emptyRoomSprite, false);
		} else {
			SetSignborad(emptyRoomSprite, true);
		}
		return true;
	}
    /// <summary>
    /// 部屋アイテムのチェンジ
    /// </summary>
    /// <param name="data">Data.</param>
    public void ChageRoomImage(MstItemData data)
	{
		if (null == data)
		{
			// Null data is treated as interior 0, which the overload maps to resource 1.
			interiorId = 0;
			ChageRoomImage(0);
		}
		else
		{
			interiorId = data.itemId;
			ChageRoomImage(data.resourceId);
		}
	}
	/// <summary>
	/// 部屋アイテムのチェンジ
	/// </summary>
	/// <param name="resourceId">Resource identifier. itemResourceIdと同値</param>
	void ChageRoomImage(int resourceId)
	{
		// Resource ids of 0 or less fall back to resource 1, so a room always has an interior to
		// load.
		if (0 >= resourceId) resourceId = 1;
		// Skips the reload when the resolved resource is already shown; a null interior after
		// resource 1 loads nothing.
		if (this.interiorResourceId == resourceId) return;
		this.interiorResourceId = resourceId;
		LoadRoom(resourceId, false, true);
	}
    /// <summary>
    /// サンプルアイテム用の部屋アイテム
    /// </summary>
    /// <param name="data">Data.</param>
    public void SampleRoomImage(MstItemData data)
	{
		SampleRoomImage(null != data ? data.resourceId : 0);
	}
	/// <summary>
	/// サンプルアイテム用の部屋アイテム
	/// </summary>
	/// <param name="resourceId">Resource identifier.</param>
	public void SampleRoomImage(int resourceId)
	{
		if (0 >= resourceId) resourceId = 1;
		// Unlike ChageRoomImage, the chosen resource is not stored, so ResetRoomImage can later
		// bring back the confirmed interior.
		LoadRoom(resourceId, true, false);
	}
	/// <summary>
	/// 確定部屋画像をセット
	/// </summary>
	/// <param name="itemData">Item data.</param>
	public void FixRoomImage(MstItemData itemData)
	{
		//必要あるかも
		if (this.interiorId != itemData.itemId)
		{
			//リフォームエフェクトを表示
			if (null != this.resident)
			{
				this.resident.ReformRoom();
			}
		}
		//表札を表示
		bool light = false;
		Sprite sprite = null;
		if (null == this.resident)
		{
			light = true;
			sprite = this.emptyRoomSprite;
		}
		else
		{
			if (Cache.user.IsOuting(this.resident.charaId))
			{
				light = true;
				sprite = this.outingRoomSprite;
			}
			else
			{
				light = false;
				sprite = null;
			}
		}
		this.SetSignborad(sprite, light);

		this.interiorId = itemData.itemId;
		// Only stores the resource id and loads nothing; ResetRoomImage does the load later.
		FixRoomImage(itemData.resourceId);
	}
	/// <summary>
	/// 固定部屋画像をセット
	/// </summary>
	/// <param name="resourceId">Resource identifier.</param>
	void FixRoomImage(int resourceId)
	{
		this.interiorResourceId = resourceId;
	}
    /// <summary>
    /// 部屋画像リセット
    /// </summary>
    public void ResetRoomImage()
	{
		// Reloads whatever interiorResourceId holds, without moving the resident.
		LoadRoom(interiorResourceId, false, false);
	}
    /// <summary>
    /// 部屋を出す
    /// </summary>
    /// <param name="resourceId">Resource identifier.</param>
    protected virtual void LoadRoom(int resourceId, bool isSample, bool isReset = true)
	{
		// The id is zero-padded to three digits, so resource 7 becomes SDRoom007.
		string path = string.Format("Prefabs/Apartment/SDRoom/SDRoom{0:D3}", resourceId);
		// The asset bundle must be registered before Load so the prefab can be found in it.
		RegistAssetBunldeCore(resourceId);
		if (null != sdRoomView)
		{
			// The old room is destroyed before the asynchronous load, so doorImage, positions and
			// roomSize read zero or null until the callback runs.
			GameObject.Destroy(sdRoomView.gameObject);
			sdRoomView = null;
		}
		Load<SDRoomView>(path, this.cacheTransform,
			delegate(SDRoomView _view)
			{
				sdRoomView = _view;
				if (null != this.sdRoomView)
				{
			bool light = false;
			Sprite sprite = null;
			if (null == this.resident)
			{
						light = true;
				sprite = this.emptyRoomSprite;
			}
			else
			{
				if (Cache.user.IsOuting(this.resident.charaId))
				{
							light = true;
					sprite = this.outingRoomSprite;
				}
				else
				{
							light = false;
					sprite = null;
					// The resident is put back at the default position only after the new room
					// exists, because that position comes from the new room.
					if (isReset)
					{
						Vector3 pos = this.defaultCharaPosition;
						this.resident.InRoom(pos, this.moveRange, this.cacheTransform);
					}
				}
			}
					if (isSample)
					{
						this.SetSignborad(sprite, light);
						SetCurtain(false);
					}
					else
					{
						this.SetSignborad(sprite, light);
					}
					// Placed first among siblings so cursor, glitter, nameplate and wish views
					// drawn later stay on top of the room.
					this.sdRoomView.transform.SetAsFirstSibling();
					this.sdRoomView.ViewWillApper();
				}
			});
	}
    /// <summary>
    /// 選択外出
    /// </summary>
    /// <param name="flag">If set to <c>true</c> flag.</param>
    public virtual void Selected(bool flag)
	{
		isSelect = flag;
		if (flag)
		{
			// The cursor is loaded once and reused; while the load runs, a second Selected(true)
			// can start another load.
			if (null == cursorView)
			{
				Load<OutingCursorView>("Prefabs/Apartment/Parts/OutingCursorView", this.cacheTransform,
					delegate(OutingCursorView view)
				{
					cursorView = view;
					cursorView.ViewWillApper();
				});
			}
			else
			{
				// Moved last among siblings so the cursor draws above a room that has been loaded
				// again.
				cursorView.rectTransform.SetAsLastSibling();
				cursorView.ViewWillApper();
			}
		}
		else
		{
			if (null != cursorView) cursorView.ViewDidDisappear();
		}
	}
	/// <summary>
	/// カーテンを開閉
	/// </summary>
	/// <returns><c>true</c>, if curtain was set, <c>false</c> otherwise.</returns>
	/// <param name="flag">If set to <c>true</c> flag.</param>
	public virtual bool SetCurtain(bool flag)
	{
		Color color = new Color32(30, 51, 86, 84);
        // An outing resident's room always uses the light tint; the dark tint is for a resident
        // who is home with the light off.
        if (!isOuting && !isLight)
        {
            color = new Color32(0, 0, 0, 145);
        }
		return null != sdRoomView ? sdRoomView.SetCurtain (flag, color) : false;
	}
    /// <summary>
    /// ライトを点灯を開閉
    /// </summary>
    /// <param name="flag">If set to <c>true</c> flag.</param>
    public bool SetLight(bool flag){
        isLight = flag;

        Color color = new Color32(0, 0, 0, 145);
        // The curtain is the light: switching the light off closes the curtain with the dark tint.
        return null != sdRoomView ? sdRoomView.SetCurtain(!flag, color) : false;
    }
    /// <summary>
    /// 表札みたいのをセット
    /// </summary>
    /// <returns><c>true</c>, if signborad was set, <c>false</c> otherwise.</returns>
    public bool SetSignborad(Sprite sprite, bool flag)
	{
        // With the light off the curtain always stays closed, whatever the sign flag says.
        this.SetCurtain (isLight ? flag : true);

		return null != sdRoomView ? sdRoomView.SetSignborad (sprite, flag) : false;
	}
	/// <summary>
	/// リフォームエフェクトをだす
	/// </summary>
	public void SetReformEffect()
	{
		if (null != sdRoomView)
		{
			sdRoomView.SetReformEffect();
		}
	}
	/// <summary>
	/// 着せ替えエフェクトをだす
	/// </summary>
	public void SetChangeClothesEffect()
	{
		if (null != sdRoomView)
		{
			sdRoomView.SetChangeClothesEffect();
		}
	}
    /// <summary>
    /// 部屋リセット
    /// </summary>
    public void ResetRoom()
	{
		//SDキャラが複数にまたがっているのでキャラ位置をセットする必要があるかも
		if (null != sdRoomView)
		{
			sdRoomView.ResetRoom();
		}
		if (null == this.resident) return;
		Vector3 pos = this.defaultCharaPosition;
		// Only reached when the room has a resident.
		this.resident.SetLocalPosition(pos);
		resident.CheckSituation();
		this.resident.isUpdate = true;
	}
    /// <summary>
    /// 部屋にアイテム配置
    /// </summary>
    /// <param name="itemView">Item view.</param>
    public virtual void PutItem(CcnItemDataView itemView)
	{
		if (null != this.gmoItem)
		{
			GameObject.Destroy(this.gmoItem);
		}
		itemData = itemView.item.itemData;
		gmoItem = Syrobex.ObjectManager.Instantiate(itemView.icon, cacheTransform);
		gmoItem.name = "Item";
		GameImageView v = gmoItem.GetComponent<GameImageView>();
		if (null != v)
		{
			// The placed item is shown at three quarters of its icon size, for example 100x80
			// becomes 75x60.
			Vector2 size = new Vector2(v.width * 0.75f, v.height * 0.75f);
			v.SetSize(size);
		}
	}
	/// <summary>
	/// 部屋位置アイテムデータ取得
	/// </summary>
	/// <returns>The item.</returns>
	public virtual MstItemData CheckItem()
	{
		return itemData;
	}
    /// <summary>
    /// 輝きスポーン
    /// </summary>
    public void SpawnGlitter()
	{
		if (null == glitterView)
		{
			// Glitter appears only while the resident is out and the user data has glitter for
			// this room number.
			if(isOuting && Cache.user.IsExistGlitter(this.RoomNumber))
			{
				Load<GlitterView>("Prefabs/Apartment/Parts/Glitter",
					cacheTransform,
					delegate(GlitterView _view)
					{
						this.glitterView = _view;
						if (null != this.glitterView)
						{
							this.glitterView.ViewWillApper();
						}
					});
			}
		}
		else
		{
			if (!isOuting || !Cache.user.IsExistGlitter(this.RoomNumber))
			{
				// A glitter that is playing its pickup effect is not removed here, so the effect
				// can finish.
				if (!this.glitterView.isPlaying)
				{
					this.glitterView.ViewWillDestroy();
					this.glitterView = null;
				}
			}
		}
	}
    /// <summary>
    /// 輝きがあるか
    /// </summary>
    /// <value><c>true</c> if is glitter; otherwise, <c>false</c>.</value>
    public bool isGlitter{
		get{
			return null != this.glitterView && !this.glitterView.isPlaying;
		}
	}
    /// <summary>
    /// 輝き回収
    /// </summary>
    /// <param name="callback">Callback.</param>
    public void RecoveryGlitter(Action callback)
	{
		StartCoroutine(PlayGlitterEffect(callback));
	}
    /// <summary>
    ///  輝きの再生
    /// </summary>
    /// <returns>The glitter effect.</returns>
    /// <param name="callback">Callback.</param>
    private IEnumerator PlayGlitterEffect(Action callback)
	{
		if (null != glitterView)
		{
			this.glitterView.Play();
			while (this.glitterView.isActive)
			{
				// A tap skips the rest of the effect; the view is destroyed and the callback runs
				// either way.
				if (Input.GetMouseButtonDown(0)) break;
				yield return null;
			}
			this.glitterView.ViewWillDestroy();
		}
		// Cleared even when no glitter existed, so the callback always runs.
		this.glitterView = null;
		if (null != callback) callback();
		yield break;
	}
    /// <summary>
    /// 銘板を出す
    /// </summary>
    public void DisplayNamePlate()
	{
		if (null == resident) return;
		MstCharaData charaData = Cache.mst.GetCharaData(resident.charaId);
		if (null == charaData) return;
		if (null == nameplateView)
		{
			Load<NameplateView>("Prefabs/Apartment/Parts/NameplateView", gameObject.transform, 
				delegate(NameplateView _view) {
				nameplateView = _view;
				// Half the room height below the centre puts the plate at the bottom edge of the
				// room, for example -150 for a room 300 high.
				float y = (-(roomSize.y / 2));
				nameplateView.cacheTransform.SetLocalPositionY(y);
				// The plate grows with the apartment scale: a CalcScale result of 0.5 gives scale
				// 1.5.
				nameplateView.cacheTransform.localScale = Vector3.one * (1f + ApartmentManager.CalcScale(1f));
				nameplateView.SetData(charaData.charaName);
			});
		}
		else
		{
			float y = (-(roomSize.y / 2));
			nameplateView.cacheTransform.SetLocalPositionY(y);
			nameplateView.cacheTransform.localScale = Vector3.one * (1f + ApartmentManager.CalcScale(1f));
			nameplateView.SetData(charaData.charaName);
		}
	}
    /// <summary>
    /// 銘板を消す
    /// </summary>
    public void HideNamePlate()
	{
		if (null != nameplateView)
		{
			nameplateView.ViewWillDisappear();
		}
	}
    /// <summary>
    /// アセットバンドル登録
    /// </summary>
    /// <param name="resourceId">Resource identifier.</param>
    protected virtual string RegistAssetBunldeCore(int resourceId)
	{
		string path = string.Format("Prefabs/Apartment/SDRoom/SDRoom{0:D3}", resourceId);
		string unitePath = string.Empty;
		//アセットバンドル設定
		if (null != Syrobex.AssetBundleManager.instance)
		{
			unitePath = string.Format(DEFINE_FILE.ASSET_BUNDLE.SDROOM_ASSET_PATH, resourceId);
			if (Syrobex.AssetBundleManager.instance.IsRegistAssetData(unitePath) == false)
			{
				Syrobex.AssetData assetData = new Syrobex.AssetData(Cache.ASSETBUNDLE_CACHE_TYPE.APARTMENT);
				assetData.fileName = unitePath;
				assetData.bundleName = unitePath;
				assetData.AddContents(path);
				Syrobex.AssetBundleManager.instance.RegistAssetData(assetData);
			}
		}
		return unitePath;
	}
	/// <summary>
	/// ズームレベルに合わせて願い事を更新
	/// </summary>
	/// <param name="lv">Zoom level.</param>
	public void UpdateZoomLevel(AppDefine.ZoomLevel lv)
	{
		if (null == resident)
		{
			if (null != wishView) wishView.ViewWillDisappear();
			return;
		}
		UserCharaData data = resident.myData;
		// A wish bubble is shown only while the resident is home with an active wish; zoom level 2
		// hides it.
		if (data.wish && data.isWish && !resident.isOuting)
		{
			if (AppDefine.ZoomLevel.Level2 == lv)
			{
				if (null != wishView) wishView.ViewWillDisappear();
			}
			else if (null == wishView)
			{
				Load<ApartmentWishView>("Prefabs/Apartment/Parts/WishView", cacheTransform,
					delegate(ApartmentWishView _view)
					{
						wishView = _view;
						// Zoom level 1 is sent as the flag to SetData.
						wishView.SetData(data.wishId, AppDefine.ZoomLevel.Level1 == lv);
						wishView.ViewWillApper();
					});
			}
			else
			{
				wishView.SetData(data.wishId, AppDefine.ZoomLevel.Level1 == lv);
				wishView.ViewWillApper();
			}
		}
		else if (null != wishView)
		{
			wishView.ViewWillDisappear();
		}
	}
	/// <summary>
	/// アセットバンドル登録
	/// </summary>
	/// <returns>The asset bundle path.</returns>
	/// <param name="resourceId">Resource identifier.</param>
	/// <param name="type">Item type.</param>
	public static string RegistAssetBunlde(int resourceId, AppDefine.ITEM_TYPE type)
	{
		string path;
		string unitePath = string.Empty;
		if (AppDefine.ITEM_TYPE.APART_SHAREROOM_INTERIOR == type)
		{
			// Shared-room interiors use the SDSRoom prefabs and asset path; every other type uses
			// the single-room ones.
			path = string.Format("Prefabs/Apartment/SDRoom/SDSRoom{0:D3}", resourceId);
			unitePath = string.Format(DEFINE_FILE.ASSET_BUNDLE.SDSROOM_ASSET_PATH, resourceId);
		}
		else
		{
			path = string.Format("Prefabs/Apartment/SDRoom/SDRoom{0:D3}", resourceId);
			unitePath = string.Format(DEFINE_FILE.ASSET_BUNDLE.SDROOM_ASSET_PATH, resourceId);
		}
		if (null != Syrobex.AssetBundleManager.instance && !Syrobex.AssetBundleManager.instance.IsRegistAssetData(unitePath))
		{
			Syrobex.AssetData assetData = new Syrobex.AssetData(Cache.ASSETBUNDLE_CACHE_TYPE.APARTMENT);
			assetData.fileName = unitePath;
			assetData.bundleName = unitePath;
			assetData.AddContents(path);
			Syrobex.AssetBundleManager.instance.RegistAssetData(assetData);
		}
		return unitePath;
	}
}
