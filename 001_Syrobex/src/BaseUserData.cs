/*
 * Base class for player data: appData reads TreeData.Map by default, and UpdateData is an empty
 * hook that subclasses override.
 */
using UnityEngine;

/// <summary>
/// プレイヤーデータ系Scriptの基底クラス
/// </summary>
public abstract class BaseUserData
{
    #region プロパティ
    public virtual AppData appData{
        get{return TreeData.Map;}
    }
    #endregion
    public virtual void UpdateData(AppData appData){
        //実質抽象クラスですが、継承させるためにvirtual指定してます
    }
}
