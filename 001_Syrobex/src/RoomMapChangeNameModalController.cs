/*
 * Renames a set: SetData stores the set number and callback, and OnDecideButton passes the typed
 * name, or セット plus the number when the field is empty, to the callback before the base handling.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RoomMapChangeNameModalController : ModalController {

    [SerializeField]
    [DisplayName("変更テキスト名")]
    private InputField inpName;
    private int deckNo;

    Action<string> changeNameEnter;
    public void SetData(int deckNo , Action<string> _changeNameEnter)
    {
        this.deckNo = deckNo;
        changeNameEnter = _changeNameEnter;
    }

    public override void OnDecideButton()
    {
        string text = inpName.text.ToString();
        // 空だったら、デフォのを渡す。
        if (text == string.Empty)
        {
            text = string.Format("セット{0}", deckNo);
        }
        changeNameEnter(text);
        base.OnDecideButton();
    }

}
