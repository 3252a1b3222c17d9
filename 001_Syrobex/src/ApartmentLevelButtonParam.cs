using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 寮レベル報酬モーダルボタンパラメーター
/// </summary>
public class ApartmentLevelButtonParam : PrefabBehaviour {

	//***********************************
	//* enum
	//***********************************

	/// <summary>
	/// ボタンのタイプ
	/// </summary>
	public enum BUTTON_TYPE:int{

		/// <summary>
		/// These values pick the sprite pair and whether the image is mirrored in SetData.
		/// </summary>
		CENTER = 0,	//中央ボタン
		LEFT,		//左ボタン
		RIGHT,		//右ボタン
	}

	/// <summary>
	/// レベルテキスト
	/// </summary>
	[SerializeField, DisplayName("レベルテキスト")]
	private Text txtLevel;

	/// <summary>
	/// ボタンOFFの素材 左右
	/// </summary>
	[SerializeField, DisplayName("ボタンOFFの素材 左右")]
	private Sprite btnOffLeftRight;
	/// <summary>
	/// ボタンOFFの素材 中央
	/// </summary>
	[SerializeField, DisplayName("ボタンOFFの素材 中央")]
	private Sprite btnOffCenter;
	/// <summary>
	/// ボタンONの素材 左右
	/// </summary>
	[SerializeField, DisplayName("ボタンONの素材 左右")]
	private Sprite btnOnLeftRight;
	/// <summary>
	/// ボタンONの素材 中央
	/// </summary>
	[SerializeField, DisplayName("ボタンONの素材 中央")]
	private Sprite btnOnCenter;

	/// <summary>
	/// ボタンOFFImageNode
	/// </summary>
	[SerializeField, DisplayName("OFF")]
	private Image imgOff;
	/// <summary>
	/// ボタンONImageNode
	/// </summary>
	[SerializeField, DisplayName("ON")]
	private Image imgOn;
	/// <summary>
	/// 寮レベルボタン
	/// </summary>
    [SerializeField, DisplayName("ボタン")]
    public ButtonComponent btnLevel;

	/// <summary>
	/// オブジェクトのタイプ(アニメーション用)
	/// </summary>
	[SerializeField, DisplayName("オブジェクト")]
	private GameObject btnObj;

	private int page;

	private System.Action<int> callback;

	/// <summary>
	/// 寮ボタンのセッター
	/// </summary>
	/// <param name="min">最低値</param>
	/// <param name="max">最大値</param>
	/// <param name="type">ボタンの形</param>
	/// <param name="page">ページ</param>
	/// <param name="callback">ボタンのコールバック</param>
	public void SetData( int min , int max , BUTTON_TYPE type , int page ,System.Action<int> callback ){

		// Shows the level range, e.g. min 11 and max 20 give "11-20".
		txtLevel.SetLabel( string.Format( "{0}-{1}" , min , max ) );
		// page is the index passed back on tap, not the displayed level.
		this.page = page;
		this.callback = callback;

		switch (type) {
		case BUTTON_TYPE.CENTER:

			imgOff.sprite = this.btnOffCenter;
			imgOn.sprite = this.btnOnCenter;
			break;

		case BUTTON_TYPE.LEFT:

			imgOff.sprite = this.btnOffLeftRight;
			imgOn.sprite = this.btnOnLeftRight;
			// The left button reuses the right-hand sprites mirrored on X, so both ends share one
			// pair of images.
			imgOff.transform.SetLocalScaleX( -1 );
			imgOn.transform.SetLocalScaleX( -1 );
			break;

		case BUTTON_TYPE.RIGHT:
			imgOff.sprite = this.btnOffLeftRight;
			imgOn.sprite = this.btnOnLeftRight;
			break;

		default:
			break;
		}

		// The tap handler is re-registered each time SetData runs.
		this.btnLevel.SetBtnInit(BtnOption.GetDone(this.OnPushButton));

	}

	/// <summary>
	/// 寮ボタンを押した時に来るコールバック
	/// </summary>
	public void OnPushButton(){
		// With no callback the tap does nothing and the button stays off.
		if (this.callback != null) {
			// The button lights itself before the callback, which turns the previous page's button
			// off.
			btnLevel.State = true;
			this.callback (this.page);
		}
	}
}
