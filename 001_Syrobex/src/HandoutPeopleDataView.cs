/*
 * A prefab item that shows one name: SetLabel writes the given text to its only serialized Text,
 * and preparation defers to the base class.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// おすそ分けした人用の名前表示データビュー
/// </summary>
public class HandoutPeopleDataView : PrefabBehaviour
{
    #region 変数
    /// <summary>
    /// おすそ分けした人名テキスト
    /// </summary>
    [SerializeField, DisplayName("おすそ分けした人名")]
    private Text txtHandoutPeople = null;
    #endregion
    #region アクション
    protected override void ViewActionPrep()
    {
        base.ViewActionPrep();
    }
    #endregion
    
    /// <summary>
    /// プレイヤー名ラベルセット処理
    /// </summary>
    /// <param name="setString">設定する内容</param>
    public void SetLabel( string setString )
    {
        // txtHandoutPeople must be assigned in the prefab.
        txtHandoutPeople.SetLabel( setString );
    }
}
