/*
 * Fills the user fields shared by the views built on it, such as FriendListDataView, from a
 * UserParamData. These are rank, name, last-login text, a trimmed comment, the favourite card
 * image, and an avatar loaded as a child prefab. Rank, name and login text are used
 * unconditionally, while the comment, card and avatar parent are null-checked so a prefab may
 * leave them out.
 */
using Syrobex;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ユーザーパラメータビュー
/// </summary>
public class UserParamView : PrefabBehaviour
{
    /// <summary>
    /// アバターイメージ親
    /// </summary>
    [SerializeField, DisplayName("アバターイメージ親")]
    private Transform tranAvatarImageParent = null;

    /// <summary>
    /// ランクテキスト
    /// </summary>
    [SerializeField, DisplayName("ツキノランク")]
    private Text txtRank = null;

    /// <summary>
    /// プレイヤー名テキスト
    /// </summary>
    [SerializeField, DisplayName("プレイヤー名")]
    private Text txtPlayerName = null;

    /// <summary>
    /// 最終ログイン時間テキスト
    /// </summary>
    [SerializeField, DisplayName("最終ログイン時間")]
    private Text txtFinalLoginTime = null;

    /// <summary>
    /// コメントテキスト
    /// </summary>
    [SerializeField, DisplayName("コメント")]
    private Text txtComment = null;

    /// <summary>
    /// カードデータビュー
    /// </summary>
    [SerializeField, DisplayName("カードイメージ")]
    private CardImageView cardImage = null;

    /// <summary>
    /// アバター表示用タイプ
    /// </summary>
    [SerializeField, DisplayName("アバター表示タイプ")]
    private AppDefine.AVATAR_DISP_PATTERN avatarDispPattern = AppDefine.AVATAR_DISP_PATTERN.CIRCLE;

    public void InitParam(UserParamData param)
    {
        //ランク設定
        txtRank.SetLabel(param.rank);

        //プレイヤー名設定
        txtPlayerName.SetLabel(param.nickName);

        //最終ログイン時間設定
        txtFinalLoginTime.SetLabel(FriendUtility.GetTimeLagLastLoginFormat(param.lastLogin));

        //コメント設定
        if (txtComment != null)
        {
            string overrunComment = param.comment;
            // The comment is first laid out for the text width and then capped. Formatted text
            // longer than 50 characters is cut to 50 with "..." appended, so a 70-character result
            // becomes 53 characters. The cap counts the formatted text, not the raw comment.
            overrunComment = HyphenationJpnUtility.GetFormatedText(txtComment, overrunComment, txtComment.rectTransform.rect.width);
            if(50 < overrunComment.Length)
            {
                overrunComment = overrunComment.Substring( 0, 50 );
                overrunComment += "...";
            }

            txtComment.SetLabel( overrunComment );
        }

        //カード画像
        if( null != this.cardImage )
        {
            // The card is looked up in master data by favoriteCardId and shown with the
            // favourite's awakening count.
            this.cardImage.InitCardImage( Cache.mst.GetCardData( param.favoriteCardId ), param.GetFavoriteAwakingCount() );
        }

        //アバター
        if (tranAvatarImageParent != null)
        {
            // A new avatar view is loaded on every call. Once loaded, it receives the avatar data
            // and display pattern, is scaled to FRIEND_AVATAR_SIZE, and is then shown.
            PrefabBehaviour.Load<AvatarImageDataView>("Prefabs/Other/Parts/AvatarImageDataView", tranAvatarImageParent, avatarView =>
            {
                avatarView.InitDataView(param.avatarData, avatarDispPattern);
                avatarView.ScallSetting(AppDefine.FRIEND_AVATAR_SIZE);
                avatarView.ViewWillApper();
            });
        }
    }
}
