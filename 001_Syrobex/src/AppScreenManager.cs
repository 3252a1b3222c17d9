/*
 * Derives a reference UI size from the base content size and the current screen aspect ratio. When
 * the screen is wider than the base ratio, the base width is stretched; when it is taller, the
 * base height is stretched, so the result matches the screen's aspect. That result is then
 * optionally capped at a maximum aspect, and its growth over the base is kept as diffSize. Every
 * size getter calls UpdateSize first, and UpdateSize recomputes only when Screen.width or
 * Screen.height differ from the cached size.
 */
using UnityEngine;

public class AppScreenManager
{
	public bool isFitWidth{ get; private set; }

	private Vector2 _manualSize;
	private Vector2 _diffSize;
	private Vector2 _currentSize;
	private Vector2 _currentRatio;

	private bool isLimitMaxAspect = true;

	/// <summary>
	/// 起動時アプリ側で自動リサイズされた値
	/// </summary>
	private Vector2 _defaultScreenSize = new Vector2(Screen.width, Screen.height);
	
	public AppScreenManager()
	{
		// A zero cached size makes the first UpdateSize call recompute everything.
		this.currentSize = Vector2.zero;
		this.currentRatio = Vector2.one;
		this.manualSize = this.baseSize;
	}

	public Vector2 defaultScreenSize
	{
		get { return this._defaultScreenSize; }
	}

	public Vector2 baseSize
	{
		get { return DEFINE_APP.SCREEN.CONTENT_MIN; }
	}

	public float baseRatio
	{
		get { return this.baseSize.x / this.baseSize.y; }
	}

	public Vector2 manualSize
	{
		get
		{ 
			UpdateSize(); 
			return this._manualSize;
		}
		
		private set { this._manualSize = value; }
	}

	public Vector2 diffSize
	{
		get
		{ 
			UpdateSize(); 
			return this._diffSize;
		}
		
		private set { this._diffSize = value; }
	}

	public Vector2 currentSize
	{
		get
		{ 
			UpdateSize(); 
			return this._currentSize;
		}
		
		private set { this._currentSize = value; }
	}

	public Vector2 currentRatio
	{
		get
		{ 
			UpdateSize(); 
			return this._currentRatio;
		}
		
		private set { this._currentRatio = value; }
	}

	public float screenUnitSize
	{
		// Screen pixels per reference unit along the width.
		get{ return this.currentSize.x / this.manualSize.x; }
	}

	public void UpdateSize()
	{
		var tempScreenSize = new Vector2(Screen.width,Screen.height);
		if(this._currentSize.x == tempScreenSize.x  && this._currentSize.y == tempScreenSize.y)
		{
			return;
		}

		this.currentSize = tempScreenSize;
		
		var screenRatio = tempScreenSize.x / tempScreenSize.y;
		// 現在の比率と基準の比率から uiRootScaleの画面サイズ(orthographicSize*2)をどれだけ変更しなければいけないか出す。
		var scaleSize = Vector2.one;

		// 今回は基準となるサイズのアスペクト比と現在の画面比率から倍率を計算し、短辺を基準に倍率を計算する。
		// 基準となるサイズが 9:16で今回は 2:3なので短辺は横長は高さ、縦長は幅
		this.isFitWidth = screenRatio > this.baseRatio;
		// For example, with a base of 720x1280 (ratio 0.5625), a 1536x2048 screen (ratio 0.75)
		// gives x = 1.333, manualSize 960x1280 and diffSize 240x0. A 1080x2340 screen (ratio
		// 0.4615) gives y = 1.21875, manualSize 720x1560 and diffSize 0x280.
		if(this.isFitWidth) //現在より横長
		{
			scaleSize.x = screenRatio / this.baseRatio;
		}
		else //現在より縦長
		{
			scaleSize.y = this.baseRatio / screenRatio;
		}
		this.currentRatio = scaleSize;
		
		this._manualSize = this.GetScaleSize(this.baseSize);
		
		// When the long side exceeds the short side times MAX_ASPECT_RATE, x*MAX/aspect simplifies
		// to short side times MAX, so the long side is cut to exactly that.
		if (this.isLimitMaxAspect)
		{
			if (this._manualSize.x >= this._manualSize.y)
			{
				float aspect = this._manualSize.x/this._manualSize.y;
				if (aspect > DEFINE_APP.SCREEN.MAX_ASPECT_RATE)
				{
					this._manualSize.x = this._manualSize.x*DEFINE_APP.SCREEN.MAX_ASPECT_RATE/aspect;
				}
			}
			else
			{
				float aspect = this._manualSize.y/this._manualSize.x;
				if (aspect > DEFINE_APP.SCREEN.MAX_ASPECT_RATE)
				{
					this._manualSize.y = this._manualSize.y*DEFINE_APP.SCREEN.MAX_ASPECT_RATE/aspect;
				}
			}
		}
		
		this.diffSize = new Vector2(this._manualSize.x - this.baseSize.x, this._manualSize.y - this.baseSize.y);
	}

	/// <summary>
	/// 基準解像度で渡したサイズを現在のサイズに合わせて調整します
	/// </summary>
	public Vector3 GetScaleSize(Vector3 size, bool isHorizontal = true, bool isVertical = true)
	{
		if(isHorizontal)
		{
			size.x *= this.currentRatio.x;
		}

		if(isVertical)
		{
			size.y *= this.currentRatio.y;
		}
		
		return size;
	}

	/// <summary>
	/// 基準解像度で渡したサイズを現在のサイズに合わせて調整します
	/// </summary>
	public Vector3 GetExtendSize(Vector3 size, bool isHorizontal = true, bool isVertical = true)
	{
		UpdateSize();

		if(isHorizontal)
		{
			size.x += this.diffSize.x;
		}
		
		if(isVertical)
		{
			size.y += this.diffSize.y;
		}

		return size;
	}

	/// <summary>
	/// ステータスバーのサイズ(dp)ゲット
	/// </summary>
	/// <returns>The statusbar height.</returns>
	public int GeStatusBarHeight()
	{
		return 0;
	}
}
