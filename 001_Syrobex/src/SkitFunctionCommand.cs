/*
 * Runs the given action once, inside Execute, then waits one frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 宿舎SkitCommand-引数の処理を実行するコマンド
public class SkitFunctionCommand : ISkitCommand
{
	private Action callback = null;
	
	public SkitFunctionCommand(Action cb)
	{
		this.callback = cb;
	}

	// 通常皆無を想定。クラス名でコールはしない！
	public void SetData( params object[] args )
	{
	}
	// 実行
	public IEnumerator Execute()
	{
		// The action runs on the coroutine's first step, before the frame wait.
		this.callback();
		yield return null;
	}
}
