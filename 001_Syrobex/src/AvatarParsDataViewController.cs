/*
 * Drives one avatar-part tile. It shows the part's thumbnail, tints the tile by whether the part
 * is worn, and turns taps into callbacks supplied by the owner. InitDataView must run first,
 * because it stores the item and the three callbacks and wires the button, and ViewUpdate later
 * redraws from that same item. A tap either equips through PartsButtonSetAction or removes through
 * PartsButtonDeleteAction, and a one-finger hold calls PartsInfoCreateModl. The tile never writes
 * avatarItem.isSelect itself, so the owner must update it and call ViewUpdate for a change to
 * last.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AvatarParsDataViewController : PrefabBehaviour {

  // 背景
  [SerializeField, DisplayName("パーツ背景")] private Image   imgPartsBack;

  // パーツサムネ
  [SerializeField, DisplayName("パーツイメージ")] private GameImageView imgviewParts;
  // パーツボタン
  [SerializeField, DisplayName("パーツボタン")] private ButtonComponent btnParts;
  // パーツボタンイメージ
  [SerializeField, DisplayName("パーツボタンイメージ")] private Image imgParts;
  // パーツ番号
  [SerializeField, DisplayName("パーツ設定番号")] private Text txtPartsSetNo = null;

  // 選択番号オブジェクト
  [SerializeField, DisplayName("選択番号オブジェクト")] private GameObject gmoNoPartsSelect = null;

  // 選択時にイメージに乗っけるイメージ
  [SerializeField, DisplayName("選択時表示イメージ")] private Image imgSelect;

  private Action<AvatarItemData>                    PartsInfoCreateModl;
  private Action<AvatarItemData>                    PartsButtonDeleteAction;
  /// <summary>
  /// Receives the item plus SelectReleace for clothes and accessories, so the owner can clear this
  /// tile's highlight later; other categories get null.
  /// </summary>
  private Action<AvatarItemData, Action>  PartsButtonSetAction;

  private AvatarItemData              avatarItem;

  private void Awake() {
    if (null != btnParts) {
      // Sets the long-tap threshold to 0.2 seconds for the long-hold handler that InitDataView
      // registers.
      btnParts.longTapDuration = 0.2f;
    }
  }

  //--------------------------------------------
  ///パーツの決定
  //--------------------------------------------
  /// <summary>
  /// パーツアイテムのデータセット化
  /// </summary>
  public void InitDataView(AvatarItemData avatarItem, Action<AvatarItemData> PartsInfoCreateModl = null, Action<AvatarItemData> PartsButtonDeleteAction = null, Action<AvatarItemData, Action> PartsButtonSetAction = null) {

    this.avatarItem             = avatarItem;
    this.PartsInfoCreateModl    = PartsInfoCreateModl;
    this.PartsButtonDeleteAction      = PartsButtonDeleteAction;
    this.PartsButtonSetAction   = PartsButtonSetAction;
        
    imgviewParts.LoadImageName(avatarItem.GetAvatarPartsThumbImage());

    if (btnParts != null) {
      btnParts.BtnInit(OnPartsButton);
      // The same button gets a second handler on the long-hold trigger, alongside the plain tap
      // handler registered just above.
      btnParts.BtnInit(OnPartsButtonHold, 1, ButtonComponent.Trigger.OnLongHold);
    }

    // 設定番号を非表示に
    gmoNoPartsSelect.gameObject.SetActive(false);
        
    // The set number stays hidden unless the part is worn, a set action was given, and the
    // category is clothes or accessory.
    if (!this.avatarItem.isSelect) { // 選択されていなければこのアバターパーツで服を着てない。
      PartsSelectObjectSetting(false);
    }
    else { // このアバターパーツを着てる
      PartsSelectObjectSetting(true);

      // セット化させるカテゴリー　ここごにこのオブジェクないの設定
      if (PartsButtonSetAction != null) {

        // 衣装かアクセ
        if (this.avatarItem.categoryId == (int)AppDefine.AVATAR_PARTS_CATEGORY.CLOTHES ||
            this.avatarItem.categoryId == (int)AppDefine.AVATAR_PARTS_CATEGORY.ACCE) {

          // セット番号があったらいれる
          gmoNoPartsSelect.gameObject.SetActive(true);
          txtPartsSetNo.SetLabel(this.avatarItem.setNo);
        }
      }
    }
  }

  // ビューの更新処理
  public override void ViewUpdate() {
    txtPartsSetNo.SetLabel(avatarItem.setNo);
    if (avatarItem.isSelect) {
      PartsSelectObjectSetting(true);
    }
    else {
      PartsSelectObjectSetting(false);
    }
    base.ViewUpdate();
  }

  // 服を選択したときの挙動
  private void OnPartsButton() {

    // Without a set action the tile can only remove parts: any category but BODY hides its set
    // number and reports removal, and a BODY tap does nothing. The highlight is left for the owner
    // to redraw.
    if (PartsButtonSetAction == null) { // セット外を装着

      if (avatarItem.categoryId != (int)AppDefine.AVATAR_PARTS_CATEGORY.BODY) {
        gmoNoPartsSelect.gameObject.SetActive(false);
        if (PartsButtonDeleteAction != null) {
          PartsButtonDeleteAction(avatarItem);  // 装着解除
        }
      }

      return;
    }

    // For a part not worn yet, the tile highlights first and then hands the item to the owner.
    if (!avatarItem.isSelect) {

      // 選択された際に選択用の処理
      SelectAction();

      if (PartsButtonSetAction != null) {

        // 解除処理の書き込み、着衣系と、アクセに書き込む
        if (avatarItem.categoryId == (int)AppDefine.AVATAR_PARTS_CATEGORY.CLOTHES ||
            avatarItem.categoryId == (int)AppDefine.AVATAR_PARTS_CATEGORY.ACCE) {

          PartsButtonSetAction(avatarItem, SelectReleace);
        }
        else {
          PartsButtonSetAction(avatarItem, null);
        }
      }
    }
    else { // すでに選ばれている

      // For a part already worn, BODY and BG ignore the tap, so they can't be taken off here;
      // other categories clear their highlight before reporting removal.
      AppDefine.AVATAR_PARTS_CATEGORY category = (AppDefine.AVATAR_PARTS_CATEGORY)avatarItem.categoryId;
      // ボディと背景は選択外にすることができない
      if (category != AppDefine.AVATAR_PARTS_CATEGORY.BODY && category != AppDefine.AVATAR_PARTS_CATEGORY.BG) {
        // 選択解除の処理
        SelectReleace();

        // 装着解除
        if (PartsButtonDeleteAction != null) {
          PartsButtonDeleteAction(avatarItem);
        }
      }
    }
  }

  /// <summary>
  /// Changes only visuals, so it works even while avatarItem.isSelect is still false.
  /// </summary>
  public void SelectAction() {
    // 外枠とセットを表示
    PartsSelectObjectSetting(true);

    if (avatarItem.categoryId == (int)AppDefine.AVATAR_PARTS_CATEGORY.CLOTHES ||
        avatarItem.categoryId == (int)AppDefine.AVATAR_PARTS_CATEGORY.ACCE) {

      // セット番号を表示
      gmoNoPartsSelect.gameObject.SetActive(true);
    }
  }


  /// <summary>
  /// Passed to the owner as the release callback. It hides the highlight and set number and resets
  /// the tint.
  /// </summary>
  public void SelectReleace() {

    // 外枠とセットを非アクティブ
    PartsSelectObjectSetting(false);
  }




  private void OnPartsButtonHold() {

    // Exactly one touch is required, so a two-finger hold, or input that counts no touches, opens
    // nothing.
    if (UnityEngine.Input.touchCount == 1) {
      if (PartsInfoCreateModl != null) {
        PartsInfoCreateModl(avatarItem);
      }
    }
  }

  //--------------------------------------------
  ///ボタンのセレクト時ビューセッティング
  //--------------------------------------------
  /// <summary>
  /// パーツ選ばれているものかそれ以外かの判定
  /// </summary>
  /// <param name="isActive">選択状態.</param>
  private void PartsSelectObjectSetting(bool isActive) {

    if (isActive) { // 選択処理

      imgSelect.gameObject.SetActive(isActive);
      // BG has no tint of its own, so a worn background keeps whatever color it already had.
      switch ((AppDefine.AVATAR_PARTS_CATEGORY)avatarItem.categoryId) {
        case AppDefine.AVATAR_PARTS_CATEGORY.CLOTHES:
          imgPartsBack.color = AppDefine.CLOTHES_COLOR;
          break;
                    
        case AppDefine.AVATAR_PARTS_CATEGORY.BODY:
          imgPartsBack.color = AppDefine.BODY_COLOR;
          break;
                    
        case AppDefine.AVATAR_PARTS_CATEGORY.ACCE:
          imgPartsBack.color = AppDefine.ACCE_COLOR;
          break;
                    
        case AppDefine.AVATAR_PARTS_CATEGORY.BG:
          break;
      }
    }
    else {
      // Deselecting also hides the set-number object. Selecting never shows it again, so callers
      // do that themselves, as SelectAction does.
      imgSelect.gameObject.SetActive(isActive);

      // 選択番号
      gmoNoPartsSelect.gameObject.SetActive(isActive);

      imgPartsBack.color = AppDefine.NOT_SELECT_COLOR;
    }
  }






}
