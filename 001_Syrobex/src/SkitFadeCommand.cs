/*
 * Runs one fade of the given type and finishes only when it stops fading. A true flag fades in and
 * false fades out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Syrobex;

// 宿舎SkitCommand-フェードさせるやつ
public class SkitFadeCommand : ISkitCommand
{
	private int type = 0;
	private bool flag = false;

	public SkitFadeCommand(int _type, bool _flag)
	{
		this.type = _type;
		this.flag = _flag;
	}
	
	// 通常皆無を想定。クラス名でコールはしない！
	public void SetData( params object[] args )
	{
	}

	// 実行
	public IEnumerator Execute()
	{
		// A new fade object is made by the page manager on each run.
		FadeBase fade = ContentsBehaviour<PageManager>.Instance.CreateFade(type);
		if (flag)
		{
			fade.FadeIn();
		}
		else
		{
			fade.FadeOut();
		}
		while (fade.IsFading)
		{
			yield return null;
		}
	}
}
