/*
 * Scales content and cameras to the screen size. Awake caches each listed camera's orthographic
 * size and field of view. When the screen size changes, Update recomputes ContentScale. If
 * Screen.height divided by that scale exceeds ContentHeightMax, Update widens every camera by the
 * overflow ratio; otherwise it restores the cached values.
 */
#pragma warning disable 618

using UnityEngine;

[RequireComponent(typeof(UIRoot))]
public class OtoScreenScaler : MonoBehaviour 
{
	protected const int _INVALID = -1;

	public const float ASPECT_RATIO_X9_Y16 = 0.5625f;
	public const float ASPECT_RATIO_X2_Y3  = 0.6666667f;
	public const float ASPECT_RATIO_X3_Y4  = 0.75f;

	public UnityEngine.Camera[] _cameraList;
	private float[]				_cameraSizes;
	private float[]				_cameraViews;

	public	bool BestScalingForMobile = true;
	public	float ContentScale = 1.0f;
	public	float ContentScaleMin = 0.5f;
	public	int ContentWidthMin = 640;
	public	int ContentWidthMax = 768;
	public	int ContentHeightMin = 960;
	public	int ContentHeightMax = 1136;
	
	protected int _prevScreenHeight;
	protected int _prevScreenWidth;
	
	public void Awake()
	{
		this._prevScreenHeight = OtoScreenScaler._INVALID;
		this._prevScreenWidth = OtoScreenScaler._INVALID;
		
		_cameraSizes	= new float[ _cameraList.Length ];
		_cameraViews	= new float[ _cameraList.Length ];
		for( int i=0; i<_cameraList.Length; i++ )
		{
			// The cached originals let each resize scale from the starting values instead of
			// compounding.
			_cameraSizes[i] = _cameraList[i].orthographicSize;
			_cameraViews[i] = _cameraList[i].fieldOfView;
		}
	}

	public float BestScaleForMobile()
	{
		float widthScale = this.BestScaleForAxis(Screen.width, this.ContentWidthMin, this.ContentWidthMax);
		float heightScale = this.BestScaleForAxis(Screen.height, this.ContentHeightMin, this.ContentHeightMax);
		// The smaller axis scale wins, so content fits both width and height.
		return Mathf.Min(widthScale, heightScale);
	}

	public float BestScaleForAxis(int screenExtent, int contentExtentLower, int contentExtentUpper)
	{
		float scale = 1f;
		// Example: a width of 1080 against a minimum of 640 gives 1.6875, fraction 0.6875, so the
		// scale is 1.5; a width of 320 gives 0.5, which is clamped to ContentScaleMin.
		var floatScale = (float) screenExtent / (float) contentExtentLower;
		float ceilingScale = (float) screenExtent / (float) contentExtentUpper;
		float scaleFract = floatScale -  Mathf.Floor(floatScale);
		float ceilingFract = ceilingScale - Mathf.Floor(ceilingScale);
		// Below 1, the raw ratio is used, down to ContentScaleMin; from 1 up, the ratio snaps down
		// to a whole or half step.
		if (floatScale <= this.ContentScaleMin)
		{
			scale = this.ContentScaleMin;
		}
		else if (floatScale < 1f)
		{
			scale = floatScale;
		}
		else if (scaleFract < 0.5f)
		{
			scale = Mathf.Floor(floatScale);
		}
		else if (scaleFract >= 0.5f)
		{
			scale = Mathf.Floor(floatScale) + 0.5f;
		}
		else if (ceilingFract < 0.5f)
		{
			scale = Mathf.Floor(ceilingScale);
		}
		else if (ceilingFract >= 0.5f)
		{
			scale = Mathf.Floor(ceilingScale) + 0.5f;
		}

		// Guards a zero scale, for example from a ContentScaleMin of 0, because Update divides by
		// the result.
		if (Mathf.Approximately(scale, 0f))
		{
			scale = 1.0f;
		}
		return scale;
	}

 
	public void SetViewPort()
	{
		Camera camera = Camera.main;
		if(camera)
        { 
			SetViewPort(camera);
		}
	}

	public void SetViewPort(Camera camera)
	{
	}

	public void Update()
	{
		// Runs on the first frame and on each size change, since Awake sets both stored sizes to
		// -1.
		if (this._prevScreenHeight != Screen.height || this._prevScreenWidth != Screen.width)
		{
			this._prevScreenHeight = Screen.height;
			this._prevScreenWidth = Screen.width;

			if (this.BestScalingForMobile)
			{
				this.ContentScale = this.BestScaleForMobile();
			}

			if(Mathf.Approximately(ContentScale, 0f))
			{
				this.ContentScale = 1.0f;
			}

			int contentWidth = (int)((float)Screen.height / ContentScale);
			
			if (contentWidth > ContentHeightMax)
			{
				// Example: a height of 2400 at scale 1.5 gives 1600, which exceeds 1136 by a
				// factor of about 1.41; that factor is applied to both size and field of view.
				float adjust = (float) contentWidth / (float) ContentHeightMax;
				for( int i=0; i<this._cameraList.Length; i++ )
				{
					_cameraList[i].fieldOfView 		= _cameraViews[i] * adjust;
					_cameraList[i].orthographicSize = _cameraSizes[i] * adjust;
				}
				contentWidth = ContentHeightMax;			
			}
			else
			{
				for( int i=0; i<this._cameraList.Length; i++ )
				{
					_cameraList[i].fieldOfView 		= _cameraViews[i];
					_cameraList[i].orthographicSize = _cameraSizes[i];
				}
			}
		}
	}
}
