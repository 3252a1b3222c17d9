/*
 * Keeps a CanvasScaler scaling with screen size and matched fully to height. While the component
 * is enabled, it checks every frame and copies the screen manager's manualSize into the reference
 * resolution whenever the two differ.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasScaler))]
public class UGUIScreenScaler : MonoBehaviour
{
	public CanvasScaler canvasScaler;
	
	private void Awake() 
	{
		if (null == this.canvasScaler)
		{
			this.canvasScaler = GetComponent<CanvasScaler>();
			if (null == this.canvasScaler)
			{
				// Reached only when neither the inspector field nor GetComponent supplied a
				// scaler.
				canvasScaler = this.gameObject.AddComponent<CanvasScaler>();
			}
		}
		
		this.Init();
		this.ResizeFit();
	}
	
	private void Update()
	{
		this.ResizeFit();
	}
	
	public void Init()
	{
		this.canvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
		this.canvasScaler.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
		this.canvasScaler.matchWidthOrHeight = 1;
	}
	
	/// <summary>
	/// 隙間無く解像度比率サイズを適用します
	/// </summary>
	private void ResizeFit()
	{
		if (!this.enabled) return;

		var screenMgr = AppMgrs.screen;
		var refSize = screenMgr.manualSize;

		if(!this.canvasScaler.referenceResolution.Equals(refSize))
		{
			this.canvasScaler.referenceResolution = refSize;
		}
	}

	/// <summary>
	/// Overrides the mode and the resolution, but while the component is enabled the next ResizeFit
	/// sets the reference resolution back to manualSize.
	/// </summary>
	public void Setting(CanvasScaler.ScaleMode scaleMode, CanvasScaler.ScreenMatchMode matchMode, float matchWidthOrHeight, Vector2 size)
	{
		this.canvasScaler.uiScaleMode = scaleMode;
		this.canvasScaler.screenMatchMode = matchMode;
		this.canvasScaler.matchWidthOrHeight = matchWidthOrHeight;
		this.canvasScaler.referenceResolution = size;
	}
}
