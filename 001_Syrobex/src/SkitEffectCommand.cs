/*
 * Implements the skit command with no effect: Execute waits one frame and ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 宿舎SkitCommand-エフェクト表示
public class SkitEffectCommand : ISkitCommand
{
	public SkitEffectCommand()
	{
	
	}

	// 通常皆無を想定。クラス名でコールはしない！
	public void SetData( params object[] args )
	{
		
	}

	// 実行
	public IEnumerator Execute()
	{
		yield return null;
	}

}
