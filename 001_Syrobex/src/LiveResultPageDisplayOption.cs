/*
 * Result-page display option; both constructors are empty, so appData is not read.
 */
using UnityEngine;

/// <summary>
/// リザルト画面用のパラメータを保持するクラス
/// </summary>
public class LiveResultPageDisplayOption : PageDisplayOption
{
    public LiveResultPageDisplayOption()
	{
	}


    public LiveResultPageDisplayOption(AppData appData)
	{
    }
}
