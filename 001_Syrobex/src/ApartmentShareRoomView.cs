using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// シェアアパートの部屋のビュー
/// </summary>
public class ApartmentShareRoomView : ApartmentRoomView
{
	/// <summary>
	/// The path.
	/// </summary>
	string path = string.Empty;
	/// <summary>
	/// 住民.
	/// </summary>
	List<Resident> residentList = new List<Resident>();
    /// <summary>
    /// 無人フラグ.
    /// </summary>
    /// <value><c>true</c> if is empty; otherwise, <c>false</c>.</value>
    public override bool isEmpty { get { return false; } }
    /// <summary>
    /// Update this instance.
    /// </summary>
    protected override void Update(){
		// Visitors are updated here instead of one resident; null entries are skipped.
		for (int ii = this.visitorList.Count, jj = 0; jj < ii; jj++)
		{
			if (null == this.visitorList[jj]) continue;

			this.visitorList[jj].Update();
		}
	}
    /// <summary>
    /// 初期化.
    /// </summary>
    /// <param name="action">Action.</param>
    public override void Init(Action<ApartmentRoomView> action=null)
	{
		this.tapAction = action;
		// The sign flag is on only when the room has no visitors.
		SetSignborad(emptyRoomSprite, 0 >= visitorList.Count);
	}
	
    /// <summary>
    /// 部屋リセット.
    /// </summary>
    public override void Reset()
	{
		// Clears only the resident list; visitors, homecoming and sign are left as they are.
		this.residentList.Clear();
	}
    /// <summary>
    /// 住民引っ越し
    /// </summary>
    /// <param name="newResident">New resident.</param>
    public override bool InRoom(Resident newResident)
	{
		if (null == newResident)
		{
			return false;
		}
		// The list count is passed as a slot index, so each new resident gets the next position;
		// a resident already in the list keeps its own slot and is not added a second time.
		int slotIndex = this.residentList.IndexOf(newResident);
		newResident.InRoom(defaultCharaPosition, moveRange, gameObject.transform, 0 > slotIndex ? this.residentList.Count : slotIndex);
		newResident.SetStayRoom(roomNumber);
		newResident.WaveHands();
		if (!this.residentList.Contains(newResident))
		{
			this.residentList.Add(newResident);
		}
		return true;
	}
    /// <summary>
    /// 住民出す
    /// </summary>
    /// <param name="charaId">Chara identifier.</param>
    public override List<Resident> OutRoom(int charaId = 0)
	{
		List<Resident> newResidentList = new List<Resident>();
		for (int ii = null != this.residentList ? residentList.Count : 0, jj = 0; jj < ii; jj++)
		{
			// charaId 0 takes every resident out; any other id takes out only matching ones.
			if (charaId == 0 || charaId == residentList[jj].charaId)
			{
				newResidentList.Add(residentList[jj]);
			}
		}
		// Removed after the loop so the list is not changed while it is being walked.
		foreach (Resident resident in newResidentList)
		{
			this.residentList.Remove(resident);
		}
		return newResidentList;
	}
    /// <summary>
    /// 帰宅.
    /// </summary>
    public override void Homecoming()
	{
	}

	protected override void LoadRoom(int resourceId, bool isSample, bool isReset = true)
	{
		// Path is kept in the field because RegistAssetBunldeCore reads it, so it must be set
		// before that call.
		this.path = string.Format("Prefabs/Apartment/SDRoom/SDSRoom{0:D3}", resourceId);
		RegistAssetBunldeCore(resourceId);
		if (null != this.sdRoomView)
		{
			// Destroyed at once, unlike the base class, so the old room is gone before the new one
			// is loaded.
			GameObject.DestroyImmediate(this.sdRoomView.gameObject);
			this.sdRoomView = null;
		}
		Load<SDRoomView>(this.path, this.cacheTransform,
			delegate(SDRoomView _view)
			{
				sdRoomView = _view;
				if (null != this.sdRoomView)
				{
					this.SetSignborad(this.emptyRoomSprite, 0 >= visitorList.Count);
					this.sdRoomView.ViewWillApper();
				}
			});
	}

	/// <summary>
	/// 訪問者を追加
	/// </summary>
	/// <param name="resident">Resident.</param>
	public override void AddVisitor(Resident resident)
	{
		base.AddVisitor(resident);
		SetCurtain(false);
	}
	/// <summary>
	/// 訪問者を外出させる
	/// </summary>
	/// <param name="resident">Resident.</param>
	public override void RemoveVisitor(Resident resident)
	{
		base.RemoveVisitor(resident);
		if (0 >= visitorList.Count)
		{
			SetCurtain(true);
		}
	}
    /// <summary>
    /// 帰宅客を削除.
    /// </summary>
    /// <param name="resident">Resident.</param>
    public override void RemoveHomecoming(Resident resident)
	{
		base.RemoveHomecoming(resident);
		if (0 >= visitorList.Count)
		{
			SetCurtain(true);
		}
	}
    /// <summary>
    /// カーテンをかけたり開けたり
    /// </summary>
    /// <returns><c>true</c>, if curtain was set, <c>false</c> otherwise.</returns>
    /// <param name="flag">If set to <c>true</c> flag.</param>
    public override bool SetCurtain(bool flag)
	{
		// Ignores the flag and always opens the curtain with black, so shared rooms never show a
		// closed curtain.
		return null != sdRoomView ? sdRoomView.SetCurtain (false, Color.black) : false;
	}
    /// <summary>
    /// アセットバンドル登録
    /// </summary>
    /// <param name="resourceId">Resource identifier.</param>
    protected override string RegistAssetBunldeCore(int resourceId)
	{
		string unitePath = string.Empty;
		//アセットバンドル設定
		if (null != Syrobex.AssetBundleManager.instance)
		{
			unitePath = string.Format(DEFINE_FILE.ASSET_BUNDLE.SDSROOM_ASSET_PATH, resourceId);
			if (Syrobex.AssetBundleManager.instance.IsRegistAssetData(unitePath) == false)
			{
				Syrobex.AssetData assetData = new Syrobex.AssetData(Cache.ASSETBUNDLE_CACHE_TYPE.APARTMENT);
				assetData.fileName = unitePath;
				assetData.bundleName = unitePath;
				assetData.AddContents(this.path);
				Syrobex.AssetBundleManager.instance.RegistAssetData(assetData);
			}
		}
		return unitePath;
	}
}
