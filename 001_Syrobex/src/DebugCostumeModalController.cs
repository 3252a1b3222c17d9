/*
 * A debug modal that lists costume master data in a scroll list, filtered by character through the
 * shared sort/filter modal. Tapping an entry opens a detail panel that loads two SD character
 * views, one turned right, plus an actor image, and lets a motion set drive both SD animators in
 * step. The chosen set's MotionData keeps its own index and last motion. The modal keeps the
 * current set and the animator controller captured when both SD views finish loading. Closing the
 * detail destroys the loaded views and unloads unused assets, so the next open starts from
 * nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DebugCostumeModalController : ModalController
{

	[SerializeField]
	[DisplayName("ソート&フィルターボタン")]
	private ButtonComponent btnSortFilterButton = null;

	[SerializeField]
	private DataViewListScrollComponent itemDataViewList = null;

	//----------------------------------
	// 衣装詳細用
	[SerializeField]
	private GameObject gmoCosDetailRoot;

	[SerializeField]
	private GameObject gmoSdLoading;

	[SerializeField]
	private Transform sdRoot;

	private SDCharaView sdCharaView;

	[SerializeField]
	private Transform sdRoot_r;

	private SDCharaView sdCharaView_r;

	[SerializeField]
	private Transform actorRoot;

	private CharaImageView actorView;

	[SerializeField]
	private GameObject gmoActorLoading;

	[SerializeField]
	private ButtonComponent detailCloseButton;

	private AppDefine.SortFilter.Card sortFilterStruct;

	/// <summary>
	/// One serialized motion set with its select button and its list of motions. It drives the left
	/// and right SD views together, and remembers the last motion applied so that motion's bool
	/// parameters can be reversed before the next one is set.
	/// </summary>
	[Serializable]
	private class MotionData
	{
		public ButtonComponent mButton = null;
		public MotionAnimData[] motionList = null;

		private Text txtMotionName = null;
		public GameObject gmoSelect = null;

		private SDCharaView sdCharaL = null;
		private SDCharaView sdCharaR = null;

		private int nowMotionIdx = 0;

		private MotionAnimData preMotion = null;

		/// <summary>
		/// Binds the set to the current pair of views and the shared label, then applies the first
		/// motion and shows this set's selection marker. It must be called again after new views
		/// are loaded, because it keeps references to the views.
		/// </summary>
		public void InitMotion(SDCharaView charaViewL, SDCharaView charaViewR, Text motionName)
		{
			this.sdCharaL = charaViewL;
			this.sdCharaR = charaViewR;
			this.txtMotionName = motionName;

			// Cleared before the first SetMotion, so nothing is undone for the previous set, while
			// the motion just applied is remembered and its bools are reversed on the next step.
			this.preMotion = null;

			this.nowMotionIdx = 0;
			this.SetMotion(this.nowMotionIdx);
			this.gmoSelect.SafeActive(true);
		}

		/// <summary>
		/// Only hides this set's marker; the animator state it set is left as it is.
		/// </summary>
		public void Changed()
		{
			this.gmoSelect.SafeActive(false);
		}

		/// <summary>
		/// Wraps around: with 3 motions, Next from index 2 goes to 0.
		/// </summary>
		public void Next()
		{
			this.nowMotionIdx++;
			if (this.nowMotionIdx >= this.motionList.Length)
			{
				this.nowMotionIdx = 0;
			}
			this.SetMotion(this.nowMotionIdx);
		}

		/// <summary>
		/// Wraps the other way: with 3 motions, Back from index 0 goes to 2.
		/// </summary>
		public void Back()
		{
			this.nowMotionIdx--;
			if (this.nowMotionIdx < 0)
			{
				this.nowMotionIdx = this.motionList.Length - 1;
			}
			this.SetMotion(this.nowMotionIdx);
		}

		/// <summary>
		/// The bounds check skips the call when the index is past the end of the list, for example
		/// when the list is empty. Both views get the same controller first, so the parameters
		/// below are set on the new animator.
		/// </summary>
		private void SetMotion(int index)
		{
			if (this.motionList.Length > index)
			{
				var save = this.motionList[index];

				this.txtMotionName.SetLabel(save.motionName);
				this.sdCharaL.ChangeAnimator(save.motionAnimCtrl);
				this.sdCharaR.ChangeAnimator(save.motionAnimCtrl);

				// Only BOOL settings of the previous motion are undone. The parsed value is
				// inverted, so "true" is written back as false. A value that fails to parse counts
				// as false and is written back as true. INTEGER and TRIGGER settings are not
				// reverted.
				if (null != this.preMotion)
				{
					foreach (var setting in this.preMotion.animSettings)
					{
						switch (setting.animType)
						{
							case MotionAnimData.ANIM_TYPE.BOOL:
								bool setBool = false;
								bool.TryParse(setting.animValue, out setBool);
								this.sdCharaL.animator.SetBool(setting.animKey, !setBool);
								this.sdCharaR.animator.SetBool(setting.animKey, !setBool);
								break;
						}
					}
				}

				// Each value is parsed from text. A BOOL that fails to parse becomes false and an
				// INTEGER that fails becomes 0. A TRIGGER uses only its key and ignores the value.
				foreach (var setting in save.animSettings)
				{
					switch (setting.animType)
					{
						case MotionAnimData.ANIM_TYPE.BOOL:
							bool setBool = false;
							bool.TryParse(setting.animValue, out setBool);
							this.sdCharaL.animator.SetBool(setting.animKey, setBool);
							this.sdCharaR.animator.SetBool(setting.animKey, setBool);
							break;

						case MotionAnimData.ANIM_TYPE.INTEGER:
							int setInt = 0;
							int.TryParse(setting.animValue, out setInt);
							this.sdCharaL.animator.SetInteger(setting.animKey, setInt);
							this.sdCharaR.animator.SetInteger(setting.animKey, setInt);
							break;

						case MotionAnimData.ANIM_TYPE.TRIGGER:
							this.sdCharaL.animator.SetTrigger(setting.animKey);
							this.sdCharaR.animator.SetTrigger(setting.animKey);
							break;
					}
				}

				if (save.isSetPetState)
				{
					this.sdCharaL.SetPetState(save.setPetState);
					this.sdCharaR.SetPetState(save.setPetState);
				}

				// Remembered only when a motion was actually applied, so a skipped index leaves
				// the earlier motion as the one to undo.
				this.preMotion = save;
			}
		}
	}

	/// <summary>
	/// One motion entry, set in the inspector: the label shown, the controller swapped in, the
	/// parameter settings applied after the swap, and an optional pet state applied only when
	/// isSetPetState is true.
	/// </summary>
	[Serializable]
	private class MotionAnimData
	{
		public enum ANIM_TYPE
		{
			BOOL,
			TRIGGER,
			INTEGER
		}

		[Serializable]
		public class AnimSetting
		{
			public ANIM_TYPE animType;
			public string animKey;
			public string animValue;
		}

		public string motionName;
		public RuntimeAnimatorController motionAnimCtrl;
		public AnimSetting[] animSettings;
		public bool isSetPetState;
		public Syrobex.MotionSetting.PET_STATE setPetState;
	}


	[SerializeField]
	private MotionData otherMotionList;
	[SerializeField]
	private MotionData macaronMotionList;
	[SerializeField]
	private MotionData growthMotionList;
	[SerializeField]
	private MotionData sugorokuMotionList;

	/// <summary>
	/// The set most recently started by InitMotion. The next, back and reset buttons act on it, and
	/// they do nothing while it is null.
	/// </summary>
	private MotionData nowMotionData = null;

	[SerializeField]
	private Text txtMotionName;
	[SerializeField]
	private ButtonComponent btnMotionNext;
	[SerializeField]
	private ButtonComponent btnMotionBack;
	[SerializeField]
	private ButtonComponent btnMotionOff;

	/// <summary>
	/// Captured from the left SD view before any motion set changes it, so the reset button can
	/// restore the prefab's own controller.
	/// </summary>
	private RuntimeAnimatorController defaultAnimCtrl = null;

	//-------------------------------------

	protected override void ViewActionPrep()
	{
		this.txtTitle.SetLabel(string.Empty);

		if (this.btnSortFilterButton != null)
		{
			this.btnSortFilterButton.BtnInit(CreateSortFilterModal);
		}

		// The initial list uses the group and character filters stored in the user key-value
		// store.
		this.sortFilterStruct.group = AppKvsManager.user.TalentGroupFilter;
		this.sortFilterStruct.charaList = AppKvsManager.user.TalentCharaFilter;

		var cardDict = this.CharaFilterCheck(this.sortFilterStruct);
		// Orders by charaId, then by resourceId. For example, (chara 2, res 7) comes before (chara
		// 2, res 9), which comes before (chara 5, res 1).
		cardDict.Sort((a, b) =>
		{
			if (a.charaId == b.charaId)
			{
				return a.resourceId - b.resourceId;
			}
			else
			{
				return a.charaId - b.charaId;
			}
		});
		this.MakeItemViewList(cardDict);

		// Starts with the detail panel hidden and no loaded views, so OnSdViewsLoaded waits for a
		// fresh pair.
		this.CloseCostumeDetail();
		this.detailCloseButton.SetBtnInit(this.CloseCostumeDetail);
		this.btnMotionNext.SetBtnInit(this.OnPushNextMotion);
		this.btnMotionBack.SetBtnInit(this.OnPushBackMotion);
		this.btnMotionOff.SetBtnInit(this.OnPushResetMotion);

		// Each set's button switches the shared motion controls to that set, using the views
		// already loaded.
		if (null != this.macaronMotionList)
		{
			this.macaronMotionList.mButton.SetBtnInit(() => { this.InitMotion(this.macaronMotionList); });
		}
		if (null != this.sugorokuMotionList)
		{
			this.sugorokuMotionList.mButton.SetBtnInit(() => { this.InitMotion(this.sugorokuMotionList); });
		}
		if (null != this.growthMotionList)
		{
			this.growthMotionList.mButton.SetBtnInit(() => { this.InitMotion(this.growthMotionList); });
		}
		if (null != this.otherMotionList)
		{
			this.otherMotionList.mButton.SetBtnInit(() => { this.InitMotion(this.otherMotionList); });
		}

		base.ViewActionPrep();
	}

	/// <summary>
	/// Rebuilds the scroll list from the given items. Each item gets a DebugCostumeImageView
	/// prefab, which InitItemDataView fills in.
	/// </summary>
	protected void MakeItemViewList<T>(List<T> list) where T : class
	{
		if (this.itemDataViewList != null)
		{
			var pyhsicalName = "Prefabs/Modal/Debug/DebugCostumeImageView";
			this.itemDataViewList.InitData(list, pyhsicalName, this.InitItemDataView);
		}
	}

	/// <summary>
	/// Runs for each list cell. The data is expected to be an MstCostumeData, and tapping the cell
	/// opens its detail through OnItemButton.
	/// </summary>
	protected void InitItemDataView(PrefabBehaviour prefabComponent, System.Object data)
	{
		var view = prefabComponent as DebugCostumeImageView;
		view.SetData(data as MstCostumeData, this.OnItemButton);
		view.ViewWillApper(null);
	}

	public void EndEdit(InputField field)
	{
		AppDebug.Log(field.text);
	}

	//-------------------------------------
	//ソートフィルターボタン
	//-------------------------------------
	private void CreateSortFilterModal()
	{
		AppDefine.CARD_SORT[] sorts = new AppDefine.CARD_SORT[0];

		//フィルターリストの作成
		CardFilterGroup.Element byGroup = CardFilterGroup.Element.Group;
		CardFilterGroup.Element byChara = CardFilterGroup.Element.Chara;
		var filters = new CardFilterGroup.Element[] { byGroup, byChara };

		ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/SortFilterModal"), true,
		ctrl =>
		{
			var controller = ctrl as CardSortFilterModalController;
			if (null != controller)
			{
				//ソートフィルター設定
				controller.ButtonSetting(sorts, filters);

				// Filter
				var workSortFilterStruct = new AppDefine.SortFilter.Card();
				workSortFilterStruct.group = AppKvsManager.user.TalentGroupFilter;
				workSortFilterStruct.charaList = AppKvsManager.user.TalentCharaFilter;
				//set to Modal
				controller.SetData(workSortFilterStruct, this.FilterUpdate, 5);
			}
		});
	}

	//フィルター選択時の更新
	private void FilterUpdate(AppDefine.SortFilter.Card workSortFilterStruct)
	{
		if (sortFilterStruct.EqualParam(workSortFilterStruct))
		{
			// フィルター値に変更が無いので更新しない.
			return;
		}
		sortFilterStruct = workSortFilterStruct;

		// KVSは各フィルタリング毎に更新する
		AppKvsManager.user.TalentSelectListSortType = workSortFilterStruct.sortId;
		AppKvsManager.user.TalentSelectListFilterAttriRareBit = workSortFilterStruct.attrRare;
		AppKvsManager.user.TalentGroupFilter = workSortFilterStruct.group;
		AppKvsManager.user.TalentCharaFilter = workSortFilterStruct.charaList;

		var cardDict = this.CharaFilterCheck(workSortFilterStruct);
		this.MakeItemViewList(cardDict);
	}

	//-------------------------------------
	//キャラクターフィルター
	private List<MstCostumeData> CharaFilterCheck(AppDefine.SortFilter.Card workSortFilterStruct)
	{
		var costumeDict = new List<MstCostumeData>();
		foreach (var mstCostume in Cache.mst.costume.Values)
		{
			// フィルターリストに無いキャラの衣装を登録する
			if (workSortFilterStruct.charaList.Contains(mstCostume.charaId) == false)
			{
				costumeDict.Add(mstCostume);
			}
		}

		return costumeDict;
	}

	private void OnItemButton(DebugCostumeImageView view)
	{
		this.ShowCostumeDetail(view.mstItem);
	}

	/// <summary>
	/// Starts three loads at once. Both SD loads hide the same loading indicator, so the first to
	/// finish hides it. Only the SD loads lead on to motion setup, and only after both have
	/// finished.
	/// </summary>
	private void ShowCostumeDetail(MstCostumeData costume)
	{
		this.gmoCosDetailRoot.SafeActive(true);

		this.gmoSdLoading.SafeActive(true);
		this.gmoActorLoading.SafeActive(true);


		//SDロード
		PrefabBehaviour.Load<SDCharaView>(costume.sdCharaPrefabPath, sdRoot, (SDCharaView _view) =>
		{
			this.gmoSdLoading.SafeActive(false);
			if (_view != null)
			{
				// Both SD views are set up the same way on the "Modal" layer; the right one is
				// also turned with TurnRight so the pair face each other.
				_view.InitSDChara(0, string.Empty, LayerMask.NameToLayer("Modal"), false);
				_view.ViewWillApper(null);

				this.sdCharaView = _view;
				this.OnSdViewsLoaded();
			}
		});

		PrefabBehaviour.Load<SDCharaView>(costume.sdCharaPrefabPath, sdRoot_r, (SDCharaView _view) =>
		{
			this.gmoSdLoading.SafeActive(false);
			if (_view != null)
			{
				_view.InitSDChara(0, string.Empty, LayerMask.NameToLayer("Modal"), false);
				_view.TurnRight(true);
				_view.ViewWillApper(null);

				this.sdCharaView_r = _view;

				this.OnSdViewsLoaded();
			}
		});

		// アクター画像ロード
		PrefabBehaviour.Load<CharaImageView>(costume.charaPrefabPath, actorRoot, (CharaImageView _view) =>
		{
			this.gmoActorLoading.SafeActive(false);
			if (_view != null)
			{
				_view.ViewWillApper(null);

				this.actorView = _view;
			}
		});

	}

	/// <summary>
	/// Runs from both SD load callbacks; acts only once both views are loaded.
	/// </summary>
	private void OnSdViewsLoaded()
	{
		// The view references are cleared by CloseCostumeDetail, so this guard holds back until
		// both views of the current open have loaded.
		if (this.sdCharaView == null || this.sdCharaView_r == null)
		{
			return;
		}
		// Read before InitMotion swaps the controller. Reading it afterwards would store the
		// macaron set's controller as the default.
		this.defaultAnimCtrl = this.sdCharaView.animator.runtimeAnimatorController;

		this.InitMotion(this.macaronMotionList);
	}

	/// <summary>
	/// Destroys the views and clears their references so late motion calls and the next open don't
	/// reuse them. The actor view is also given ViewWillDestroy. Unused assets are unloaded only
	/// after the objects are destroyed, so their resources can be freed.
	/// </summary>
	private void CloseCostumeDetail()
	{
		this.gmoCosDetailRoot.SafeActive(false);
		if (this.sdCharaView != null)
		{
			Destroy(this.sdCharaView.gameObject);
			this.sdCharaView = null;
		}
		if (this.sdCharaView_r != null)
		{
			Destroy(this.sdCharaView_r.gameObject);
			this.sdCharaView_r = null;
		}
		if (this.actorView != null)
		{
			this.actorView.ViewWillDestroy();
			Destroy(this.actorView.gameObject);
			this.actorView = null;
		}

		//アクターリソースアンロード
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Hides the marker of the previously active set before the new set takes over the label and
	/// both views.
	/// </summary>
	private void InitMotion(MotionData motionData)
	{
		if (null != this.nowMotionData)
		{
			this.nowMotionData.Changed();
		}	
		this.nowMotionData = motionData;

		this.nowMotionData.InitMotion(this.sdCharaView, this.sdCharaView_r, this.txtMotionName);
	}

	private void OnPushNextMotion()
	{
		if (null != this.nowMotionData)
		{
			this.nowMotionData.Next();
		}
	}

	private void OnPushBackMotion()
	{
		if (null != this.nowMotionData)
		{
			this.nowMotionData.Back();
		}
	}

	/// <summary>
	/// Hides the set's marker and puts back the captured default controller on both views.
	/// nowMotionData stays set, so Next or Back still steps from its last index.
	/// </summary>
	private void OnPushResetMotion()
	{
		if (null != this.nowMotionData)
		{
			this.nowMotionData.Changed();
		}
		this.sdCharaView.ChangeAnimator(this.defaultAnimCtrl);
		this.sdCharaView_r.ChangeAnimator(this.defaultAnimCtrl);
	}
}
