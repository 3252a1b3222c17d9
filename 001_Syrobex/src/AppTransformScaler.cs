/*
 * Rescales its transform when the screen size changes, multiplying the starting scale by the
 * inverse of the screen manager's vertical ratio.
 */
using UnityEngine;

public class AppTransformScaler : MonoBehaviour
{
    private Vector3 baseScale;
    private Vector2 currentSize;

	private void Awake() 
    {
		this.baseScale = transform.localScale;
		this.ResizeFit();
    }
	
	private void Update()
	{
		this.ResizeFit();
	}

	/// <summary>
	/// 隙間無く解像度比率サイズを適用します
	/// </summary>
	private void ResizeFit()
	{
		var tempScreenSize = new Vector2(Screen.width,Screen.height);
		if(this.currentSize.x == tempScreenSize.x  && this.currentSize.y == tempScreenSize.y)
		{
			return;
		}

        var screenMgr = AppMgrs.screen;
        screenMgr.UpdateSize();

		Vector3 sizeForUIRoot = screenMgr.GetScaleSize(Vector3.one, false, true);

		// On screens taller than the base ratio, y is above 1 and the object shrinks (1.21875
		// gives about 0.82). Wider screens keep y at 1 and so keep the starting scale.
		float scaleRatio = 1 / sizeForUIRoot.y;
		// 背景の縦サイズ調整
		transform.localScale = this.baseScale * scaleRatio;

        this.currentSize = tempScreenSize;
	}
}
