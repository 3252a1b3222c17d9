/*
 * A character toggle tile for a card filter. It shows an icon and a name, and each tap flips a
 * selected state that selectLabel displays. The filter reads that state back through
 * CheckActiveReturnCharaData or IsActive, depending on which InitDataView overload filled the
 * tile.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardFilterDataViewController : PrefabBehaviour {
    // キャライメージ
    [SerializeField, DisplayName("キャライメージ")] private GameImageView imgChara;
    // キャラ名
    [SerializeField, DisplayName("キャラ名")] private Text txtCharaName;

    // 選択中オブジェクト
    [SerializeField, DisplayName("選択中ラベル")] private GameObject selectLabel;

    // 選択後の消去アクション用
    [SerializeField, DisplayName("ボタン")] private ButtonComponent btnView;

    private UserCharaData userChara;
    private int charaId;
    /// <summary>
    /// Starts true, so a tile filled by the UserCharaData overload counts as selected until it is
    /// tapped.
    /// </summary>
    private bool isActive = true;

    public void InitDataView(UserCharaData userChara) {

        imgChara.LoadImageName(userChara.charaIconResource);
        
        txtCharaName.SetLabel(Cache.mst.chara[userChara.charaId].charaName);
 
        this.userChara = userChara;

        btnView.BtnInit(OnViewbutton);
    }

    public void InitDataView(MstCharaData data, bool flag) {

        MstCostumeData costumeData = Cache.mst.GetCostumeData(data.defaultCostumeId);
        imgChara.LoadImageName(costumeData.charaIconPath);

        txtCharaName.SetLabel(data.charaName);

        charaId = data.charaId;

        ChangeActive(flag);

        btnView.BtnInit(OnViewbutton);
    }

    private void OnViewbutton() {
        ChangeActive(!isActive);
    }

    private void ChangeActive(bool flag) {
        selectLabel.SetActive(flag);
        isActive = flag;
    }

    // アクティブか確認する
    public UserCharaData CheckActiveReturnCharaData() {

        // Returns null when the tile is inactive. It also returns null when only the MstCharaData
        // overload has run, because that overload never sets userChara.
        if (isActive) {
            return userChara;
        } else {
            return null;
        }

    }

    public bool IsActive(out int _charaId) {
        _charaId = charaId;
        return isActive;
    }
}
