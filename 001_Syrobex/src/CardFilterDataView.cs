/*
 * Shows one character's icon and name as a toggleable list entry, filled either from a user
 * character or from master character data. Each button press flips a selection flag and shows or
 * hides the selected label to match. Callers read the selection back through
 * CheckActiveReturnCharaData for user entries or IsActive for master entries, because each setup
 * path stores only userChara or only charaId.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// カード一括選択プレファブに設定するコンポーネント
/// </summary>
public class CardFilterDataView : PrefabBehaviour
{
    [SerializeField, DisplayName("キャライメージ")]
    GameImageView imgChara;
    [SerializeField, DisplayName("キャラ名")]
    Text txtCharaName;
    [SerializeField, DisplayName("選択中ラベル")]
    GameObject selectLabel;
    [SerializeField, DisplayName("ボタン")]
    ButtonComponent btnView;
    UserCharaData userChara;//現在のユーザーキャラ
    int charaId;
    /// <summary>
    /// Starts true, so a fresh entry counts as selected until toggled.
    /// </summary>
    bool isActive = true;//活性化する

    /// <summary>
    /// データをセット
    /// </summary>
    /// <param name="userChara">ユーザーキャラ</param>
    public void InitDataView(UserCharaData userChara)
    {
        imgChara.LoadImageName(userChara.charaIconResource);
        txtCharaName.SetLabel(Cache.mst.chara[userChara.charaId].charaName);
        this.userChara = userChara;
        btnView.BtnInit(OnViewbutton);
    }

    /// <summary>
    /// マスタ用
    /// </summary>
    /// <param name="data"></param>
    /// <param name="flag"></param>
    public void InitDataView(MstCharaData data,bool flag)
    {
        // The icon comes from the character's default costume rather than from the character
        // record itself.
        MstCostumeData mstCostumeData = Cache.mst.GetCostumeData(data.defaultCostumeId);

        imgChara.LoadImageName(mstCostumeData.charaIconPath);
        txtCharaName.SetLabel(data.charaName);
        this.charaId = data.charaId;
        // Sets the label and the flag together so the display and the stored selection start in
        // step.
        ChangeActive(flag);
        btnView.BtnInit(OnViewbutton);
    }

    /// <summary>
    /// ボタンを押した時に
    /// </summary>
    void OnViewbutton()
    {
        ChangeActive(!isActive);//フラグの状態を変える
    }

    /// <summary>
    /// フラグの状態を変える
    /// </summary>
    /// <param name="flag"></param>
    void ChangeActive(bool flag)
    {
        selectLabel.SetActive(flag);//見えるか見えないか
        isActive = flag;
    }

    /// <summary>
    /// アクティブを判定して、キャラを返す
    /// </summary>
    /// <returns></returns>
    public UserCharaData CheckActiveReturnCharaData()
    {
        if (isActive)
        {
            return userChara;
        }
        // Also null when only the master overload ran, since userChara is then never assigned.
        return null;
    }

    /// <summary>
    /// マスタ＿データビュー
    /// </summary>
    /// <param name="_charaId"></param>
    /// <returns></returns>
    public bool IsActive(out int _charaId)
    {
        // Stays zero unless the master overload ran.
        _charaId = charaId;
        return isActive;
    }
    
}
