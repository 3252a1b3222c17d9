/*
 * Shows one character's friendships. SetData reads the user's friendship records for that
 * character and sorts them by the partners' master order. Each time the view appears, the sorted
 * list goes to a scroll list, which creates one CharaFriendshipListView row per record and fills
 * it through InitItemDataView.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Syrobex;
using DISPLAYNAME = DisplayNameAttribute;

public class CharaProfileFriendshipView : CharaProfileContentView
{
	[SerializeField]
	private DataViewListScrollComponent itemDataViewList;

	private List<UserCharaFriendship> list = new List<UserCharaFriendship>();

	private void Awake()
	{
		this.InitSetting();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	private void InitSetting()
	{
		this.displayed = false; // 表示フラグ
		this.isReady = false;   // 読込中フラグ
		this.isDestory = false;
		this.isAutoInActive = true;
	}

	/// <summary>
	/// キャラ情報をセット
	/// </summary>
	public override void SetData(MstCharaData data, bool isDebug = false)
	{
		//友好度を取ってくる。
		this.list = Cache.user.GetUserCharaFriendshipList(data.charaId);
		// 相手キャラの並び順の昇順
		this.list.Sort((a, b) => {
			var ap = Cache.mst.GetCharaData(a.partnerCharaId);
			var bp = Cache.mst.GetCharaData(b.partnerCharaId);
			// Partners are ordered by orderNo: for example, 3 against 5 gives -2 and puts the
			// first one earlier. If either partner has no master data, their ids are compared
			// instead.
			if(ap != null && bp != null)
			{
				return ap.orderNo - bp.orderNo;
			}
			else
			{
				return a.partnerCharaId - b.partnerCharaId;
			}
		});
	}

	protected override void ViewActionWillApper()
	{
		// Rows are rebuilt on every appearance from the list sorted in the last SetData call.
		this.MakeItemViewList(this.list);
		base.ViewActionWillApper();
	}

	protected override void ViewActionWillDisappear()
	{
		this.ViewDidDisappear();
	}

	/// <summary>
	/// リストビュー作成
	/// </summary>
	protected void MakeItemViewList<T>(List<T> list)
		where T : class
	{
		if (null != this.itemDataViewList)
		{
			string prefabPath = "Prefabs/Common/Parts/CharaFriendshipListView";

			itemDataViewList.InitData(list, prefabPath, this.InitItemDataView);
		}
	}

	/// <summary>
	/// リストビューの初期化をする
	/// </summary>
	protected void InitItemDataView(PrefabBehaviour prefabComponent, object data)
	{
		UserCharaFriendship id = data as UserCharaFriendship;
		// Each row also gets the reverse record, the partner's friendship toward this character,
		// which is looked up with the two ids swapped.
		UserCharaFriendship ID = Cache.user.GetUserCharaFriendshipData(id.partnerCharaId, id.charaId);
		CharaFriendshipListView view = prefabComponent as CharaFriendshipListView;
		view.InitDataListView(id, ID);
		view.ViewWillApper();
	}
}
