/*
 * Lets the user pick a costume for the character shown in a dormitory room and sends the choice to
 * the server. ViewActionPrep takes that character from the panel argument, lists the user's
 * costumes that belong to it and loads the previews for its current costume. Tapping a row moves
 * the selection, stores that costume and plays the curtain animation. The decide button posts
 * charaId and costumeId, then goes back once the request succeeds.
 */
using UnityEngine;
using Syrobex;
using UnityEngine.UI;
using System.Collections.Generic;
using DISPLAYNAME = DisplayNameAttribute;

/// <summary>
/// 寮の衣装変更
/// </summary>
public class CostumeChangePanelController : PanelController
{
	#region Serialize Fields
	[SerializeField]
	[DISPLAYNAME("costumeを表示するscroll view")]
	private DataViewListScrollComponent costumeViewList;

	[SerializeField]
	[DISPLAYNAME("SDキャラ")]
	private Transform sdCharaTransform;

	[SerializeField]
	[DISPLAYNAME("キャライラスト")]
	private Transform charaTransform;

	[SerializeField]
	[DISPLAYNAME("カーテン動画")]
	private Animator curtainAnimator;

	[SerializeField]
	[DISPLAYNAME("決定ボタン")]
	private ButtonComponent btnOK;
	#endregion

	#region private fields
	/// <summary>sdキャラ</summary>
	private SDCharaView sdCharaCostume;

	/// <summary>キャライラスト</summary>
	private CharaImageView charaCostume;

	/// <summary>部屋画面のキャラ</summary>
	private UserCharaData inRoomeCharaData;

	/// <summary>衣装情報一覧</summary>
	private List<UserCostumeData> costumes = new List<UserCostumeData>();

	/// <summary>選択している衣装のマスター</summary>
	private MstCostumeData costumeData;

	/// <summary>選択しているキャラのビュー</summary>
	private CostumeListView selItemView;

	/// <summary>カーテンを開く動画の名前</summary>
	private const string SHOW_CURTAIN = "Down";
	#endregion
	/// <summary>初期設定</summary>
	protected override void ViewActionPrep()
	{
		// Binding happens before the argument check, so it still runs when the argument is missing
		// and the rest of the preparation, including base.ViewActionPrep, is skipped.
		btnOK.SetBtnInit(OnDecideButton);

		inRoomeCharaData = GetArgument<UserCharaData>();
		if (this.inRoomeCharaData == null)
			return;

		this.costumeData = this.inRoomeCharaData.costumeData;

		// 持ってる衣装を入れる
		foreach (var costume in Cache.user.itemCostume)
		{
			// Only costume items whose master entry belongs to this character are listed.
			if (Cache.mst.costume[costume.Value.itemId].charaId.Equals(this.inRoomeCharaData.charaId))
			{
				this.costumes.Add(costume.Value);
			}
		}

		// 持っている服を作成
		costumeViewList.InitData(costumes, "Prefabs/Apartment/Parts/CostumeListView", SetCostumeListView);

		// Builds the preview images from the costume the character wears now.
		this.SelectCostume();

		base.ViewActionPrep();
	}

	/// <summary>衣装リストのビューの初期化</summary>
	/// <param name="prefabComponent">自分</param>
	/// <param name="data">衣装データ</param>
	private void SetCostumeListView(PrefabBehaviour prefabComponent, object data)
	{
		CostumeListView view = prefabComponent as CostumeListView;

		var userCostumeData = data as UserCostumeData;
		var isSelect = false;
		if(userCostumeData != null)
		{
			// A row starts selected when its costume matches the one the character wears now.
			if(this.inRoomeCharaData.costumeId == userCostumeData.cosData.costumeId)
			{
				isSelect = true;
			}
			else
			{
				isSelect = false ;
			}
		}

		view.Init(userCostumeData, isSelect, CostumeSelected);

		if(this.inRoomeCharaData.costumeData.costumeId == userCostumeData.cosData.costumeId)
		{
			// The matching row is remembered so that ViewActionWillApper can highlight it and
			// CostumeSelected can clear it later.
			this.selItemView = view;
		}

		view.ViewWillApper();
	}

