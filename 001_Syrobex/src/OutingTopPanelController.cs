/*
 * Runs the panel where the player picks two characters for an outing. On preparation it turns off
 * the apartment camera, sets the default help text and loads or refreshes the friendship view. On
 * appearing it builds the character group lists once; every list shares one selection checker
 * capped at two. Each selection change calls SetFriendshipCharaData, which updates the friendship
 * pair and the special-story badges. The decide button opens the outing map with both character
 * ids, or shows a message when fewer than two are chosen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Syrobex;

public class OutingTopPanelController : PanelController
{
	// リソース配置場所
	[SerializeField]
	[DisplayName("背景")]
	private GameImageView imgBg = null;

	[SerializeField]
	[DisplayName("決定ボタン")]
	private ButtonComponent decideButton = null;
	[SerializeField]
	[DisplayName("キャンセルボタン")]
	private ButtonComponent cancelButton = null;
	[SerializeField]
	[DisplayName("ヘルプ")]
	private GameObject gmoHelp = null;
	private Text helpText = null;

	public GameObject usagi;

	[SerializeField]
	[DisplayName("友好度表示位置")]
	private Transform rootFriendship = null;

	[SerializeField]
	private Transform trnGroupRoot = null;

	/// <summary>
	/// One checker is shared by every group list, so the two-pick limit and the selection order
	/// span all groups together.
	/// </summary>
	private SelectIconNumber.NumberChecker numberChecker = new SelectIconNumber.NumberChecker();

	private Action<List<MstCharaData>> decideAction;

	private FriendshipView friendshipView = null; 

	private List<OutingGroupCharaList> groupCharaList = new List<OutingGroupCharaList>();

	private const int MAX_SELECT = 2;

	private IEnumerator timerCoroutine = null;
	/// <summary>
	/// Once set, later appearances only refresh friendship and badges instead of loading the group
	/// lists again.
	/// </summary>
	private bool createGroupList;

	// Use this for initialization
	void Awake () 
	{
		decideButton.SetBtnInit(OnDecideButton);
		cancelButton.SetBtnInit(OnCancelButton);

		helpText = gmoHelp.SafeGetComponentInChildren<Text>();

		createGroupList = false;
	}

	protected override void AddPreloadResource (ref ResourceDownLoad downloader)
	{
		downloader.AddImage("drama/story_bg.png", true);
	}
	
	protected override void ViewActionInstantiate()
	{
		// 画像の配置
		imgBg.LoadImageName("drama/story_bg.png");

		base.ViewActionInstantiate();
	}

	protected override void ViewActionPrep ()
	{
		ContentsBehaviour<ApartmentManager>.Instance.DisableCamera();

		// メッセージ設定
		helpText.SetLabel(AppTextData.GetText("Apartment", 3001));

		// 友好度の表示
		if(null == friendshipView)
		{
			// The view is stored and initialised inside the load callback, because it is only
			// known once the load completes.
			PrefabBehaviour.Load<FriendshipView>(AppPath.ResourcePrefabs + "Common/Parts/FriendshipView", rootFriendship, (FriendshipView _view)=>{
				_view.cacheTransform.AddLocalPositionY(-6);
				friendshipView = _view;
				if(null != friendshipView)
				{
					friendshipView.SetData();
					friendshipView.ViewWillApper();
				}
			});
		}
		// When the panel is prepared again after the view exists, this refreshes it without
		// reloading.
		if(null != friendshipView)
		{
			friendshipView.SetData();
			friendshipView.ViewWillApper();
		}

		// 家事ボタンは使用不可にする
		usagi.SetActive(false);

		ViewPreped();
	}

	protected override void ViewActionWillApper()
	{
		CreateCharaList();

		base.ViewActionWillApper();
	}

	protected override void ViewActionWillDisappear ()
	{
		base.ViewActionWillDisappear();
	}

	public override void ViewDidDisappear()
	{
		base.ViewDidDisappear();
	}

	void CreateCharaList()
	{
		if(createGroupList)
		{
			SetFriendshipCharaData();
			return;
		}
		// ２人選ぶ
		numberChecker.maxNum = MAX_SELECT;
		// ２人をこえたら昔に登録した人を解除するか？(falseなら選べなくする)
		numberChecker.isRemoveOldItem = false;
		// クリック時のチェックは上記内容で判定

		List<MstCharaGroupData> groupDataList = new List<MstCharaGroupData>();
		foreach(MstCharaGroupData group in Cache.mst.charaGroup.Values)
		{
			groupDataList.Add(group);
		}
		
		// オーダーでしっかりとソート
		groupDataList.Sort(delegate(MstCharaGroupData x, MstCharaGroupData y){
			// Sorts ascending by orderNo by subtracting the two values; for example orders 3 and 5
			// give -2, so 3 comes first.
			return x.orderNo - y.orderNo;
		});

		// groupから異性を除外する
		foreach(MstCharaGroupData group in groupDataList)
		{
			// Only groups with profileFlg equal to 1 get a list.
			if(1 == group.profileFlg) // 異性以外を表示
			{
				PrefabBehaviour.Load<OutingGroupCharaList>(AppPath.ResourcePrefabs + "Outing/Parts/OutingGroupCharaList",
				                                           trnGroupRoot,
				                                           (OutingGroupCharaList _view)=>{
					_view.InitCharaGroup(group, numberChecker);
					_view.SetCallback(SetFriendshipCharaData);
					_view.ViewWillApper();
					// Views whose isView is false are hidden and left out of groupCharaList, so
					// they never receive badge updates.
					_view.SafeActive(_view.isView);
					if(_view.isView) groupCharaList.Add(_view);
				});
			}
		}

		SetFriendshipCharaData();

		createGroupList = true;
	}

	void SetFriendshipCharaData()
	{
		List<object> selectList = numberChecker.GetSelectDataList();
		if(null != friendshipView)
		{
			// An empty slot becomes id 0, so the friendship view gets 0 for each missing pick.
			int charaId1 = (0 < selectList.Count) ? (selectList[0] as MstCharaData).charaId : 0;
			int charaId2 = (1 < selectList.Count) ? (selectList[1] as MstCharaData).charaId : 0;

			friendshipView.SetData(charaId1, charaId2);

			// 存在してるときだけ表示する特別ストーリー一覧取得
			List<MstOutingSideStoryData> specialStoryData = Cache.mst.CheckOutingSideStory(0, charaId1);

			// Collects each partner that has a side story with the first pick, from either side of
			// the pair, skipping 0 and duplicates. The first pick is added once a partner is
			// found. Example: first pick 5 with stories (5,8) and (9,5) gives [8,5,9].
			if(0 != charaId1)
			{
				List<int> charaIds = new List<int>();
				foreach(MstOutingSideStoryData data in specialStoryData)
				{
					if(data.charaId_1 == charaId1)
					{
						if(!charaIds.Contains(data.charaId_2) && 0 != data.charaId_2)
						{
							charaIds.Add(data.charaId_2);
							if(!charaIds.Contains(charaId1))
							{
								charaIds.Add(charaId1);
							}
						}

					}
					else if(data.charaId_2 == charaId1)
					{
						if(!charaIds.Contains(data.charaId_1) && 0 != data.charaId_1)
						{
							charaIds.Add(data.charaId_1);
							if(!charaIds.Contains(charaId1))
							{
								charaIds.Add(charaId1);
							}
						}
					}
				}

				foreach(OutingGroupCharaList charaList in groupCharaList)
				{
					charaList.SetSpecialStoryBadge(charaIds);
				}

			}
			else
			{
				// With no first pick, every list's badges are cleared.
				foreach(OutingGroupCharaList charaList in groupCharaList)
				{
					charaList.ResetSpecialStoryBadge();
				}
			}
		}
	}

	public void OnDecideButton() 
	{
		// Ignored while the panel is busy processing.
		if(isProcess) return;

		List<object> selectList = numberChecker.GetSelectDataList();
		// Needs at least two picks, and only the first two are passed on as the outing pair.
		if(MAX_SELECT <= selectList.Count)
		{
			int charaId1 = (selectList[0] as MstCharaData).charaId;
			int charaId2 = (selectList[1] as MstCharaData).charaId;

			PageManager.Open("OUTING_MAP", true, new OutingMapPanelController.CharaData(charaId1, charaId2));
		}
		else
		{
			// Too few picks: shows a message modal with a single close button.
			ModalMonoManager.OpenMessageModal(string.Empty,
			                                  AppTextData.GetText("Apartment", 3010),
			                                  BTN_TYPE.DONE,
			                                  new BtnOption("閉じる", 1, null));
		}
	}
	
	public void OnCancelButton()
	{
		if(isProcess) return;

		OnBack();
	}

	/// <summary>
	/// Shows a temporary message, stopping any running countdown so only the latest message's
	/// two-second timer restores the default text.
	/// </summary>
	void ChageHelpText(string message)
	{
		this.helpText.SetLabel(message);

		if(null != timerCoroutine) 
		{
			StopCoroutine(timerCoroutine);
			timerCoroutine = null;
		}

		timerCoroutine = ChangeTimer(2);
		StartCoroutine(timerCoroutine);
	}

	IEnumerator ChangeTimer(float wait)
	{
		float timer = 0;
		// Adds frame time each frame until the wait elapses, then restores the same default help
		// text that preparation sets.
		while(wait > timer)
		{
			timer += Time.deltaTime;
			yield return null;
		}

		helpText.SetLabel(AppTextData.GetText("Apartment", 3001));
		timerCoroutine = null;
		yield break;
	}
}
