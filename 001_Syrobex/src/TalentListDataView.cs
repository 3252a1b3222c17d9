/*
 * Builds and runs a scrolling list of the user's cards for the card list, growth board, unit
 * change, favorite selection, home option and gallery pages. InitDataView reads the page's saved
 * sort and filter settings from AppKvsManager.user and builds a filter value from them.
 * DataViewUpdate runs the cards through OtherCharacterFilter, sorts them and hands them to
 * CreateUserCardList. That method fills dataViewList, which calls MemberSelectListView for each
 * row. The sort-filter modal sends new settings back through FilterUpdate, and the order button
 * re-sorts the list already kept. The page state passed at init decides which saved keys are read
 * and written, which icons rows get and which buttons appear.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// データビュー：カード一覧表示
/// </summary>
public class TalentListDataView : PrefabBehaviour {

	// 部品：スクロールボタン
	[SerializeField]
	[DisplayName("左矢印ボタン")]
    private ButtonComponent btnLeftButton;

	// 部品：スクロールボタン
	[SerializeField]
	[DisplayName("右矢印ボタン")]
    private ButtonComponent btnRightButton;

	// 部品：ソート ＆ フィルタボタン
	[SerializeField]
	[DisplayName("ソート&フィルターボタン")]
    private ButtonComponent btnSortFilterButton;

	// 部品：昇順 / 降順ボタン
	[SerializeField]
	[DisplayName("昇順降順ボタン")]
    private ButtonComponent btnOrderChangeButton;

	// 部品
	[SerializeField]
	[DisplayName("カード情報切り替え")]
	private ButtonComponent btnCardInfoChangeButton;

	// 部品：ソート表示
	[SerializeField]
	[DisplayName("ソート表記")]
	private UnityEngine.UI.Text txtSort;

    /// <summary>
    /// Shown only on the CARD_LIST and MELTANIA_BOARD pages, where it opens the other of those two
    /// pages.
    /// </summary>
    [SerializeField]
    [DisplayName("リスト変更ボタン")]
    private ButtonComponent btnListChange;

    /// <summary>
    /// On CARD_LIST its sprite is set to sprGrowthBoard, and on MELTANIA_BOARD to sprCardList, so
    /// it shows the page the button leads to.
    /// </summary>
    [SerializeField]
    [DisplayName("リスト変更イメージ")]
    private Image imgListChange;

    [SerializeField]
    [DisplayName("カード一覧イメージ")]
    private Sprite sprCardList;

    [SerializeField]
    [DisplayName("成長ボード一覧イメージ")]
    private Sprite sprGrowthBoard;

	// 部品：昇順 / 降順矢印
	[SerializeField]
	[DisplayName("昇順降順矢印")]
    private GameObject objAscDescArrow;

	// ビュー：ビュー一覧表示管理
	[SerializeField]
	[DisplayName("ビュー一覧表示管理")]
    protected DataViewListScrollComponent dataViewList;

	// スクロール管理
	[SerializeField]
	[DisplayName("スクロール管理")]
    private ScrollButtonComponent scrollButtonComponent;

    // 表示カードがない場合の表示
    [SerializeField]
    [DisplayName("表示カードがない場合の表示")]
    protected GameObject gmoNoDataImage;

    // new管理
    [SerializeField]
    [DisplayName("newアニメーション管理")]
    protected SynchroNewAnimation cardListNewAnim;

	// ソート ＆ フィルタ管理管理用データ
	List<UserCardData> setUserCardList;

	// ページステート
	protected AppDefine.CARD_PAGE_STATE pageState;

	// ソートフィルタスタクト
	AppDefine.SortFilter.Card sortFilterStruct;

	// イベント枚数
	int eventNum = 0;

	// 左カードID
	public int selectLeftCardId;

	// 右カードID
	public int selectRightCardId;

	// リスト位置
	protected float defaultListPosX;

    // 昇順降順
	private bool isAscOrder;

    // ユニットポジション管理
    protected UserUnitPositionData posData;

    // ユニット管理
    protected UserUnitData userUnitData;

    // ユーザカードデータ
    UserCardData selectedCardData;

	// カードタップ管理
    protected System.Action <CardListDataView> tapCardAction;
	/// <summary>
	/// Handed unchanged to every row, just like tapCardAction; gallery placeholder rows get null
	/// instead.
	/// </summary>
	protected System.Action<CardListDataView> longTapCardAction;

	// ソート保存用
	protected AppDefine.CARD_SORT saveSortType;

  /// <summary>
  /// True when the unit type given at init is MELTANIALAND. Talent pages then filter by attraction
  /// instead of event boost, and the card info toggle is always shown.
  /// </summary>
  private bool isMeltaniaLand = false;

  /// <summary>
  /// Copied into the filter value as isAllCard and read from storage on the gallery page; elsewhere
  /// it keeps its earlier value, true by default.
  /// </summary>
  private bool isGalleryAllCardDisp = true;

  // 優先表示カードリスト
  protected List<UserCardData> priorityUserCardList = new List<UserCardData>();

  // 開催中のイベントリスト
  private List<MstEventData> activeSpecificEventList = new List<MstEventData>();

  /// <summary>
  /// Passed on to the page opened by the list change button, so the other view keeps the same unit
  /// type.
  /// </summary>
  private AppDefine.UNIT_TYPE unitType = AppDefine.UNIT_TYPE.LIVE;

  /// <summary>
  /// 昇順降順（矢印の向きも更新）
  /// </summary>
  private bool IsAscOrder {
    get {
      return this.isAscOrder;
    }
    set {
      // A 180 degree turn of the arrow marks ascending order and 0 degrees marks descending; the
      // flag is stored even when no arrow is set.
      if( this.objAscDescArrow != null ) {
        this.objAscDescArrow.transform.rotation = value ? Quaternion.Euler( 0f, 0f, 180f ) : Quaternion.Euler( 0f, 0f, 0f );
      }
      this.isAscOrder = value;
    }
  }

  /// <summary>
  /// 初期化
  /// </summary>
  public void InitDataView (
      AppDefine.CARD_PAGE_STATE pageState = AppDefine.CARD_PAGE_STATE.NONE,
      System.Action<CardListDataView> tapCardAction        = null,
      System.Action<CardListDataView> longTapCardAction    = null,
      UserUnitPositionData posData               = null,
      UserUnitData         userUnitData          = null,
      AppDefine.UNIT_TYPE  unitType              = AppDefine.UNIT_TYPE.LIVE
    )
  {
    // The row callback and the button handlers read these fields later, so they must be set before
    // DataViewUpdate runs below.
    this.pageState        = pageState;
    this.posData          = posData;
	this.userUnitData     = userUnitData;
    this.tapCardAction    = tapCardAction;
    this.longTapCardAction = longTapCardAction;
    this.unitType         = unitType;
    this.isMeltaniaLand    = (AppDefine.UNIT_TYPE.MELTANIALAND == unitType);
    // Rebuilt on each init, so a second call does not keep cards pinned for an earlier page.
    this.priorityUserCardList = new List<UserCardData>();

    // The two welcome card ids decide which cards are pinned on HOME_OPTION and which rows show
    // the left and right welcome icons; 0 means that side is unset.
    this.selectLeftCardId   = Cache.user.param.welcomeLeftCardItemId;
    this.selectRightCardId  = Cache.user.param.welcomeRightCardItemId;

    // スクロールの位置をリザルティ
    if (this.dataViewList != null && this.dataViewList.scrollRect != null) {
      // Remembered so that each list rebuild can scroll back to this start position.
      this.defaultListPosX = this.dataViewList.scrollRect.content.anchoredPosition.x;
    }

    // 開催中のイベントリストを一旦保存
    this.activeSpecificEventList = new List<MstEventData>();
    // Started events of any type are gathered, keeping only those marked for specific display; the
    // rows and the card info toggle cycle through this list.
    foreach (MstEventData d in Cache.mst.GetStartEventList(AppDefine.EVENT_TYPE.NONE))
    {
      if (d.isDisplaySpecific)
      {
        this.activeSpecificEventList.Add( d );
      }
    }
    // orderで昇順
    this.activeSpecificEventList.Sort( delegate( MstEventData a, MstEventData b ) {
      // The subtraction comparer sorts by orderNo ascending: for orderNo 3 and 1 it returns 2, so
      // the event with 1 comes first.
      return ( a.orderNo - b.orderNo );
    } );
    // Index 0 selects the plain card info, and 1 up to the event count selects an event (see
    // OnCardInfoChange).
    this.eventNum = 0;

    // ユーザカードリスト取得
    if (pageState == AppDefine.CARD_PAGE_STATE.GALLERY) {
    } else if (pageState == AppDefine.CARD_PAGE_STATE.HOME_OPTION) {
      // On HOME_OPTION the current left and right welcome cards are pinned, so CreateUserCardList
      // places them before the sorted rest.
      foreach( KeyValuePair<int, UserCardData> pair in Cache.user.card ) {
        // Each card's selected flag is cleared first so a mark from an earlier page does not carry
        // over.
        pair.Value.isSelectedCard = false;
        if( pair.Value.cardId == this.selectLeftCardId ||
          pair.Value.cardId == this.selectRightCardId
          ) {
          this.priorityUserCardList.Add( pair.Value );
        }
      }
    }
    else {
      foreach( KeyValuePair<int, UserCardData> pair in Cache.user.card ) {
        pair.Value.isSelectedCard = false;
        // On UNIT_CHANGE only the card now in the edited position is pinned. This reads
        // posData.cardId, so that page needs a non-null posData.
        if (pageState == AppDefine.CARD_PAGE_STATE.UNIT_CHANGE && this.posData.cardId == pair.Value.cardId) {
          this.priorityUserCardList.Add( pair.Value );
        }
      }
    }

    // The card in the edited position is marked after the clearing loops, so it keeps the mark.
    if( this.posData != null && this.posData.userCard != null ) {
      this.posData.userCard.isSelectedCard = true;
    }

    // Both optional buttons start hidden, and the switch below turns them on only for the talent
    // pages that use them.
    btnListChange.gameObject.SafeActive(false);
    btnCardInfoChangeButton.gameObject.SafeActive(false);

    // Defaults for page states with no saved settings: sort id 0, ascending, no attribute or
    // rarity bits, empty group and character lists.
    int sortID = 0;
    bool bAsceding = true;
    int filterAttri = 0;
    List<int> groupList = new List<int>();
    List<int> charaList = new List<int>();
    IDictionary<int, List<int>> eventSpecList = new Dictionary<int, List<int>>();
    bool isAttraction = false;

    // Talent, favorite and gallery pages each use their own saved keys, so each group remembers
    // its settings apart from the others.
    switch (pageState)
    {
      case AppDefine.CARD_PAGE_STATE.CARD_LIST:
      case AppDefine.CARD_PAGE_STATE.UNIT_CHANGE:
      case AppDefine.CARD_PAGE_STATE.MELTANIA_BOARD:
        sortID = AppKvsManager.user.TalentSelectListSortType;
        bAsceding = AppKvsManager.user.TalentSelectListSortOrder;
        filterAttri = AppKvsManager.user.TalentSelectListFilterAttriRareBit;
        groupList = AppKvsManager.user.TalentGroupFilter;
        charaList = AppKvsManager.user.TalentCharaFilter;
        // Only one of the two is loaded: the event boost filter for normal units, or the
        // attraction filter for MeltaniaLand.
        if (!this.isMeltaniaLand)
        {
          eventSpecList = AppKvsManager.user.TalentEventSpecFilter;
        }
        if (this.isMeltaniaLand)
        {
          isAttraction = AppKvsManager.user.TalentAttractionFilter;
        }

        // The list change button appears only on the two pages that swap to each other, and shows
        // the image of its target page.
        if (this.pageState == AppDefine.CARD_PAGE_STATE.CARD_LIST)
        {
          this.imgListChange.sprite = this.sprGrowthBoard;
          this.btnListChange.gameObject.SafeActive(true);
        }
        else if (this.pageState == AppDefine.CARD_PAGE_STATE.MELTANIA_BOARD)
        {
          this.imgListChange.sprite = this.sprCardList;
          this.btnListChange.gameObject.SafeActive(true);
        }

        MstEventData e = Cache.mst.GetStartEvent();
        // Binding is (e != null && e.isDisplaySpecific) || isMeltaniaLand. So MeltaniaLand always
        // shows the info toggle, even with no started event.
        if (e != null && e.isDisplaySpecific || this.isMeltaniaLand)
        {
          this.btnCardInfoChangeButton.gameObject.SafeActive(true);
        }

        break;
      case AppDefine.CARD_PAGE_STATE.SEL_FAVORITE_CHARA:
      case AppDefine.CARD_PAGE_STATE.HOME_OPTION:
        sortID = AppKvsManager.user.FavoriteSelectListSortType;
        bAsceding = AppKvsManager.user.FavoriteSelectListSortOrder;
        filterAttri = AppKvsManager.user.FavoriteSelectListFilterAttriRareBit;
        groupList = AppKvsManager.user.FavoriteGroupFilter;
        charaList = AppKvsManager.user.FavoriteCharaFilter;
        break;
      case AppDefine.CARD_PAGE_STATE.GALLERY:
        sortID = AppKvsManager.user.GallerySelectListSortType;
        bAsceding = AppKvsManager.user.GallerySelectListSortOrder;
        filterAttri = AppKvsManager.user.GallerySelectListFilterAttriRareBit;
        groupList = AppKvsManager.user.GalleryGroupFilter;
        charaList = AppKvsManager.user.GalleryCharaFilter;
        this.isGalleryAllCardDisp = AppKvsManager.user.GalleryAllCardDisp;
        break;

      default:
        break;
    }
    
    // Going through the property also turns the arrow to match the saved order.
    this.IsAscOrder = bAsceding;

      // 保存
    saveSortType = (AppDefine.CARD_SORT)sortID;

    // 初期データを作成
    this.sortFilterStruct = new AppDefine.SortFilter.Card();
    // This value becomes the current filter, which FilterUpdate compares against so that an
    // unchanged modal result is skipped.
    this.sortFilterStruct.sortId   = sortID;
    this.sortFilterStruct.attrRare = filterAttri;
    this.sortFilterStruct.group    = groupList;
    this.sortFilterStruct.charaList= charaList;
    this.sortFilterStruct.isAllCard = this.isGalleryAllCardDisp;

    this.sortFilterStruct.dicEventSpec = eventSpecList;
    this.sortFilterStruct.isAttraction = isAttraction;

    // The list is built before the buttons are wired, so the first display does not depend on any
    // tap.
    this.DataViewUpdate( this.sortFilterStruct );

    // ボタン登録：左
    if( this.btnLeftButton != null ) {
      // The arrow buttons hand off to the scroll component; the null checks let a prefab leave out
      // any of these buttons.
      this.btnLeftButton.BtnInit( this.scrollButtonComponent.OnLeftArrowButton );
    }

    // ボタン登録：右
    if( this.btnRightButton != null ) {
      this.btnRightButton.BtnInit( this.scrollButtonComponent.OnRightArrowButton );
    }

    // ボタン登録：ソートフィルタ
    if( this.btnSortFilterButton != null ) {
      // Tapping opens the modal, whose result comes back through FilterUpdate.
      this.btnSortFilterButton.BtnInit( this.CreateSortFilterModal );
    }

    // ボタン登録：昇順降順
    if( this.btnOrderChangeButton != null ) {
      this.btnOrderChangeButton.BtnInit( this.OnAscOrderButton );
    }

    // ボタン登録：リスト変更
    if( this.btnListChange != null ) {
      this.btnListChange.BtnInit( this.OnViewChangeButton );
    }
    if( this.btnCardInfoChangeButton != null ) {
      this.btnCardInfoChangeButton.BtnInit( this.OnCardInfoChange );
    }

    // Runs after the list and the buttons are ready.
    this.ViewActionInstantiate();
  }

  /// <summary>
  /// ユーザカードリスト作成
  /// </summary>
  /// <param name="userCardList">User card list.</param>
  protected virtual void CreateUserCardList( List<UserCardData> userCardList ) {

    var dataSource = new List<UserCardData>();

    // On HOME_OPTION and UNIT_CHANGE the pinned cards come first, then the sorted list.
    // DataViewUpdate leaves pinned cards out of its list, so each appears once, and pinned cards
    // show even when the filter would hide them.
    if (pageState == AppDefine.CARD_PAGE_STATE.HOME_OPTION ||
      pageState == AppDefine.CARD_PAGE_STATE.UNIT_CHANGE) {
      dataSource.AddRange(this.priorityUserCardList);
      dataSource.AddRange(userCardList);
    }
    else {
      // Other pages use the caller's list object itself.
      dataSource = userCardList;
    }

    // リスト位置リセット
    if( this.dataViewList.scrollRect != null && this.dataViewList.scrollRect.content != null ) { 
      // Moves the content back to the x position saved at init, so each rebuild starts at the
      // beginning of the list.
      this.dataViewList.scrollRect.content.SetAnchorPositionX(this.defaultListPosX);
    }
    
    // リスト登録
    this.dataViewList.InitData<UserCardData>(
      dataSource,
      "Prefabs/Card/CardListView",
      this.MemberSelectListView
    );
    
    // NoImage処理（リストが0枚の処理）
    this.gmoNoDataImage.SafeActive( 0 == dataSource.Count );
  }

  /// <summary>
  /// カードリスト表示
  /// </summary>
  /// <param name="prefabComponent">Prefab component.</param>
  /// <param name="data">Data.</param>
  protected virtual void MemberSelectListView( PrefabBehaviour prefabComponent, object data ) {
    // Called by dataViewList for each row with the row prefab and its UserCardData.
    UserCardData userCard = data as UserCardData;

    CardListDataView listView = prefabComponent as CardListDataView;

    // 表示のためのデータ取得
    AppDefine.CARD_DISP_PATTERN viewPattern = AppDefine.CARD_DISP_PATTERN.BASE;
    // The display pattern follows the current sort: a sort listed in CARD_DISP_SORT_PATTERN uses
    // its entry, and any other sort uses BASE.
    if( AppDefine.CARD_DISP_SORT_PATTERN.ContainsKey( this.saveSortType ) ) {
      viewPattern = AppDefine.CARD_DISP_SORT_PATTERN[ this.saveSortType ];
    }

    // アイコン表示
    AppDefine.ICON_DISP_PATTERN icon = AppDefine.ICON_DISP_PATTERN.NONE;

    // Each page sets up the row with its callbacks and the event list, then adds its own icons.
    // CardInfoChange gives a new row the current event index, so it matches rows already shown.
    switch( this.pageState ) {
        case AppDefine.CARD_PAGE_STATE.CARD_LIST:
        listView.InitCardListData( userCard, tapCardAction, longTapCardAction, viewPattern, true, this.activeSpecificEventList );
        listView.CardInfoChange( this.eventNum );
        break;
      case AppDefine.CARD_PAGE_STATE.MELTANIA_BOARD:
        listView.InitCardListData(userCard, tapCardAction, longTapCardAction, viewPattern, true, this.activeSpecificEventList);
        listView.CardInfoChange(this.eventNum);
        break;

      case AppDefine.CARD_PAGE_STATE.HOME_OPTION:
        listView.InitCardListData( userCard, this.tapCardAction, longTapCardAction, viewPattern, true, this.activeSpecificEventList );
        // Welcomeの左右表示2つ
        if( this.selectLeftCardId != 0 ) {
          listView.SetIcon( AppDefine.ICON_DISP_PATTERN.WELCOME_LEFT, userCard.cardId == this.selectLeftCardId );
        }
        if( this.selectRightCardId != 0 ) {
          listView.SetIcon( AppDefine.ICON_DISP_PATTERN.WELCOME_RIGHT, userCard.cardId == this.selectRightCardId );
        }
        listView.CardInfoChange( this.eventNum );
        break;

      case AppDefine.CARD_PAGE_STATE.UNIT_CHANGE:

        // With no unit given, an empty unit is created so the lookup below finds no placements;
        // this empty unit stays in the field for later rows.
        if (null == this.userUnitData) {
          this.userUnitData = new UserUnitData();
          this.userUnitData.positionData = new Dictionary<int, UserUnitPositionData>();
        }
        // 配置確認
        foreach (UserUnitPositionData pos in this.userUnitData.positionData.Values) {
          if( pos.cardId == userCard.cardId ) {
            if (pos.positionNo == AppDefine.UNIT_CENTER_LEFT || pos.positionNo == AppDefine.UNIT_CENTER_RIGHT) {
              icon = AppDefine.ICON_DISP_PATTERN.CENTER_SET;
            } else {
              icon = AppDefine.ICON_DISP_PATTERN.SET;
            }
            break;
          }
        }

        listView.InitCardListData( userCard, this.tapCardAction, longTapCardAction, viewPattern, true, this.activeSpecificEventList );
        listView.SetIcon( icon, true );
        // The card in the position being edited also gets the release icon on top of its placement
        // icon.
        if( this.posData.cardId == userCard.cardId ) {
          listView.SetIcon( AppDefine.ICON_DISP_PATTERN.RELEACE, true );
        }
        listView.CardInfoChange( this.eventNum );
        break;

      case AppDefine.CARD_PAGE_STATE.SEL_FAVORITE_CHARA:
        // Favorite selection only shows the favorite icon and does not apply the event index.
        listView.InitCardListData( userCard, this.tapCardAction, longTapCardAction, viewPattern, true, this.activeSpecificEventList );
        // お気に入り判定
        listView.SetIcon( AppDefine.ICON_DISP_PATTERN.FAVORITE, userCard.isFavorate );
        break;
      case AppDefine.CARD_PAGE_STATE.GALLERY:
      {
        // Cards the user does not own are placeholders: they get no tap callbacks and false
        // instead of true. Owned cards get the usual callbacks, and both always use the GALLERY
        // pattern whatever the sort.
        if (userCard.isEmpty)
        {
          listView.InitCardListData(userCard, null, null, AppDefine.CARD_DISP_PATTERN.GALLERY, false, activeSpecificEventList);
        }
        else
        {
          listView.InitCardListData(userCard, this.tapCardAction, longTapCardAction, AppDefine.CARD_DISP_PATTERN.GALLERY, true, activeSpecificEventList);
        }
        break;
      }
        
        
      default:
        break;
    } 

    // new
    if(null != cardListNewAnim && userCard.isNew)
      cardListNewAnim.ListAdd(listView.GetNewTransform());
    
    // Called last, so the row shows only after its data and icons are set.
    listView.ViewWillApper();
  }

  /// <summary>
  /// ソートフィルタモーダル作成
  /// </summary>
  void CreateSortFilterModal() {
    // ソート
    int sortId = 0;
    // アトリとレア
    int attrRare = 0;
    // 属性
    List<int> groupList = null;
    // キャラ
    List<int> charaList = null;

    // Stays null outside the normal talent pages, so the modal gets no event filter there.
    IDictionary<int, List<int>> eventSpecList = null;

    bool isAttraction = false;

    // Talent pages get the full sort list, with the event or attraction filter placed first.
    // Favorite pages get three sorts, and the gallery six sorts with its own filter added last.
    List<AppDefine.CARD_SORT> sortList = new List<AppDefine.CARD_SORT>();
    List<CardFilterGroup.Element> filterList = new List<CardFilterGroup.Element>();
    // Settings are read fresh from storage here, not from sortFilterStruct.
    switch (this.pageState)
    {
      case AppDefine.CARD_PAGE_STATE.CARD_LIST:
      case AppDefine.CARD_PAGE_STATE.UNIT_CHANGE:
      case AppDefine.CARD_PAGE_STATE.MELTANIA_BOARD:
        sortId = AppKvsManager.user.TalentSelectListSortType;
        attrRare = AppKvsManager.user.TalentSelectListFilterAttriRareBit;
        groupList = AppKvsManager.user.TalentGroupFilter;
        charaList = AppKvsManager.user.TalentCharaFilter;
        if (!this.isMeltaniaLand)
        {
          eventSpecList = AppKvsManager.user.TalentEventSpecFilter;
          filterList.Add(CardFilterGroup.Element.Event);
        }
        else
        {
          isAttraction = AppKvsManager.user.TalentAttractionFilter;
          filterList.Add(CardFilterGroup.Element.Attraction);
        }
        sortList = DefaultSortSetting(sortList);
        filterList = DefaultFilterSetting(filterList);
        break;
      case AppDefine.CARD_PAGE_STATE.SEL_FAVORITE_CHARA:
      case AppDefine.CARD_PAGE_STATE.HOME_OPTION:
        sortId = AppKvsManager.user.FavoriteSelectListSortType;
        attrRare = AppKvsManager.user.FavoriteSelectListFilterAttriRareBit;
        groupList = AppKvsManager.user.FavoriteGroupFilter;
        charaList = AppKvsManager.user.FavoriteCharaFilter;
        sortList.Add(AppDefine.CARD_SORT.GET_NO);
        sortList.Add(AppDefine.CARD_SORT.RARITY);
        sortList.Add(AppDefine.CARD_SORT.INTIMACY);
        filterList = DefaultFilterSetting(filterList);
        break;
      case AppDefine.CARD_PAGE_STATE.GALLERY:
        sortId = AppKvsManager.user.GallerySelectListSortType;
        attrRare = AppKvsManager.user.GallerySelectListFilterAttriRareBit;
        groupList = AppKvsManager.user.GalleryGroupFilter;
        charaList = AppKvsManager.user.GalleryCharaFilter;
        isGalleryAllCardDisp = AppKvsManager.user.GalleryAllCardDisp;
        sortList.Add(AppDefine.CARD_SORT.ORDER_NO);
        sortList.Add( AppDefine.CARD_SORT.RARITY );
        sortList.Add( AppDefine.CARD_SORT.LOVE );
        sortList.Add( AppDefine.CARD_SORT.POWER );
        sortList.Add( AppDefine.CARD_SORT.COOL );
        sortList.Add( AppDefine.CARD_SORT.ALL_STATE );
        filterList = DefaultFilterSetting(filterList);
        filterList.Add(CardFilterGroup.Element.Gallery);
        break;
      default:
        // Page states outside these groups open no modal.
        return;
    }
    this.txtSort.SetLabel(AppUtility.GetSortString(sortId));
    // The modal is filled in its open callback from the values gathered above, and a confirmed
    // choice calls FilterUpdate with the new value.
    ModalMonoManager.Open( new DisplayOption( "Prefabs/Modal/Common/SortFilterModal" ), true,
    (ModalController ctrl) => {
      CardSortFilterModalController sortFilterModalController = ctrl as CardSortFilterModalController;
      if (null != sortFilterModalController) {
        sortFilterModalController.ButtonSetting( sortList.ToArray(), filterList.ToArray());
        AppDefine.SortFilter.Card cardStruct = new AppDefine.SortFilter.Card();
        cardStruct.sortId = sortId;
        cardStruct.attrRare = attrRare;
        cardStruct.group = groupList;
        cardStruct.charaList = charaList;
        cardStruct.dicEventSpec = eventSpecList;
        cardStruct.isAttraction = isAttraction;
        cardStruct.isAllCard = isGalleryAllCardDisp;
        sortFilterModalController.SetData(cardStruct, this.FilterUpdate, 5, false, this.isMeltaniaLand);
      }
    }
    );
  }

  /// <summary>
  /// ソートの表示内容を設定
  /// </summary>
  /// <returns>The sort setting.</returns>
  /// <param name="sortList">Sort list.</param>
  private List<AppDefine.CARD_SORT> DefaultSortSetting(List<AppDefine.CARD_SORT> sortList) {
    // Appends to the given list and returns that same list, so any entries the caller added
    // earlier stay in front.
    sortList.Add(AppDefine.CARD_SORT.GET_NO);
    sortList.Add(AppDefine.CARD_SORT.RARITY);
    sortList.Add(AppDefine.CARD_SORT.LEVEL);
    sortList.Add(AppDefine.CARD_SORT.LOVE);
    sortList.Add(AppDefine.CARD_SORT.POWER);
    sortList.Add(AppDefine.CARD_SORT.COOL);
    sortList.Add(AppDefine.CARD_SORT.ALL_STATE);
    sortList.Add(AppDefine.CARD_SORT.INTIMACY);
    sortList.Add(AppDefine.CARD_SORT.FASHIONABLE);
    sortList.Add(AppDefine.CARD_SORT.APPEARANCE);
    return sortList;
  }

  /// <summary>
  /// フィルターの表示内容を設定
  /// </summary>
  /// <returns>The filter setting.</returns>
  /// <param name="filterList">Filter list.</param>
  private List<CardFilterGroup.Element> DefaultFilterSetting(List<CardFilterGroup.Element> filterList) {
    // Appends in place; for a normal talent page the list becomes Event, Attribute, Rarity, Group,
    // Chara.
    filterList.Add(CardFilterGroup.Element.Attribute);
    filterList.Add(CardFilterGroup.Element.Rarity);
    filterList.Add(CardFilterGroup.Element.Group);
    filterList.Add(CardFilterGroup.Element.Chara);
    return filterList;
  }

  /// <summary>
  /// Filters the update.
  /// </summary>
  /// <param name="workSortFilterStruct">Work sort filter struct.</param>
  void FilterUpdate( AppDefine.SortFilter.Card workSortFilterStruct ) {
    // 変化なしならなにもしない
    if( this.sortFilterStruct.EqualParam( workSortFilterStruct ) ) {
      // EqualParam decides sameness; an unchanged result neither saves nor rebuilds the list.
      return;
    }

    // The kept list is dropped before the rebuild, and DataViewUpdate sets it again at its end.
    this.setUserCardList = null;
    this.sortFilterStruct = workSortFilterStruct;

    // 保存
    this.SaveFilterSetting( workSortFilterStruct );

    // Rebuilds the list only after the new settings are saved, so the display and storage agree.
    this.DataViewUpdate( workSortFilterStruct );
  }

  /// <summary>
  /// ソートステートとフィルターステートの保存
  /// </summary>
  /// <param name="workSortFilterStruct">Work sort filter struct.</param>
  private void SaveFilterSetting( AppDefine.SortFilter.Card workSortFilterStruct ) {
    // Writes to the same keys that InitDataView and CreateSortFilterModal read, so the choice is
    // still there when the page reopens.
    switch( this.pageState ) {
      case AppDefine.CARD_PAGE_STATE.CARD_LIST:
      case AppDefine.CARD_PAGE_STATE.UNIT_CHANGE:
      case AppDefine.CARD_PAGE_STATE.MELTANIA_BOARD:
        AppKvsManager.user.TalentSelectListSortType = workSortFilterStruct.sortId;
        AppKvsManager.user.TalentSelectListFilterAttriRareBit = workSortFilterStruct.attrRare;
        AppKvsManager.user.TalentGroupFilter = workSortFilterStruct.group;
        AppKvsManager.user.TalentCharaFilter = workSortFilterStruct.charaList;
        // As when loading, only one of the event boost or attraction settings is saved, depending
        // on the unit type.
        if (!this.isMeltaniaLand)
        {
          AppKvsManager.user.TalentEventSpecFilter = workSortFilterStruct.dicEventSpec;
        }
        if (this.isMeltaniaLand)
        {
          AppKvsManager.user.TalentAttractionFilter = workSortFilterStruct.isAttraction;
        }
        break;
      case AppDefine.CARD_PAGE_STATE.SEL_FAVORITE_CHARA:
      case AppDefine.CARD_PAGE_STATE.HOME_OPTION:
        AppKvsManager.user.FavoriteSelectListSortType = workSortFilterStruct.sortId;
        AppKvsManager.user.FavoriteSelectListFilterAttriRareBit = workSortFilterStruct.attrRare;
        AppKvsManager.user.FavoriteGroupFilter = workSortFilterStruct.group;
        AppKvsManager.user.FavoriteCharaFilter = workSortFilterStruct.charaList;
        break;
      case AppDefine.CARD_PAGE_STATE.GALLERY:
        AppKvsManager.user.GallerySelectListSortType = workSortFilterStruct.sortId;
        AppKvsManager.user.GallerySelectListFilterAttriRareBit = workSortFilterStruct.attrRare;
        AppKvsManager.user.GalleryGroupFilter = workSortFilterStruct.group;
        AppKvsManager.user.GalleryCharaFilter = workSortFilterStruct.charaList;
        AppKvsManager.user.GalleryAllCardDisp = workSortFilterStruct.isAllCard;
        break;
      default:
        break;
    }
  }

  /// <summary>
  /// データビュー更新開始
  /// </summary>
  private void DataViewUpdate( AppDefine.SortFilter.Card workSortFilterStruct ) {
    // Kept so MemberSelectListView can pick the display pattern for the new sort.
    this.saveSortType = ( AppDefine.CARD_SORT )workSortFilterStruct.sortId;

    // リストの取得
    List<UserCardData> userCardList = new List<UserCardData>();

    // 所持していないカードも表示
    if (this.pageState == AppDefine.CARD_PAGE_STATE.GALLERY && AppKvsManager.user.GalleryAllCardDisp)
    {
      // With gallery all-card display on, every master card is listed: the user's card if owned,
      // or else a placeholder built from the card id. Both pass through the same filter. The check
      // reads the stored GalleryAllCardDisp setting.
      foreach (MstCardData mst in Cache.mst.card.Values)
      {
        // ユーザー所持かどうかの判定用
        bool isContain = false;
        // Searches the user cards in order for each master card, so the cost grows with both
        // counts.
        foreach (UserCardData uCardData in Cache.user.card.Values)
        {
          if (mst.cardId == uCardData.cardId)
          {
            if (this.OtherCharacterFilter(uCardData, workSortFilterStruct))
            {
              userCardList.Add(uCardData);
            }
            isContain = true;
            break;
          }
        }
        if (!isContain)
        {
          UserCardData emptyUserCard = new UserCardData(mst.cardId);
          if (this.OtherCharacterFilter(emptyUserCard, workSortFilterStruct))
          {
            userCardList.Add(emptyUserCard);
          }
        }

      }
    }
    else
    {
      // Otherwise only owned cards that pass the filter are listed. Pinned cards are skipped here
      // because CreateUserCardList adds them in front.
      foreach (KeyValuePair<int, UserCardData> pair in Cache.user.card)
      {
        if (this.OtherCharacterFilter(pair.Value, workSortFilterStruct))
        {
          if (!this.priorityUserCardList.Contains(pair.Value))
          {
            userCardList.Add(pair.Value);
          }
        }
      }
    }

    this.txtSort.SetLabel(AppUtility.GetSortString(workSortFilterStruct.sortId));

    // 昇順降順
    userCardList = SortFilterActionData.SortAction( userCardList, workSortFilterStruct.sortId, this.isAscOrder, this.pageState == AppDefine.CARD_PAGE_STATE.UNIT_CHANGE );

    // Sorting above uses the isAscOrder field. The sorted list is shown, then kept in
    // setUserCardList so the order button can re-sort it without filtering again.
    this.CreateUserCardList( userCardList );

    // 表示中リストを保存
    this.setUserCardList = userCardList;
  }

  /// <summary>
  /// フィルター以外の判定処理
  /// </summary>
  /// <returns><c>true</c>, if character filter was othered, <c>false</c> otherwise.</returns>
  /// <param name="uCard">U card.</param>
  /// <param name="workSortFilterStruct">Work sort filter struct.</param>
  private bool OtherCharacterFilter( UserCardData uCard, AppDefine.SortFilter.Card workSortFilterStruct ) {
    // The character, main attribute and rarity come from master data, while awakening and extra
    // rarity come from the user card.
    MstCardData mstData = Cache.mst.GetCardData( uCard.cardId );
    // A card whose character id is in charaList fails at once and falls through to the final
    // false.
    if( !workSortFilterStruct.charaList.Contains( mstData.charactorId ) ) {
      // 属性フィルタ
      int attriFilter = (int)AppDefine.ATTRI_FILTER_NO[ ( AppDefine.ATTRIBUTE_NO )mstData.mainAttribute ];
      // The bit for the card's main attribute must be set in attrRare; if not, the card fails.
      if( ( workSortFilterStruct.attrRare & attriFilter ) != 0 ) {
        // レアフィルタ
        int rareFilter = ( 0 < mstData.rarityId ) ?
                                   (int)AppDefine.RARE_FILTER_NO[ mstData.rarityId ] :
                                   0;

        // レアリティ非該当
        if( ( workSortFilterStruct.attrRare & rareFilter ) == 0 ) {
          // 進化なし
          if( ( workSortFilterStruct.attrRare & (int)AppDefine.ATTRI_RARE_FILTER.AROUSAL ) == 0 ) {
            // 特別進化なし
            if( ( workSortFilterStruct.attrRare & (int)AppDefine.ATTRI_RARE_FILTER.RARE4SR ) == 0 ) {
              // The rarity bit is not set and AROUSAL is clear, so the card passes only if RARE4SR
              // is set and the card has extra rarity.
              return false;
            }
            // 特別進化が表示場合はあるかどうかを判定
            if( !uCard.isExtraRarity ) {
              return false;
            }
          }
          // 未進化
          else if( uCard.awakingCount == 0 ) {
            // 特別進化なし
            if( ( workSortFilterStruct.attrRare & (int)AppDefine.ATTRI_RARE_FILTER.RARE4SR ) == 0 ) {
              // The rarity bit is not set, AROUSAL is set and the card is unawakened, so the same
              // RARE4SR and extra rarity test applies. An awakened card with AROUSAL set passes
              // this stage even with its rarity bit off.
              return false;
            }
            // 特別進化が表示場合はあるかどうかを判定
            if( !uCard.isExtraRarity ) {
              return false;
            }
          }
        }
        // レアリティ該当で進化なし指定かつ進化済み
        else if( ( workSortFilterStruct.attrRare & (int)AppDefine.ATTRI_RARE_FILTER.AROUSAL ) == 0 && uCard.awakingCount > 0 ) {
          // 特別進化なし
          if( ( workSortFilterStruct.attrRare & (int)AppDefine.ATTRI_RARE_FILTER.RARE4SR ) == 0 ) {
            // The rarity bit is set, but AROUSAL is clear and the card is awakened, so it also
            // needs RARE4SR and extra rarity to pass.
            return false;
          }
          // 特別進化が表示場合はあるかどうかを判定
          if( !uCard.isExtraRarity ) {
            return false;
          }
        }
        // With any event filter entry, the first event that has a specific entry for this card
        // decides the result. The card passes if any listed group id has a positive boost there,
        // and fails otherwise. Events without an entry are skipped, and if none has one the card
        // fails.
        if (workSortFilterStruct.dicEventSpec != null && workSortFilterStruct.dicEventSpec.Count > 0)
        {
          foreach (KeyValuePair<int, List<int>> pair in workSortFilterStruct.dicEventSpec)
          {
            MstEventSpecificCard mstCardData = Cache.mst.GetEventSpecificCard(pair.Key, mstData.cardId);
            if (mstCardData != null)
            {
              foreach(int i in pair.Value)
              {
                MstEventSpecificCardGroup.BoostParam boostParam = mstCardData.mGroupData.GetBoostParamDic(i);
                if (boostParam != null && boostParam.value > 0)
                {
                    return true;
                }
              }
              return false;
            }
          }
          return false;
        }
        // The attraction filter is only reached when no event filter entries exist. A card passes
        // only if a MeltaniaLand specific value is found for today's id.
        if (workSortFilterStruct.isAttraction)
        {

            MeltaniaLandUnitCardSpecificData specificData = Cache.mst.GetParkTotalSpecificNum(uCard, Cache.user.param.tsuikinoLandDailySpecificId, 1);
            if (specificData != null)
            {
              return true;
            }
            return false;
        }
        return true; // すべて通過したらtrue
      }
    }
    // Reached when the card's character is in charaList or its attribute bit is not set.
    return false;
  }

  /// <summary>
  /// 昇降ボタン
  /// </summary>
  public void OnAscOrderButton()
  {
    // Flips the order and turns the arrow, then saves the new order under the page's own key.
    this.IsAscOrder = !this.IsAscOrder;
    int sortID = 0;
    switch( this.pageState ) {
      case AppDefine.CARD_PAGE_STATE.CARD_LIST:
      case AppDefine.CARD_PAGE_STATE.UNIT_CHANGE:
      case AppDefine.CARD_PAGE_STATE.MELTANIA_BOARD:
        sortID = AppKvsManager.user.TalentSelectListSortType;
        AppKvsManager.user.TalentSelectListSortOrder = this.IsAscOrder;
        break;
      case AppDefine.CARD_PAGE_STATE.SEL_FAVORITE_CHARA:
      case AppDefine.CARD_PAGE_STATE.HOME_OPTION:
        sortID = AppKvsManager.user.FavoriteSelectListSortType;
        AppKvsManager.user.FavoriteSelectListSortOrder = this.IsAscOrder;
        break;
      case AppDefine.CARD_PAGE_STATE.GALLERY:
        sortID = AppKvsManager.user.GallerySelectListSortType;
        AppKvsManager.user.GallerySelectListSortOrder = this.IsAscOrder;
        break;

      default:
        break;
    }
    // Re-sorts the list kept by the last DataViewUpdate by the saved sort id, without filtering
    // again; CreateUserCardList puts the pinned cards back in front. The re-sorted result is not
    // stored back in setUserCardList.
    this.CreateUserCardList( SortFilterActionData.SortAction( this.setUserCardList, sortID, this.IsAscOrder, this.pageState == AppDefine.CARD_PAGE_STATE.UNIT_CHANGE ) );
  }

  /// <summary>
  /// ２人設定用アイコン挿入
  /// </summary>
  /// <param name="cardId">1st element.</param>
  /// <param name="isRight">If set to <c>true</c> is right.</param>
  public void CheckSetIcons( int cardId, bool isRight = false ) {
    // Only rows now active in the list change. The matching card's row turns the left or right
    // welcome icon on and every other row turns it off, so one row at most shows it per side.
    foreach( PrefabBehaviour prefab in this.dataViewList.GetActiveObjects() ) {
      CardListDataView dataView = prefab as CardListDataView;
      if( !isRight ) {
        dataView.SetIcon( AppDefine.ICON_DISP_PATTERN.WELCOME_LEFT, dataView.myData.cardId == cardId );
      } else {
        dataView.SetIcon( AppDefine.ICON_DISP_PATTERN.WELCOME_RIGHT, dataView.myData.cardId == cardId );
      }
    }
  }

  /// <summary>
  /// ２人設定用アイコン非表示
  /// </summary>
  /// <param name="cardId">1st element.</param>
  public void ReleaceSetIcon( int cardId, bool isRight = false ) {
    // Unlike CheckSetIcons, this touches only the row whose card matches cardId; other rows keep
    // their icons.
    foreach( PrefabBehaviour prefab in this.dataViewList.GetActiveObjects() ) {
      CardListDataView dataView = prefab as CardListDataView;
      if( !isRight ) {
        if( dataView.myData.cardId == cardId ) {
          dataView.SetIcon( AppDefine.ICON_DISP_PATTERN.WELCOME_LEFT, false );
        }
      } else {
        if( dataView.myData.cardId == cardId ) {
          dataView.SetIcon( AppDefine.ICON_DISP_PATTERN.WELCOME_RIGHT, false );
        }
      }
    }
  }

  #region view Change

  /// <summary>
  /// 切り替え用処理
  /// </summary>
  void OnViewChangeButton() {

    // Opens the growth board from the card list, and the card list from the growth board, passing
    // the target page state and the same unit type. Other pages do nothing.
    if( this.pageState == AppDefine.CARD_PAGE_STATE.CARD_LIST ) {
      // 成長ボードに移動
      Syrobex.PageManager.AddOpen( "TALENT_GROWTH_BOARD_DATA", true, new System.Object[] { null, AppDefine.CARD_PAGE_STATE.MELTANIA_BOARD, this.unitType } );
    }
    else if (this.pageState == AppDefine.CARD_PAGE_STATE.MELTANIA_BOARD)
    {
      Syrobex.PageManager.AddOpen("TALENT_CARD_DATA", true, new System.Object[] { null, AppDefine.CARD_PAGE_STATE.CARD_LIST, this.unitType });
    }
  }

  /// <summary>カード情報切り替え処理</summary>
  protected virtual void OnCardInfoChange()
  {
    // The index cycles from 0 up to the event count and back: with two events it goes 0, 1, 2, 0.
    this.eventNum++;
    if (this.eventNum > this.activeSpecificEventList.Count)
    {
      this.eventNum = 0;
    }

    // Only active rows are updated now; rows built later get the index in MemberSelectListView.
    foreach (PrefabBehaviour prefab in this.dataViewList.GetActiveObjects())
    {
      var dataView = prefab as CardListDataView;
      dataView.CardInfoChange(this.eventNum);
    }
  }



  #endregion

  /// <summary>
  /// 強制更新用メソッド
  /// </summary>
  public override void ViewUpdate()
  {

    // Only talent pages reload their saved settings into the current filter; other pages rebuild
    // with the filter they already hold.
    switch (this.pageState)
    {
      case AppDefine.CARD_PAGE_STATE.CARD_LIST:
      case AppDefine.CARD_PAGE_STATE.MELTANIA_BOARD:
      case AppDefine.CARD_PAGE_STATE.UNIT_CHANGE:
        this.sortFilterStruct.sortId = AppKvsManager.user.TalentSelectListSortType;
        this.sortFilterStruct.isOrder = AppKvsManager.user.TalentSelectListSortOrder;
        this.sortFilterStruct.attrRare = AppKvsManager.user.TalentSelectListFilterAttriRareBit;
        this.sortFilterStruct.group = AppKvsManager.user.TalentGroupFilter;
        this.sortFilterStruct.charaList = AppKvsManager.user.TalentCharaFilter;
        if (!this.isMeltaniaLand)
        {
          // Events that are no longer started are dropped from the saved event filter before it is
          // used.
          sortFilterStruct.dicEventSpec = this.RemoveEndEventData(AppKvsManager.user.TalentEventSpecFilter);
        }
        else
        {
          sortFilterStruct.isAttraction = AppKvsManager.user.TalentAttractionFilter;
        }
        break;
    }
    // Rebuilds with the isAscOrder field as the order, since DataViewUpdate sorts by that.
    this.DataViewUpdate(this.sortFilterStruct);
  }

  private IDictionary<int, List<int>> RemoveEndEventData(IDictionary<int, List<int>> dicEventSpec)
  {
    // Keys are gathered first and removed after the loop, because a dictionary cannot be changed
    // while it is being enumerated.
    var removeEventList = new List<int>();
    foreach (KeyValuePair<int, List<int>> pair in dicEventSpec)
    {
      // A null result from GetStartEventData means the event is not started, so its entry is
      // removed.
      MstEventData mstEventData = Cache.mst.GetStartEventData(pair.Key);
      if (mstEventData == null)
      {
        removeEventList.Add(pair.Key);
      }
    }
    if (removeEventList.Count > 0 && removeEventList != null)
    {
      foreach (int i in removeEventList)
      {
        dicEventSpec.Remove(i);
      }
    }
    // The given dictionary is changed in place and then returned.
    return dicEventSpec;
  }
}
