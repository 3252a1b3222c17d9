using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class RendererOrder : MonoBehaviour {

	Renderer	myRenderer;

	/// <summary>
	/// 基準にするTransform
	/// 初期値は自身のTransform
	/// </summary>
	public Transform target;

	/// <summary>
	/// SortLayer名
	/// </summary>
	public string	layerName = "Default";

	/// <summary>
	/// SortLayerを再取得する
	/// </summary>
	public bool		updateSortLayer;

	/// <summary>
	/// 最大Order
	/// </summary>
	public int		maxOrder = int.MaxValue;

	/// <summary>
	/// マイナスのScaleを持っていたら減算する値
	/// </summary>
	public int		addMinusScale = -1;

	/// <summary>
	/// 動きをチェックする間隔
	/// </summary>
	public float	checkTiming = 0.05f;

	/// <summary>
	/// 最終的なPosition加算値
	/// </summary>
	public int addDepth;

	/// <summary>
	/// 変更を検出するための比較値
	/// </summary>
	private float nowPositionZ = float.NaN;

	/// <summary>
	/// 変更を検出するための比較値
	/// </summary>
	public int	orderNo;

	/// <summary>
	/// タイマー
	/// </summary>
	private float nowTime;

	void Start () {
		if (target == null) {
			target = this.transform;
		}

		myRenderer = GetComponent<Renderer> ();
	}

	void Update () {
		nowTime += Time.deltaTime;
		// Sorting is recomputed at most every checkTiming seconds, and only when the z position
		// changed.
		if (nowTime < checkTiming) {
			return;
		}

		nowTime = 0f;
	
		if( nowPositionZ != target.position.z ) {
			//OrderProgressが変わっちゃったんではちゃんと動かないのであんまりやらないで
			orderNo = (int)(target.position.z * -1f);
			if( this.transform.lossyScale.x < 0 ) {
				orderNo += addMinusScale;
			}
			// Clamps so the final sortingOrder never exceeds maxOrder.
			if( orderNo+addDepth >= maxOrder ) {
				orderNo = maxOrder-addDepth;
			}
			myRenderer.sortingOrder = orderNo+addDepth;

			if (updateSortLayer) {
				myRenderer.sortingLayerName = layerName;
				updateSortLayer = false;
			}

			nowPositionZ = target.position.z;
		}

		//チェック間隔が０以下なら、もう自分のUpdateをチェックしない。parent.sortingOrderで済むやん
		if (checkTiming <= 0f) {
			// With zero or negative interval the order is set once on the first frame, then the
			// component turns itself off.
			this.enabled = false;
		}
	}
}
