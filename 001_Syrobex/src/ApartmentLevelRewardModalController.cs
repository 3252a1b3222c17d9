/*
 * Shows apartment level rewards in pages of ten levels, with one level button per page in a
 * horizontal strip that shows six buttons at a time. SetData builds the buttons from the level
 * master count, opens on the page that holds the user's apartment rank, positions the strip, and
 * fills the list through ChangePage. Pressing a level button calls ChangePage with that button's
 * page. Next and back shift the visible window of buttons by six and slide the strip through
 * MoveParent. Selecting a reward item hides this modal and opens an item info modal, and this
 * modal appears again when that one closes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 寮レベル報酬モーダル
/// </summary>
public class ApartmentLevelRewardModalController : ModalController {

	//***********************************
	//* const
	//***********************************

	/// <summary>
	/// ボタンの最大数
	/// </summary>
	const int MAX_BUTTON_LIST = 6;

	/// <summary>
	/// 表示できる最大数
	/// </summary>
	const int MAX_DISPLAY_LIST = 10;

	//寮ボタンの横幅
	const int BUTTON_SIZE_WIDTH = 108;

	/// <summary>
	/// プレハブパス
	/// </summary>
	public const string PREFAB_PATH = "Prefabs/Modal/Apartment/ApartmentLevelRewardModal";

	/// <summary>
	/// リストビューのプレハブパス
	/// </summary>
	const string LISTVIEW_PREFAB_PATH = "Prefabs/Modal/Apartment/ApartmentLevelRewardView";


	//***********************************
	//* OuterGUI
	//***********************************

	/// <summary>
	/// 表示範囲テキスト
	/// </summary>
	[SerializeField, DisplayName("表示範囲")]
	private Text rangeText;
	/// <summary>
	/// 次へボタン
	/// </summary>
	[SerializeField, DisplayName("次へボタン")]
	private ButtonComponent nextButton;
	/// <summary>
	/// 前へボタン
	/// </summary>
	[SerializeField, DisplayName("前へボタン")]
	private ButtonComponent backButton;
	/// <summary>
	/// 寮レベルテキスト
	/// </summary>
	[SerializeField, DisplayName("寮レベルテキスト")]
	private Text txtApartmentLevel;
	/// <summary>
    /// 報酬一覧リストビュー
    /// </summary>
	[SerializeField]
	private DataViewListScrollComponent itemDataViewList;

	//*****************
	//*
	//*****************

	/// <summary>
	/// 注意文言
	/// </summary>
	[SerializeField, DisplayName("注意文言")]
	private Text confirmText;

	/// <summary>
	/// ボタン親
	/// </summary>
	[SerializeField, DisplayName("親")]
	private RectTransform levelButtonParamParent;

	/// <summary>
	/// ボタンリスト
	/// </summary>
	List<ApartmentLevelButtonParam> btnParamList = new List<ApartmentLevelButtonParam>();

	/// <summary>
	/// ボタンの種類を保存するページ
	/// </summary>
	int page = 0;
	/// <summary>
	/// 全部のボタン数
	/// </summary>
	int totalBtnNum = 0;
	/// <summary>
	/// 現在のボタンページの始まり
	/// </summary>
	int currentBtnPageFrom = 0;
	/// <summary>
	/// 現在のボタンページの終わり
	/// </summary>
	int currentBtnPageTo = 0;

    /// <summary>
    /// アイテム詳細モーダル表示フラグ
    /// </summary>
	private bool isOpenItemInfoModal = false;

	//***********************************
	//* LifeCycle
	//***********************************

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake(){
		base.Awake ();

		this.nextButton.SetBtnInit(new BtnOption(string.Empty,1,this.OnNextButton));
		this.backButton.SetBtnInit(new BtnOption(string.Empty,2,this.OnBackButton));

		this.txtTitle.SetLabel("寮レベル報酬一覧");
		this.confirmText.SetLabel("※報酬はプレゼントBOXに送られます");

	}

    protected override void ViewActionWillApper() {
        base.ViewActionWillApper();
        // Raycasts are turned on after the base appear step, and ViewActionWillDisappear turns
        // them off before the base disappear step.
        this.RaycastTarget = true;
    }

    protected override void ViewActionWillDisappear() {
        this.RaycastTarget = false;
        base.ViewActionWillDisappear();
    }


	/// <summary>
	/// セットデータ
	/// </summary>
	public void SetData(){

		this.txtApartmentLevel.SetLabel( Cache.user.param.apartmentRank );
		//寮レベルのマスターデータの総数
		int levelCount = Cache.mst.apartmentLevelData.Count();

		//寮レベル数 / 1ページの表示数をボタン数とする
		this.totalBtnNum = levelCount / MAX_DISPLAY_LIST;
		//あまりなし以外は足しておく
		if (levelCount % MAX_DISPLAY_LIST != 0) {
			// Rounds up. 35 levels give 35 / 10 = 3, plus one for the remainder, so 4 buttons; 30
			// levels give exactly 3.
			this.totalBtnNum++;
		}

		//ボタン数分生成
		for ( int i = 0 ; i < this.totalBtnNum ; i++ ) {

			PrefabBehaviour.Load<ApartmentLevelButtonParam> ("Prefabs/Modal/Apartment/ApartmentLevelButtonParam" ,this.levelButtonParamParent, (btnObj) => {

				// 最初と最後にきたらマスターデータでの寮レベルの上下限を取得
				int min = (( MAX_DISPLAY_LIST * i ) + 1);
				// Button i covers levels 10i+1 to 10(i+1), so i = 2 gives 21-30. max is not
				// clamped to the level count, so with 35 levels the last button reads 31-40.
				int max = (( MAX_DISPLAY_LIST * ( i + 1 )) );

				ApartmentLevelButtonParam.BUTTON_TYPE type = ApartmentLevelButtonParam.BUTTON_TYPE.CENTER;
				if (min == 1) {
					// The first range starts at 2 instead of 1, matching ChangePage, which leaves
					// rank 1 out of the list. Button 0 therefore reads 2-10.
					min += 1;
				}
				// The first button is LEFT (mirrored sprites), the last is RIGHT, and the rest are
				// CENTER. With a single button, that button is LEFT.
				if (i == 0) {
					type = ApartmentLevelButtonParam.BUTTON_TYPE.LEFT;
				//最後のボタンを右ボタンにする
				} else if (i == totalBtnNum - 1) {
					type = ApartmentLevelButtonParam.BUTTON_TYPE.RIGHT;
				}

				//上記の情報を使ってボタンのデータ作成
				btnObj.SetData( min , max , type ,i,this.ChangePage );
				btnObj.ViewWillApper();
				this.btnParamList.Add( btnObj );

			}, Cache.CACHE_TYPE.PANEL );
		}

		//最初のページの認識を求める
		//現在のユーザー寮レベルの値で登録
		this.page = ((int)Cache.user.param.apartmentRank - 1) / MAX_DISPLAY_LIST;

		//現在のボタンページの範囲を求める
		//一度に表示できるのはボタンの最大数なので
		//現在のページからボタンの最大数分
		currentBtnPageFrom = this.page;
		// The window shows six buttons starting at the user's page. Rank 23 gives page (23 - 1) /
		// 10 = 2, so pages 2 to 7.
		currentBtnPageTo = this.page + MAX_BUTTON_LIST - 1;

		//ボタン数が最大数を超えたら
		if (btnParamList.Count > MAX_BUTTON_LIST) {

			// Pulls the window back from the end so it stays six wide. With 9 buttons and page 7,
			// To becomes 8 and From becomes 3.
			if (this.currentBtnPageTo > this.totalBtnNum - 1) {
				currentBtnPageTo = this.totalBtnNum - 1;
				currentBtnPageFrom = currentBtnPageTo - (MAX_BUTTON_LIST - 1);
			}
			//最初のページに移動させる
			this.MoveParent();

			//最後のページなら次へボタンを非表示
			if (this.currentBtnPageTo == this.totalBtnNum - 1) {
				// Next is hidden when the window ends at the last button, and back is hidden below
				// when the window starts at page 0.
				nextButton.gameObject.SetActive(false);
			}
			//最初のページなら前へボタンを非表示
			if (this.currentBtnPageFrom == 0) {
				backButton.gameObject.SetActive(false);
			}

		} else {
			//表示するボタン数が最大数を超えない場合はページ送りボタンを消す
			levelButtonParamParent.anchorMax = new Vector2(0.5f, 0.5f);
			// With six or fewer buttons, the strip is anchored and pivoted at the centre and is
			// not moved here.
			levelButtonParamParent.anchorMin = new Vector2(0.5f, 0.5f);
			levelButtonParamParent.pivot = new Vector2(0.5f, 0.5f);
			nextButton.gameObject.SetActive(false);
			backButton.gameObject.SetActive(false);
		}

		//現在のページのボタンをアクティブ状態にする
		this.btnParamList[this.page].btnLevel.State = true;
		this.ChangePage(this.page);
	}

	/// <summary>
	/// 次へボタン
	/// </summary>
	private void OnNextButton(){

		// Both paging buttons are shown first, and the one at an end is hidden again below.
		nextButton.gameObject.SetActive(true);
		backButton.gameObject.SetActive(true);

		int addPage = MAX_BUTTON_LIST;
		currentBtnPageFrom += addPage;
		currentBtnPageTo += addPage;

		// Clamps at the end and keeps six buttons visible where possible. With 14 buttons and
		// window 6-11, a press gives 12-17, which is clamped to 8-13, and next is hidden. The 5
		// equals MAX_BUTTON_LIST - 1.
		if (currentBtnPageTo >= this.totalBtnNum - 1) {

			currentBtnPageTo = this.totalBtnNum - 1;
			currentBtnPageFrom = currentBtnPageTo - 5;
			if ( currentBtnPageFrom <= 0 ) {
				currentBtnPageFrom = 0;
			}
			nextButton.gameObject.SetActive(false);
		}

		this.MoveParent();
	}

	/// <summary>
	/// 前へボタン
	/// </summary>
	private void OnBackButton(){

		nextButton.gameObject.SetActive(true);
		backButton.gameObject.SetActive(true);

		int addPage = MAX_BUTTON_LIST;
		currentBtnPageFrom -= addPage;
		currentBtnPageTo -= addPage;

		// Mirrors the next clamp. Window 8-13 becomes 2-7; a second press gives -4, so the window
		// resets to 0-5 and back is hidden. With fewer than six buttons, To is capped at the last
		// one.
		if ( currentBtnPageFrom <= 0 ) {

			currentBtnPageFrom = 0;
			currentBtnPageTo = currentBtnPageFrom + 5;

			if ( currentBtnPageTo >= this.totalBtnNum -1 ) {
				currentBtnPageTo = this.totalBtnNum - 1;
			}
			backButton.gameObject.SetActive(false);
		}

		this.MoveParent();
	}

	/// <summary>
	/// 親に貼り付けてあるボタンを移動する
	/// </summary>
	private void MoveParent(){

		//レベルボタンを移動
		Vector2 pos = new Vector2( (-(currentBtnPageFrom * BUTTON_SIZE_WIDTH)) ,0);
		// Targets a shift left of 108 units per page, so From = 8 gives x = -864 and button 8
		// takes the place of button 0.
		SpringComponent.Begin(this.levelButtonParamParent.gameObject , pos , 8f);
	}


	/// <summary>
	/// リストのデータをアイテムビューに表示
	/// </summary>
	void MakeItemViewList<T>(List<T> list) where T : class
    {

        // Does nothing when no list component is assigned. Otherwise InitItemDataView builds an
        // ApartmentLevelRewardView for each entry.
        if (this.itemDataViewList != null) {
            this.itemDataViewList.InitData<T>( list , LISTVIEW_PREFAB_PATH , this.InitItemDataView );
        }

    }

    /// <summary>
    /// リストのPrefabのデータ処理（アイテムの表示更新）
    /// </summary>
    void InitItemDataView( PrefabBehaviour prefabComponent, object data ) {
        ApartmentLevelRewardView view = prefabComponent as ApartmentLevelRewardView;
        // Clicks on reward items are routed to OnSelectItem.
        view.SetData(data as MstApartmentLevelData, OnSelectItem);
        view.ViewWillApper();
    }

    /// <summary>
    /// 表示するレベルのページ変更
    /// </summary>
    /// <param name="value"></param>
    private void ChangePage(int value) {
        if (displayed) {
            // Once the modal is displayed, pressing the current page's button does nothing.
            // Another page clears the old button's highlight, and the new button sets its own
            // highlight in OnPushButton.
            if (this.page == value) {
                return;
            }
            btnParamList[this.page].btnLevel.State = false;
        }
        this.page = value;

        List<MstApartmentLevelData> list = new List<MstApartmentLevelData>();

        //一度に表示できる最大数でループ
        for (int idx = 0; idx < MAX_DISPLAY_LIST; idx++) {
            //マスターデータに合わせて1から始まるのでidx + 1
            int rank = idx + 1 + this.page * MAX_DISPLAY_LIST;

            MstApartmentLevelData mstData = Cache.mst.GetApartmentRank(rank);
            // Ranks run from page * 10 + 1 to page * 10 + 10, so page 2 gives 21-30. Ranks with no
            // master entry are skipped, and so is rank 1, so page 0 lists at most ranks 2-10.
            if (mstData != null && mstData.rank > 1) {
                list.Add(mstData);
            }
        }

        //マスターデータの情報を更新後ビュー生成する
        this.MakeItemViewList( list );

    }

    #region ModalControllerBase

    /// <summary>
    /// Raises the cancel button event.
    /// </summary>
    public override void OnCancelButton(){
        // Cancel is ignored while the item info modal is open.
        if (isOpenItemInfoModal) { return; }
        this.HideModal();
    }

	void OnSelectItem(ItemDataView view)
    {
		if( null == view || isOpenItemInfoModal || !isShow )
        {
			return;
		}

		// The flag is set before the item info modal opens, so further item clicks and cancel are
		// ignored until OnCloseItemInfoModal clears it. Meanwhile this modal runs its disappear
		// step.
		isOpenItemInfoModal = true;
        base.ViewWillDisappear( null );
		ModalMonoManager.OpenItemInfoModal( view.mstItem, this.OnCloseItemInfoModal );
	}

	void OnCloseItemInfoModal()
    {
		// Clears the flag and runs this modal's appear step again.
		isOpenItemInfoModal = false;
		base.ViewWillApper();
	}

    #endregion
}
