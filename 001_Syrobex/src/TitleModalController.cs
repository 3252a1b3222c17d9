/*
 * Modal that shows account and balance information. During preparation it wires the cancel button
 * and fills the fixed captions from maintenance texts by id. It also fills the user's support id,
 * name, user code and stone count from the maintenance data. The URL label doubles as the link
 * target, so the button opens whatever text id 1011 supplied. Closing runs the optional action set
 * by SetAction, then hides the modal.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class TitleModalController : ModalController
{
    #region SerializeField

    [SerializeField, DisplayName("Topテキスト")] Text txtTop;

    [SerializeField, DisplayName("URL")] Text txtUrl;

    [SerializeField, DisplayName("有償未使用月のジュエル残高")] Text txtStone;

    [SerializeField, DisplayName("ユーザー残ジュエル")] Text txtUserStone;

    [SerializeField, DisplayName("ユーザーデータ案内テキスト")] Text txtData;

    [SerializeField, DisplayName("お問い合わせID")] Text txtSupportId;

    [SerializeField, DisplayName("お問い合わせIDテキスト")] Text txtUserSupportId;
    
    [SerializeField, DisplayName("ユーザー名")] Text txtName;

    [SerializeField, DisplayName("ユーザー名テキスト")] Text txtUserName;

    [SerializeField, DisplayName("ユーザーID")] Text txtId;

    [SerializeField, DisplayName("ユーザーIDテキスト")] Text txtUserId;

    [SerializeField, DisplayName("Bottomテキスト")] Text txtBottom;

    [SerializeField, DisplayName("URLのタップ判定用ボタン")] ButtonComponent btnUrl;

    #endregion SerializeField

    #region Variable

    private Action action;

    #endregion Variable

    #region Function

    protected override void ViewActionPrep()
    {
        // The cancel button is bound here, so it is rebound each time the modal is prepared.
        cancelButton.BtnInit(OnCancelButton);
       
        SetText();

        base.ViewActionPrep();
    }

    private void SetText()
    {
        txtTop.SetLabel(Cache.maintenance.GetText(1001));   //管理画面でセットしたTopテキスト

        txtStone.SetLabel(Cache.maintenance.GetText(1002));    //管理画面でセットした未使用ジュエルテキスト

        txtData.SetLabel(Cache.maintenance.GetText(1003));    //管理画面でセットしたユーザーデータ案内テキスト

        txtSupportId.SetLabel(Cache.maintenance.GetText(1004));   //管理画面でセットしたお問い合わせIDテキスト

        txtName.SetLabel(Cache.maintenance.GetText(1005));  //管理画面でセットしたユーザー名テキスト

        txtId.SetLabel(Cache.maintenance.GetText(1006));  //管理画面でセットしたユーザーIDテキスト

        txtBottom.SetLabel(Cache.maintenance.GetText(1007));    //管理画面でセットしたボトムテキスト

        txtUrl.SetLabel(Cache.maintenance.GetText(1011));  //管理画面でセットしたURL

        // The button reads txtUrl when it is tapped, so a later change to the label changes where
        // it goes.
        btnUrl.SetBtnInit(OnOpenUrl, true);  //URLを開くリンクボタン


        //お問い合わせID
        txtUserSupportId.text = Cache.maintenance.mtd.SuportId;

        //ユーザー名
        txtUserName.text = Cache.maintenance.mtd.Name;

        //ユーザーID
        txtUserId.text = Cache.maintenance.mtd.UserCode;

        //所持ジュエル
        txtUserStone.text = Cache.maintenance.mtd.StoneNum;
    }

    public void SetAction(Action _action)
    {
        action = _action;
    }

	public override void OnCancelButton()
	{
        // The action from SetAction runs before hiding; with none set, only HideModal runs.
        if(action != null)
        {
            action();
        }
		HideModal();
	}

    private void OnOpenUrl()
    {
        Application.OpenURL(txtUrl.text);
    }

    #endregion Function
}
