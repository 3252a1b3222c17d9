/*
 * Shows a player's rank, name and comment, plus either the birthday for the player's own profile
 * or the last login for another player. InitView keeps the profile data and picks the branch from
 * userState. The public setters later overwrite single labels with edited text and leave the
 * stored data unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerInformationView : PrefabBehaviour
{
    [SerializeField]
    [DisplayName("プレイヤーランク")]
    private Text txtPlayerRank = null;

    [SerializeField]
    [DisplayName("プレイヤー名")]
    private Text txtPlayerName = null;

    [SerializeField]
    [DisplayName("誕生日")]
    private Text txtPlayerBirthDay = null;

    [SerializeField]
    [DisplayName("最終ログイン")]
    private Text txtPlayerLastLogIn = null;

    [SerializeField]
    private GameObject gmoBirthDayRoot = null;

    [SerializeField]
    private GameObject gmoLastLogin = null;

    [SerializeField]
    [DisplayName("コメント")]
    private Text txtComment = null;

    private UserParamData userParamData = null;

    public void InitView
    (
        UserParamData userParamData,
        System.Action actionEditUserName = null,
        System.Action actionEditBirthDay = null,
        System.Action actionEditComment = null
    )
    {
        this.userParamData = userParamData;
        this.txtPlayerName.SetLabel(this.userParamData.nickName);
        this.txtPlayerRank.SetLabel(this.userParamData.rank);
        this.txtComment.SetLabel(this.userParamData.comment);
        // The own birthday is read through AppKvsManager.user rather than from userParamData.
        if (this.userParamData.userState == AppDefine.USER_PRAM_STATE.OWN)
        {
            this.gmoLastLogin.SafeActive(false);
            this.gmoBirthDayRoot.SafeActive(true);

            // 誕生日
            SetPlayerBirthDay(AppKvsManager.user.GetUserBirthMonth(), AppKvsManager.user.GetUserBirthDay());
        }
        else
        {
            this.gmoLastLogin.SafeActive(true);
            this.gmoBirthDayRoot.SafeActive(false);
            this.txtPlayerLastLogIn.SetLabel(FriendUtility.FormatSetting(this.userParamData.lastLogin));
        }
    }

    public void SetPlayerBirthDay(int month, int day)
    {
        // Month followed by 月 and day followed by 日, without zero padding: month m and day d give
        // m月d日.
        this.txtPlayerBirthDay.SetLabel(string.Format("{0}月{1}日", month, day));
    }

    /// <summary>
    /// Changes only the label; userParamData keeps its old value, as in the two setters below.
    /// </summary>
    public void SetNameTextInput(string inputText)
    {
        this.txtPlayerName.SetLabel(inputText);
    }
    public void SetBirthDayTextInput(string inputText)
    {
        this.txtPlayerBirthDay.SetLabel(inputText);
    }
    public void SetCommentTextInput(string inputText)
    {
        this.txtComment.SetLabel(inputText);
    }
}
