/*
 * Shows an achievement's detail text and, when the achievement names a target page, a shortcut
 * button whose label and icon are chosen from that page name. Pressing the button closes the modal
 * and then opens the page. The outing page is the exception: it opens an outing monitor modal
 * while an outing is in progress, and otherwise opens the outing top page. The monitor modal
 * receives callbacks back into this controller, including OnOutingButton itself, so the outing
 * flow can reopen the monitor with fresh state.
 */
using UnityEngine;
using UnityEngine.UI;
using Syrobex;

public class AchievementDetailModalController : ModalController
{
    [SerializeField, DisplayName("ページ遷移ボタン")] ButtonComponent btnToPage;
    [SerializeField, DisplayName("詳細テキスト")] Text txtDetail = null;

    [SerializeField, DisplayName("icon")] Image btnIcon;
    [SerializeField, DisplayName("ボタンテキスト")] Text txtBtnName;
    [SerializeField, DisplayName("icon textures")] Texture[] iconTextures;
    AchievementApiBaseData achiData;
    bool isShowCompleteOuting = false;

    protected override void Awake()
    {
        // The button is bound before the base Awake runs.
        btnToPage.SetBtnInit(OnToPageBtn);
        base.Awake();
    }

    public void SetData(AchievementApiBaseData data)
    {
        achiData = data;

        txtDetail.SetLabel(data.text, false);
        // An empty page name hides the button. Any other name shows it, and an unrecognised name
        // falls to the default case, leaving an empty label and a null texture.
        if(achiData.pageName == string.Empty)
        {
            btnToPage.SafeActive(false);
        }
        else
        {
            btnToPage.SafeActive(true);
            string str = string.Empty;
            Texture btnTexture = null;

            // iconTextures needs at least eight entries. Index 0 is shared by the live, event
            // live, event and sugoroku pages.
            switch (achiData.pageName)
            {
                case "LIVE_MUSIC_SELECT":
                    str = "LIVEへ";
                    btnTexture = iconTextures[0];
                    break;
                case "DRAMA_TOP":
                    str = "ドラマへ";
                    btnTexture = iconTextures[1];
                    break;
                case "TALENT_TOP":
                    str = "タレントへ";
                    btnTexture = iconTextures[2];
                    break;
                case "APARTMENT_TOP":
                    str = "ツキノ寮へ";
                    btnTexture = iconTextures[3];
                    break;
                case "COMMU_TOP":
                    str = "おねだりへ";
                    btnTexture = iconTextures[4];
                    break;
                case "APARTMENT_OUTING":
                    str = "おでかけへ";
                    btnTexture = iconTextures[5];
                    break;
                case "USER_PROFILE":
                    str = "プロフィールへ";
                    btnTexture = iconTextures[6];
                    break;
                case "EVENT_MUSIC_SELECT":
                    str = "イベントLIVEへ";
                    btnTexture = iconTextures[0];
                    break;
                case "EVENT_TOP":
                case "SUGOROKU_TOP":
                    str = "イベントへ";
                    btnTexture = iconTextures[0];
                    break;
                case "STUDIO_TOP":
                    str = "撮影スタジオへ";
                    btnTexture = iconTextures[7];
                    break;

                default:
                    break;
            }

            txtBtnName.SetLabel(str);
            btnIcon.SetImage(btnTexture);
        }
    }

    void OnToPageBtn()
    {
        // Navigation runs in the hide-completion callback, so it happens only after this modal has
        // closed.
        HideModal(() =>
        {
            if (achiData.pageName == "APARTMENT_OUTING") // おでかけは別で処理
            {
                OnOutingButton();
            }
            else
            {
                PageManager.Open(achiData.pageName, true, achiData.tranParam);
            }
        });
    }

    protected override void ViewActionWillApper()
    {
        base.ViewActionWillApper();
    }

    protected override void ViewActionWillDisappear()
    {
        base.ViewActionWillDisappear();
    }

    public void OnOutingButton()
    {
        if (Cache.user.IsOuting())
        {
            DisplayOption option = new DisplayOption("Prefabs/Modal/Apartment/OutingMonitorModal");
            ModalMonoManager.Open(option, true, (ctrl) =>
            {
                OutingMonitorModalController c = ctrl as OutingMonitorModalController;
                if (null != c)
                {
                    // The flag passed here tells the monitor whether a completed outing has
                    // already been shown once.
                    c.SetData(OnOutingDialogShortcutDecide, OnOutingDialogCompleteDecide, OnOutingButton, isShowCompleteOuting);
                }
            });

            // The flag becomes true once a completed outing is seen, and this class never sets it
            // back to false.
            UserOutingData userOutingData = Cache.user.GetUserOutingData();
            if (userOutingData.IsComplete && !isShowCompleteOuting)
            {
                isShowCompleteOuting = true;
            }
        }
        else
        {
            PageManager.Open("OUTING_TOP", true);
        }
    }
    /// <summary>
    /// おでかけ クイック完了ダイアログ 決定ボタン押下
    /// </summary>
    private void OnOutingDialogShortcutDecide(int useAp)
    {
        // After the shortened outing request succeeds, OnOutingButton runs again to reopen the
        // monitor with the updated outing state.
        ContentsBehaviour<ApartmentManager>.Instance.RequestShortTimeOuting(useAp, () => OnOutingButton());
    }

    /// <summary>
    /// おでかけ 達成完了ダイアログ 決定ボタン押下
    /// </summary>
    private void OnOutingDialogCompleteDecide()
    {
        ContentsBehaviour<ApartmentManager>.Instance.RequestCompleteOuting();
    }
}
