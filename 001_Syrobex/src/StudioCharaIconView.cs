/*
 * Selectable icon for one character that keeps the character master data taken from the selection
 * data and redraws the character view from it on init and on every view update, before the icon
 * state is refreshed.
 */
using UnityEngine;


/// <summary>
/// 1キャラ情報表示用
/// </summary>
public class StudioCharaIconView : SelectIconView {

    [SerializeField] CharaDataView charaView;

    MstCharaData mCharaData = null;

    public override void InitIconView(SelectIconNumber.SelectData selData, System.Action<SelectIconView> btnAction) {
        mCharaData = selData.myData as MstCharaData;
        if (charaView != null) {
            charaView.SetData(mCharaData);
        }
        base.InitIconView(selData, btnAction);
    }

    public override void ViewUpdate() {
        if (charaView != null) {
            charaView.SetData(mCharaData);
        }
        UpdateIconState();
    }
}
