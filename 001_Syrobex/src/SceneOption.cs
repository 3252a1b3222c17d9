/*
 * Behaviour holding an editable start page name. Its attribute refers to the DrawPageList method
 * by name.
 */
using UnityEngine;
using Syrobex;

/// <summary>
/// 初期化シーンオプション
/// </summary>
public class SceneOption : SyrobexBehaviour {

    #region variable property

    [CallFunction("DrawPageList", false)]
    public string startPageName = string.Empty;

    #endregion

    #region method

    #region editor

    protected void DrawPageList(Rect position) {
    }

    #endregion

    #endregion
}
