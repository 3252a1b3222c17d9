using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// AtlasのUVを参照するクラス
/// 
/// 生成すると自分が参照するSpriteAtlasMonoを参照カウントを上げる
/// 
/// 破棄すると参照しているSpriteAtlasMonoに参照の破棄を指示する
/// 
/// 0でSpriteAtlasMonoを破棄してくれるので、外部から明示的に破棄する必要はない
/// </summary>
public class SpriteAtlasUV : MonoBehaviour
{
	/// <summary>
	/// このAtlasを参照しているSpriteAtlasオブジェクトへの参照
	/// </summary>
	[HideInInspector]
	public SpriteAtlas _spriteAtlas;

	/// <summary>
	/// デバック用に編集可能で表示
	/// SpriteAtlasにデータがある場合は、0番が送られる
	/// </summary>
	[HideInInspector]
	public string _spriteName;

	/// <summary>
	/// このアトラスの対象Spriteの名称
	/// </summary>
	[HideInInspector]
	public string atlasPathName = string.Empty;

	private Image _image;
	private SpriteRenderer _spriteRenderer;
	private Sprite _sprite;

	/// <summary>
	/// assetフォルダだと0時で何かが起きると思われるので、
	/// resourcesに移動後はこのタグは削除する
	/// atlastのpathに書き出すクラスが存在する
	/// </summary>
	/// <value>The atlas.</value>
	//そのSpriteのパックタグ設定フィールド
	public SpriteAtlas spriteAtlas {
		get {
			// First access fetches the atlas and increments its count; OnDestroy later releases it
			// with Decrement.
			if (_spriteAtlas == null) {
				_spriteAtlas = SpriteAtlas.GetSpriteAtlas (atlasPathName);
			}
			return _spriteAtlas;
		}
		set {
			// Assigning an atlas here releases the previous one and calls Increment on the new one.
			if (_spriteAtlas == value) {
				return;
			}
			if (_spriteAtlas != null) {
				_spriteAtlas.Decrement();
			}
			_spriteAtlas = value;
			if (value != null) {
				value.Increment();
			}
			// Assigning an atlas selects its first sprite; an empty atlas or null clears the
			// sprite.
			if (value != null && value.sprites.Length > 0) {
				this.spriteName = value.sprites [0].name;
			} else {
				this.spriteName = null;
			}
		}
	}

	/// <summary>
	/// 名称
	/// </summary>
	/// <value>The name of the sprite.</value>
	public string spriteName {
		get {
			return _spriteName;
		}
		set {
			_spriteName = value;
			SetSprite ();
		}
	}

	/// <summary>
	/// 画像
	/// </summary>
	/// <value>The image.</value>
	private Image image {
		get {
			if (_image == null) {
				_image = GetComponent<Image> ();
			}
			return _image;
		}
	}

	public SpriteRenderer spriteRenderer {
		get {
			if (_spriteRenderer == null) {
				_spriteRenderer = GetComponent<SpriteRenderer> ();
			}
			return _spriteRenderer;
		}
	}

	/// <summary>
	/// 実際のSprite
	/// </summary>
	/// <value>The sprite.</value>
	private Sprite sprite {
		get {
			return _sprite;
		}
		set {
			// Both an Image and a SpriteRenderer receive the sprite when both are present.
			if (image != null) {
				image.sprite = value;
			}

			if (spriteRenderer != null) {
				spriteRenderer.sprite = value;
			}

			_sprite = value;
		}
	}

	/// <summary>
	/// 開始
	/// </summary>
	private void Awake () {
		// Goes through the spriteAtlas getter, so the atlas reference is taken when the component
		// wakes.
		SetSprite ();
	}

	/// <summary>
	/// マテリアル、画像、色の設定
	/// </summary>
	public void SetSprite() {
		Sprite sp = null;

		//Spriteデータをセット
		if (spriteAtlas != null) {
			sp = spriteAtlas.GetSprite (spriteName);
		}
		sprite = sp;
	}

	/// <summary>
	/// 色の設定
	/// </summary>
	/// <param name="color">Color.</param>
	public void SetImageColor(Color color) {

	}

	/// <summary>
	/// 画像の大きさを定義する長さを変更
	/// </summary>
	/// <param name="fillAmount"> 0.0f 〜 1.0f</param>
	public void SetImageFillAmount(float fillAmount) {

	}

	/// <summary>
	/// 画像サイズを取得
	/// </summary>
	/// <returns>The image size.</returns>
	public Vector2 GetImageSize() {
		Vector2 ret = Vector2.one;
		if(image != null) {
			ret = image.rectTransform.sizeDelta;
		}
		return ret;
	}
		
	/// <summary>
	/// 画像サイズを変更
	/// </summary>
	/// <param name="size">Size.</param>
	public void SetImageSize(Vector2 size) {
		if(image != null) {
			image.rectTransform.sizeDelta = size;
		}
	}

	/// <summary>
	/// 画像サイズをAtlasのサイズにセット
	/// </summary>
	public void SetNativeSize() {
		if(image != null) {
			image.SetNativeSize();
		}
	}

	/// <summary>
	/// 破棄
	/// </summary>
	void OnDestroy() {
		// The getter can fetch, and so increment, an atlas not loaded before, which this then
		// releases at once.
		if (spriteAtlas != null) {
			spriteAtlas.Decrement();
		}
	}
}
