/*
 * Copies another object's renderer colour, or only its alpha, onto this object's renderer.
 * InitTarget looks for a SpriteRenderer, falling back to a plain Renderer, on both the target and
 * itself. If either side has neither, it switches the tracing off; otherwise it applies the
 * target's colour once. Update then reads the target colour each frame and writes it only when it
 * differs from the last value seen. The alpha can be squared before it is written.
 */
using UnityEngine;

/// <summary>
/// 何かのRendererの色を追従する(ごく軽い処理でパーティクルとかに便利)
/// </summary>
public class TraceColor : OtoBehavior {
	/// <summary>
	/// 追従する対象
	/// </summary>
	public GameObject target;

	/// <summary>
	/// 対象のSprite
	/// </summary>
	private SpriteRenderer	targetSprite;

	/// <summary>
	/// 対象のRenderer
	/// </summary>
	private Renderer		targetRenderer;

	/// <summary>
	/// 対象のRendererのデフォルト色
	/// </summary>
	private Color			targetColor;

	/// <summary>
	/// 自分のSprite
	/// </summary>
	private SpriteRenderer	mySprite;

	/// <summary>
	/// 自分のRenderer
	/// </summary>
	private Renderer		myRenderer;

	/// <summary>
	/// 追従するコンポーネントが有効かどうか
	/// </summary>
	private bool			isActive;
	
	/// <summary>
	/// 色全体ではなくアルファ値だけを追従する
	/// </summary>
	public bool isTraceAlpha;

	/// <summary>
	/// アルファ値だけを追従する時にそれを2乗する
	/// </summary>
	public bool isSquareAlpha;

	protected override void Start () {
		base.Awake ();
		InitTarget ();
	}
	private void InitTarget() {
		isActive = true;

		bool isInitSucceeded = false;
		if (target == null) {
			// With isActive false, Update does nothing from then on.
			isActive = false;
			return;
		}
		if (!isInitSucceeded) {
			//自分もよほどのことがなければSpriteRenderer
			targetSprite = target.GetComponent<SpriteRenderer> ();
			isInitSucceeded = (targetSprite != null);
		}
		if (!isInitSucceeded) {
			//SpriteRendererでなかったら、ただのRendererかもしれない
			targetRenderer = target.GetComponent<Renderer> ();
			isInitSucceeded = (targetRenderer != null);
		}
		if (!isInitSucceeded) {
			//それでも無理ならとりあえず動きを止める
			isActive = false;
			return;
		}
		
		// The flag is reset so the same SpriteRenderer-then-Renderer fallback runs for this
		// object.
		isInitSucceeded = false;
		if (!isInitSucceeded) {
			mySprite = this.gameObject.GetComponent<SpriteRenderer> ();
			isInitSucceeded = (mySprite != null);
		}
		if (!isInitSucceeded) {
			//SpriteRendererでなかったら、ただのRendererかもしれない
			myRenderer = this.gameObject.GetComponent<Renderer> ();
			isInitSucceeded = (myRenderer != null);
		}
		if (!isInitSucceeded) {
			//それでも無理ならとりあえず動きを止める
			isActive = false;
			return;
		}
		
		//SpriteだったらShareColorを使っちゃ駄目
		targetColor = GetTargetColor ();
		// Needed because Update writes only on a change from targetColor; without this, an
		// unchanging start colour would never be copied.
		if (isTraceAlpha) {
			SetAlpha(targetColor.a);
		} else {
			SetColor(targetColor);
		}

	}


	Color GetTargetColor()
	{
		if (targetSprite != null) {
			return targetSprite.color;
		} else if (targetRenderer != null) {
			// In Unity, Renderer.material returns a material instance for that renderer.
			return targetRenderer.material.color;
		}
		return Color.white;
	}

	void SetColor( Color color )
	{
		if (isSquareAlpha) {
			// Example: alpha 0.5 becomes 0.25.
			color.a *= color.a;
		}
		
		if (mySprite != null) {
			mySprite.color = color;
		} else if (myRenderer != null) {
			myRenderer.material.color = color;
		}
	}
	void SetAlpha( float alpha )
	{
		if (isSquareAlpha) {
			alpha *= alpha;
		}
		
		if (mySprite != null) {
			// Only the alpha is replaced; the own RGB stays as it is.
			Color color = mySprite.color;
			color.a = alpha;
			mySprite.color = color;
		} else if (myRenderer != null) {
			Color color = myRenderer.material.color;
			color.a = alpha;
			myRenderer.material.color = color;
		}
	}

	void Update () {
		if (isActive) {
			Color col = GetTargetColor ();
			if (col != targetColor) {
				if (isTraceAlpha) {
					SetAlpha(col.a);
				} else {
					SetColor(col);
				}
				// Stores the value before squaring, so the next comparison is made against the
				// target's real colour.
				targetColor = col;
			}
		}	
	}
}
