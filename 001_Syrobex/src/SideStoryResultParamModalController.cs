/*
 * Reports which character parameter a side story raised. The intimacy or friendship object is
 * shown by item type, and a message is set from Apartment text. Cancel hands the stored callback
 * to HideModal.
 */
using UnityEngine;
using System;

/// <summary>
/// サイドストーリ報酬
/// </summary>
public class SideStoryResultParamModalController : ModalController
{
    /// <summary>親密度</summary>
    [SerializeField][DisplayName("親密度")] public GameObject intimacy;
    /// <summary>友好度</summary>
    [SerializeField][DisplayName("友好度")] public GameObject friendship;

    private Action closeAction;

    /// <summary>
    /// 更新情報設定
    /// </summary>
    public void SetData(MstSideStoryDormitoryData data, AppDefine.ITEM_TYPE itemType, System.Action callback)
    {
		txtTitle.SetLabel( AppTextData.GetText( "Apartment" , 4001 ) );
        closeAction = callback;

        // Any other item type hides both objects and leaves the message unchanged.
        intimacy.SafeActive(itemType == AppDefine.ITEM_TYPE.CHARA_CLOSENESS);
        friendship.SafeActive(itemType == AppDefine.ITEM_TYPE.CHARA_FRIENDSHIP);

        if (itemType == AppDefine.ITEM_TYPE.CHARA_CLOSENESS)
        {
            // Null data looks up chara id 0. If no chara is found, an empty name is passed into
            // text 4002.
            MstCharaData cData = Cache.mst.GetCharaData(data!=null?data.charaId:0);
			txtMessage.SetLabel( AppTextData.GetText( "Apartment" , 4002 , cData!= null?cData.charaName:string.Empty ) );
        }
        else if (itemType == AppDefine.ITEM_TYPE.CHARA_FRIENDSHIP)
        {
			txtMessage.SetLabel( AppTextData.GetText( "Apartment" , 4003 ) );
        }
    }




    
    public override void OnCancelButton()
    {
        HideModal(closeAction);
    }
}
