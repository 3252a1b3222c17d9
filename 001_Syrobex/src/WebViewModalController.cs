/*
 * Modal that shows a web page in a WebViewObject. SetData stores the URL and sets the title and
 * button type. The page is loaded only in AnimOpened, after the open animation ends. There the
 * view is initialized, loaded, made visible and given margins computed from marker transforms. OK
 * and close both hide the web view before the base button handling runs.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// WebView モーダル
/// </summary>
public class WebViewModalController : ButtonStandardModalController
{
	/// <summary>
	/// If nothing is assigned in the inspector, this component is added to the GameObject in
	/// AnimOpened.
	/// </summary>
	[SerializeField]
	private WebViewObject webViewObject = null;

	/// <summary>
	/// The four Screen markers give the reference screen edges in world space, and the four View
	/// markers below give the edges of the web view area.
	/// </summary>
	[SerializeField, Header("スクリーン座標の取得")]
	private Transform trnTopScreen = null;
	[SerializeField]
	private Transform trnBottomScreen = null;
	[SerializeField]
	private Transform trnLeftScreen = null;
	[SerializeField]
	private Transform trnRightScreen = null;

	[SerializeField, Header("WebView表示領域")]
	private Transform trnViewTop = null;
	[SerializeField]
	private Transform trnViewBottom = null;
	[SerializeField]
	private Transform trnViewLeft = null;
	[SerializeField]
	private Transform trnViewRight = null;

	/// <summary>
	/// Set only by SetData and read only in AnimOpened, so SetData must be called before the modal
	/// opens.
	/// </summary>
	private string openUrl = string.Empty;

	/// <summary>
	/// データ設定
	/// </summary>
	public void SetData( string title, string url, BTN_TYPE btnType = BTN_TYPE.CLOSE, BtnOption decide = null, BtnOption cancel = null )
	{
		openUrl = url;
		SetDecideButton( decide );
		SetCancelButton( cancel );
		AppData apd = TreeData.Map;
		apd["title"] = title;
		apd["button_type"] = (int)btnType;
		DisplaySetting( apd );
	}

	/// <summary>
	/// モーダル開始アクション
	/// </summary>
	protected override void ViewActionWillApper()
	{
		base.ViewActionWillApper();
	}

	/// <summary>
	/// オープンアニメーション完了時にWebViewをロードする
	/// </summary>
	public override void AnimOpened()
	{
		base.AnimOpened();

		//WebVIewコンポーネント作成
		if( webViewObject == null ) webViewObject = gameObject.AddComponent<WebViewObject>();

		AppDebug.Log( "openUrl:" + openUrl, "Develop" );

		webViewObject.Init();
		webViewObject.LoadURL( openUrl );
		webViewObject.SetVisibility( true );

		// スクリーンの座標を取得し、Webviewの表示領域を計算する
		int top = Screen.height / 9;
		int bottom = 0;
		int left = 0;
		int right = 0;

		// TopとBottomの座標が割り当てられている時
		if( trnTopScreen != null && trnBottomScreen != null )
		{
			// TopとBottomの差
			float um = trnTopScreen.position.y - trnBottomScreen.position.y;

			if( trnTopScreen != null )
			{
				// Each margin is the marker gap as a fraction of the screen-marker span, times the
				// height in pixels. For example, a span of 10 with the view top 1 unit below the
				// screen top, on a height of 1920, gives 192 pixels.
				float ue = ( trnTopScreen.position.y - trnViewTop.position.y ) / um;
				top = (int)( Screen.height * ue );
			}

			if( trnBottomScreen != null )
			{
				float un = ( trnViewBottom.position.y - trnBottomScreen.position.y ) / um;
				bottom = (int)( Screen.height * un );
			}
		}

		// LeftとRightの座標が割り当てられている時
		if( trnLeftScreen != null && trnRightScreen != null )
		{
			// LeftとRightの差
			float um = trnRightScreen.position.x - trnLeftScreen.position.x;

			if( trnLeftScreen != null )
			{
				// The horizontal margins use the same ratio, measured against the left-right span
				// and Screen.width.
				float ue = ( trnViewLeft.position.x - trnLeftScreen.position.x) / um;
				left = (int)( Screen.width * ue );
			}
			if( trnRightScreen != null )
			{
				float un = ( trnRightScreen.position.x - trnViewRight.position.x ) / um;
				right = (int)( Screen.width * un );
			}
		}

		webViewObject.SetMargins( left, top, right, bottom );
	}


	/// <summary>
	/// OKボタン
	/// </summary>
	public override void OnDecideButton()
	{
		if( webViewObject != null )
		{
			// The web view is hidden before the base handling closes the modal.
			webViewObject.SetVisibility( false );
		}

		base.OnDecideButton();
	}

	/// <summary>
	/// クローズボタン
	///  モーダルを閉じる時はOnCancelButtonが呼ばれる
	/// </summary>
	public override void OnCancelButton()
	{
		if( webViewObject != null )
		{
			// Same hiding step as OK, because closing the modal runs through OnCancelButton.
			webViewObject.SetVisibility( false );
		}

		base.OnCancelButton();
	}
}
