/*
 * Writes text to the system clipboard through GUIUtility and logs it under the develop tag.
 */
using UnityEngine;

/// <summary>
/// クリップボードへのコピー.
/// </summary>
public static class CopyToClipboard
{
	public static void SetCopyToClipboard(string text)
	{
		GUIUtility.systemCopyBuffer = text;
		AppDebug.Log("CopyToClipboard:" + text, AppDebug.DEVELOP_TAG);
	}
}
