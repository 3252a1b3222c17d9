/*
 * Wraps the AP boost toggle on the live screen. It exposes the toggle and grays out its
 * background, AP icon, cross mark and number together.
 */
using UnityEngine;


public class LiveApBoostToggle : PrefabBehaviour
{
	[DisplayName("トグル")				][Tooltip("")][SerializeField] UnityEngine.UI.Toggle		        toggle			= null;
	[DisplayName("トグル背景")		][Tooltip("")][SerializeField] UnityEngine.UI.Image		            sprToggleBack	= null;
	[DisplayName("APアイコン")		][Tooltip("")][SerializeField] UnityEngine.UI.Image		            sprApIcon		= null;
	[DisplayName("×表示")				][Tooltip("")][SerializeField] UnityEngine.UI.Text			        txtCloss		= null;
	[DisplayName("数値")				][Tooltip("")][SerializeField] UnityEngine.UI.Text			        txtNum			= null;
    
	public UnityEngine.UI.Toggle GetToggle()
    {
        return toggle;
    }

	/// <summary>イベント開催期間外変更</summary>
	public void ColorDlayChanger()
	{
        // Only colors change here; the toggle itself is left as it is.
        sprToggleBack.SetColor(AppDefine.BUTTON_GRAY_COLOR);
        sprApIcon.SetColor(AppDefine.BUTTON_GRAY_COLOR);
        txtCloss.color = AppDefine.BUTTON_GRAY_COLOR;
        txtNum.color = AppDefine.BUTTON_GRAY_COLOR;
	}
}
