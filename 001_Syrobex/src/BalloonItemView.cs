using UnityEngine;

/// <summary>
/// バルーンオブジェクト
/// </summary>
public class BalloonItemView : PrefabBehaviour
{

	/// <summary>パス</summary>
	private const string PREFAB_PATH = "Prefabs/Common/Parts/BalloonItemView";

	/// <summary>
	/// バルーンアイコン画像
	/// </summary>
	[SerializeField] private UnityEngine.UI.Image icon;

	/// <summary>経過時間計測用</summary>
	float   deltaTime;

	/// <summary>表示制限時間要素</summary>
	float   limitTime;

	/// <summary>
	/// 初期化<br />
	/// 作成出来なかった場合は null を返す
	/// </summary>
	/// <param name="sprite">バルーンアイコン</param>
	/// <param name="parent">親オブジェクト</param>
	public static BalloonItemView Create( Sprite sprite,Transform parent = null )
	{
		return Create(sprite, 0.0f, Vector3.zero, parent);
	}

	/// <summary>
	/// 初期化<br />
	/// 作成出来なかった場合は null を返す
	/// </summary>
	/// <param name="sprite">バルーンアイコン</param>
	/// <param name="pos">表示位置</param>
	/// <param name="parent">親オブジェクト</param>
	public static BalloonItemView Create( Sprite sprite, Vector3 pos, Transform parent = null )
	{
		return Create(sprite, 0.0f, pos, parent);
	}

	/// <summary>
	/// 初期化<br />
	/// 作成出来なかった場合は null を返す
	/// </summary>
	/// <param name="sprite">バルーンアイコン</param>
	/// <param name="time">表示時間（０：無制限）</param>
	/// <param name="pos">表示位置</param>
	/// <param name="parent">親オブジェクト</param>
	public static BalloonItemView Create( Sprite sprite, float time, Vector3 pos, Transform parent = null )
	{
		BalloonItemView view = null;
		// The view is set inside the callback, so Create returns non-null only if Load runs the
		// callback before it returns.
		Load<BalloonItemView>( PREFAB_PATH, parent, ( _view ) => {
			view = _view;
			if( null != view )
			{
				view.cacheTransform.localPosition = pos;
				view.SetData( sprite, time );
				view.ViewWillApper();
			}
		} );

		return view;
	}

	/// <summary>
	/// 表示時間計測
	/// </summary>
	void Update() {
		// 非表示・制約無しは除外
		if(		BASE_STATUS.DID_APPER == baseStatus &&
				0.0f < limitTime ) {
			// 制限付き
			deltaTime += Time.deltaTime;
			// Counts only while shown and with a positive limit, so 0 never expires. It uses the
			// scaled Time.deltaTime, so the time scale changes the lifetime.
			if( deltaTime > limitTime ) {
				// 破棄
				ViewWillDestroy();
			}
		}
	}

	/// <summary>
	/// バルーン情報設定
	/// </summary>
	/// <param name="sprite">バルーンアイコン</param>
	/// <param name="time">表示時間（０：無制限）</param>
	public void SetData( Sprite sprite, float time = 0.0f) {
		if(null != icon)
		{
			icon.sprite = sprite;
		}

		// 表示設定
		deltaTime = 0.0f;
		// Resetting the elapsed time makes each SetData restart the countdown.
		limitTime = time;
	}


	public GameObject GetIconObject()
	{
		if( this.icon != null )
		{
			return this.icon.gameObject;
		}
		return null;
	}
}
