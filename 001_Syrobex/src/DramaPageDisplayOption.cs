/*
 * Option object for passing arguments to the drama page; neither constructor body sets anything.
 */
using UnityEngine;

/// <summary>
/// DramaPageに引数を渡すためのクラス
/// </summary>
public class DramaPageDisplayOption : PageDisplayOption
{
	
	public DramaPageDisplayOption()
	{
	}

	public DramaPageDisplayOption(AppData appData)
	{
		
	}

}
