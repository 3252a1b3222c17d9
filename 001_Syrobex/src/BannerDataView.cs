/*
 * Shows one banner image. InitView stores the BannerData and a selection callback, binds the
 * button and loads the banner image. ViewUpdate reloads the image from the stored data.
 */
using System;
using UnityEngine;

/// <summary>
/// バナー表示Prefab
/// 親から渡されるデータでバナーを表示します
/// </summary>
public class BannerDataView : PrefabBehaviour {

    [SerializeField]
    GameImageView image;

    [SerializeField]
    [DisplayName("ボタン")]
    private ButtonComponent button = null;

    private System.Action<BannerDataView> selectAction = null;

    /// <summary>
    /// 初期化
    /// </summary>
    public void InitView(BannerData data, System.Action<BannerDataView> selectAction = null) {
        // The data and callback are stored before the button is bound, so the first tap already
        // sees both. Every call rebinds the button.
        this.myData = data;
        this.selectAction = selectAction;
        button.SetBtnInit(OnSelected, true);

        if (data != null)
        {
            // The resource field is cast to string to use it as the image name.
            this.image.LoadImageName((string)data.resource, DEFINE_FILE.RESOURCE_TYPE.BANNER);
        }
    }

    /// <summary>
    /// Public so selection handlers can read which banner was tapped.
    /// </summary>
    public BannerData myData { get; private set; }

    private void OnSelected() {
        if (selectAction != null) {
            // Passes the view itself, so the handler reads the banner through myData.
            selectAction(this);
        }
    }

    /// <summary>
    /// 自分の持つデータを元に表示を更新
    /// </summary>
	public override void ViewUpdate()
	{
		if (this.myData != null)
		{
			this.image.LoadImageName((string)this.myData.resource, DEFINE_FILE.RESOURCE_TYPE.BANNER);
		}
		base.ViewUpdate();
	}
}
