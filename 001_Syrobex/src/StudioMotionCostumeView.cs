/*
 * Icon for a studio motion's costume that shows the costume item, the character icon, and a shadow
 * when the motion is unusable. When a studio character is given, it labels the costume as worn or
 * changeable and tints the selection graphics to match. Clicking passes the motion data to the
 * select callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class StudioMotionCostumeView : PrefabBehaviour {

    [SerializeField] ItemDataView costumeView;          // 衣装.
    [SerializeField] GameObject gmoShadow;                  // 持っていないときの表示オブジェクト.
    [SerializeField] ButtonComponent btnIcon;                // アイコンボタン.
    [SerializeField] CharaDataView charaIcon;               // キャラアイコン.
    [SerializeField] Text txtSelectNo;                       // 取得or着用表示テキスト.
    [SerializeField] GameObject gmoSelected;                // 選択中オブジェクト.
    [SerializeField] Graphic[] imgSelections;
    [SerializeField] Color colorHaving = Color.red;
    [SerializeField] Color colorWearing = Color.blue;

    MstStudioMotionData studioMotion;                        // スタジオのデータ.
    Action<MstStudioMotionData> selectAction;                // 選択したいときの反応.

    #region ---------- Override

    /// <summary>
    /// Awake is called when the script instance is being loaded.
    /// </summary>
    void Awake() {
        btnIcon.SetBtnInit(OnSelectItem);
    }

    #endregion

    /// <summary>
    /// アイテム情報の取得.
    /// </summary>
    /// <param name="_studioMotion">スタジオモーションのデータ.</param>
    /// <param name="isActive">使用可能かフラグ.</param>
    /// <param name="_selectAction">選択したときの反応.</param>
    public void SetData( MstStudioMotionData _studioMotion, bool isActive, Action<MstStudioMotionData> _selectAction, StudioChara studioChara = null ) {
        studioMotion = _studioMotion;

        MstCostumeData mCos = Cache.mst.GetCostumeData(studioMotion.costumeId);
        // With no costume master data, the shadow is hidden and the method returns before
        // selectAction is set, so a click uses whatever callback was stored before.
        if (mCos == null) {
            gmoShadow.SafeActive( false );
            return;
        }
        selectAction = _selectAction;                // 選択時の反応をセット.
        // 衣装.
        if (costumeView != null) {
            costumeView.InitItemData(mCos.itemData, null, null);
        }
        // キャラアイコン.
        if (charaIcon != null) {
            charaIcon.SetData(mCos.charaData);
        }
        
        gmoShadow.SafeActive( !isActive ); 
        bool isStudioChara = (studioChara != null);
        // The selected object shows only when a studio character is given and the motion is
        // usable.
        gmoSelected.SafeActive( isStudioChara && isActive );
        if (isStudioChara) {
            MstCostumeData costume = studioChara.mCostume; // 着用衣装.
            // Compares against the character's worn costume, so studioChara.mCostume must be
            // non-null; without a studio character the label and colours are left unchanged.
            if (costume.costumeId == mCos.costumeId) {//着用中
                txtSelectNo.SetLabel("着用中");
                foreach (Graphic graph in imgSelections) {
                    graph.color = colorWearing;
                }
            } else {//着替OK.
                txtSelectNo.SetLabel("着替OK");
                foreach (Graphic graph in imgSelections) {
                    graph.color = colorHaving;
                }
            }
        }
    }

    /// <summary>
    /// ボタン選択時の処理.
    /// </summary>
    void OnSelectItem() {
        // Without a callback the click is ignored.
        if (selectAction != null) {
            selectAction(studioMotion);
        }
    }
}