	protected override void ViewActionWillApper()
	{
		if (null != this.selItemView)
		{
			this.selItemView.Selected(flag: true);
		}
		base.ViewActionWillApper();
	}
#region UnityMethod
	protected override void Update()
	{
		base.Update();

		// The scroll list is refreshed each time the left mouse button is released.
		if (Input.GetMouseButtonUp(0) && this.costumeViewList != null)
		{
			this.costumeViewList.ViewUpdate();
		}
	}
#endregion

#region event
/// <summary>衣装選択</summary>
/// <param name="view">選択した衣装のビュー</param>
	public void CostumeSelected(CostumeListView view)
	{
		// 条件を満たずしてない時
		if (view == null || this.curtainAnimator.GetCurrentAnimatorStateInfo(0).IsName(SHOW_CURTAIN))
		{
			// Taps that arrive while layer 0 of the curtain animator is in the Down state are
			// dropped, so a new pick cannot start during the curtain.
			return;
		}

		// Tapping the row that is already selected changes nothing.
		if (!view.isSelect)
		{
			if (null != this.selItemView)
			{
				this.selItemView.Selected(flag: false);
			}

			view.Selected(true);
			this.selItemView = view;
			// The stored costume is what OnDecideButton sends and what SelectCostume builds its
			// images from.
			this.costumeData = view.itemData;

			// カーテンの演出
			if (null != this.curtainAnimator)
			{
				this.curtainAnimator.Play(SHOW_CURTAIN);
			}
		}
	}
#endregion

#region private methods
	/// <summary>
	/// イラストを作る
	/// </summary>
	public void SelectCostume()
	{
		if (this.costumeData == null)
		{
			return;
		}

		// Earlier previews are destroyed first, so each call leaves only one SD character and one
		// illustration.
		if (null != this.sdCharaCostume)
		{
			Destroy(this.sdCharaCostume.gameObject);
			this.sdCharaCostume = null;
		}

		string path = this.costumeData.sdCharaPrefabPath;
		// The SD character is optional and an empty path skips it. The illustration is loaded on
		// every call that gets past the null check.
		if (!string.IsNullOrEmpty(path))
		{
			// Previews are positioned inside the load callback, because the load delivers its
			// result there.
			PrefabBehaviour.Load<SDCharaView>(path, this.sdCharaTransform, (_view) =>
			{
				if (null != _view)
				{
					this.sdCharaCostume = _view;
					this.sdCharaCostume.InitSDChara(0, UtilUnitySettingReader.GetSortingLayerName(UtilUnitySettingReader.SortingLayers.Default), -1, false);
					this.sdCharaCostume.transform.localPosition = new Vector3(0, -85, 0);
					this.sdCharaCostume.ViewWillApper();
				}
			});
		}

		if (null != this.charaCostume)
		{
			Destroy(this.charaCostume.gameObject);
			this.charaCostume = null;
		}

		string charaPath = this.costumeData.charaPrefabPath;
		PrefabBehaviour.Load<CharaImageView>(charaPath, this.charaTransform, (_view) =>
		{
			this.charaCostume = _view;
			if (null != this.charaCostume)
			{
				this.charaCostume.transform.SetParent(this.charaTransform);
				this.charaCostume.transform.SetLocalPositionY(50f);
				this.charaCostume.transform.localScale = Vector3.one * 1f;
				this.charaCostume.ViewWillApper();
			}
		});
	}
#endregion

#region セーブデータ送信
	/// <summary>部屋に持ってくキャラの変更</summary>
	public void OnDecideButton()
	{
		AppDebug.Log("OnDecideButton", "Develop");
		var param = new Dictionary<object, object>() {
			{ "charaId", this.inRoomeCharaData.charaId },
			{ "costumeId", this.costumeData.costumeId },
		};
		RequestApiAccess("chara/costume/change", param, this.OnSuccessCostumeChanged);
	}

	/// <summary>
	/// 送信に成功したら
	/// </summary>
	private void OnSuccessCostumeChanged(ServerAccess access, AppData data)
	{
		// A successful request closes this panel by returning to the previous screen.
		base.OnBack();
	}
#endregion
}
