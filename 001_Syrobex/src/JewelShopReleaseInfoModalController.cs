/*
 * Shows a jewel set's release image and text, and forwards the decide and cancel buttons to the
 * caller. SetData stores the set, the callbacks and the image's prefab size. ViewActionPrep
 * downloads the image before the base preparation is allowed to finish. When the modal appears, it
 * sets the text, loads the image and resizes the background, which grows by however much the
 * image's native size exceeds the prefab size. The order matters: SetData, then ViewActionPrep,
 * then ViewActionWillApper.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ツキジュエル販売情報ウィンドウ
/// </summary>
public class JewelShopReleaseInfoModalController : ModalController
{
    //販売情報画像
    [SerializeField]
    private GameImageView releaseImage;
    //販売情報テキスト
    [SerializeField]
    private Text txtRelease;
    //背景
    [SerializeField]
    private Image backGround;

    //リリース画像
    private Image imgRelease;
    //リリース画像のデフォルトサイズ
    private Vector2 defaultSize;
    //背景に適用済みの差分サイズ
    private Vector2 appliedDiff;
    //上下の余白の大きさ
    private const float topMarginSize = 36f;
    //左右の余白の大きさ
    private const float sideMarginSize = 30f;

    //データ
    MstShopJewelData dispData;
    //決定ボタンのイベント
    private System.Action<MstShopJewelData> decideAction;
    //戻るボタンのイベント
    private System.Action cancelAction;

    //------------------------------------------------------------------------
    //	public
    //------------------------------------------------------------------------

    /// <summary>
    /// データセット
    /// </summary>
    /// <param name="targetJewelData"></param>
    /// <param name="_decideAction"></param>
    /// <param name="_cancelAction"></param>
    public void SetData(MstShopJewelData targetJewelData, System.Action<MstShopJewelData> _decideAction = null, System.Action _cancelAction = null)
    {
        dispData = targetJewelData;
        decideAction = _decideAction;
        cancelAction = _cancelAction;

        // If releaseImage has no Image component, imgRelease stays null and every background
        // resize is skipped.
        imgRelease = releaseImage.GetComponent<Image>();
        if (imgRelease != null)
        {
            // The size is captured before SetNativeSize changes it. Later differences are
            // therefore measured against the layout the prefab was built with.
            defaultSize = imgRelease.rectTransform.sizeDelta;
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void ViewActionPrep()
    {
        // The base preparation is deferred to the download's completion callback, so the modal
        // waits until the release image is in the cache.
        var comp = new ResourceDownLoad((AccessKeeper _keeper) => base.ViewActionPrep());
        // The file named by releaseFileName is queued for download into the PANEL cache, and
        // LoadImageName later reads it by the same name.
        comp.AddImage(dispData.releaseFileName, true, true, Cache.CACHE_TYPE.PANEL);
        ContentsBehaviour<AccessMonoManager>.Instance.AccessKeeperSet(comp, Access.LOADER_TYPE.Normal, Access.LOADER_TYPE.DownloadProgress);
    }

    /// <summary>
    /// 生成時にコール
    /// </summary>
    protected override void ViewActionWillApper()
    {
        base.ViewActionWillApper();

        //テキストの設定
        txtRelease.SetLabel(dispData.strNewReleaseInfo);
        //画像を読み込む
        releaseImage.LoadImageName(dispData.releaseFileName);

        //背景サイズを設定し、1フレーム後にも再設定
        SetBackGroundSize();
        // The resize runs now and again one frame later. The second run is harmless because the
        // Vector2 overload adds only the change since the diff it last applied.
        CallbackWaitForFrame(SetBackGroundSize, 1);
    }

    /// <summary>
    /// 背景サイズの設定
    /// </summary>
    private void SetBackGroundSize()
    {
        if (imgRelease != null)
        {
            imgRelease.SetNativeSize();
            var size = imgRelease.rectTransform.sizeDelta;
            // For example, a prefab size of 400x200 and a native size of 500x260 give a diff of
            // (100, 60).
            var diff = new Vector2(size.x - defaultSize.x, size.y - defaultSize.y);
            SetBackGroundSize(diff);
        }
    }

    /// <summary>
    /// 背景を差分サイズ分広げる
    /// </summary>
    /// <param name="diff"></param>
    private void SetBackGroundSize(Vector2 diff)
    {
        // For example, with a diff of (100, 60) the first call takes a 600x400 background to
        // 700x460 and records (100, 60). The next-frame call with the same diff then adds (0, 0).
        var size = backGround.rectTransform.sizeDelta;
        // Only the change from the difference already applied is added, so repeated calls do not
        // accumulate.
        backGround.rectTransform.sizeDelta = new Vector2(size.x + diff.x - appliedDiff.x, size.y + diff.y - appliedDiff.y);
        appliedDiff = diff;

        //画像しか無い場合はテキストを非表示にする
        if (string.IsNullOrEmpty(txtRelease.text))
        {
            // With no text, the diff-based size is overridden. The background becomes the image
            // size plus fixed margins, so a 500x260 image gives 530x296.
            txtRelease.gameObject.SetActive(false);
            //背景のサイズを再調整
            var imgSize = imgRelease.rectTransform.sizeDelta;
            backGround.rectTransform.sizeDelta = new Vector2(imgSize.x + sideMarginSize, imgSize.y + topMarginSize);
        }
    }

    /// <summary>
    /// 決定ボタン
    /// </summary>
    public override void OnDecideButton()
    {
        // The base decide handling runs first. Then the displayed set goes to the caller's
        // callback, if there is one.
        base.OnDecideButton();

        if (decideAction != null)
        {
            decideAction(dispData);
        }
    }

    /// <summary>
    /// キャンセルボタン
    /// </summary>
    public override void OnCancelButton()
    {
        // Cancel mirrors decide: the base handling runs first, then the optional callback.
        base.OnCancelButton();

        if (cancelAction != null)
        {
            cancelAction();
        }
    }
}
