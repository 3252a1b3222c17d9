/*
 * Cursor view with an optional text image that starts hidden on Awake and is toggled on or off by
 * ActiveTextImage through SafeActive.
 */
using UnityEngine;

public class CursorView : PrefabBehaviour
{
	[SerializeField, DisplayName("画像文言")]
	private GameObject gmoTextImage;

	//----------------------------------------------------------------------
	/*!
		@brief		初期化
	*/
	//----------------------------------------------------------------------
	private void Awake()
	{
		// Hidden before any caller can toggle it, so the text shows only after
		// ActiveTextImage(true).
		gmoTextImage.SafeActive(false);
	}

	//----------------------------------------------------------------------
	/*!
		@brief		文言表示のオンオフ
	*/
	//----------------------------------------------------------------------
	public void ActiveTextImage(bool active)
	{
		gmoTextImage.SafeActive(active);
	}
}
