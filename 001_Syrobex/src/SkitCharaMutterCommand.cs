/*
 * Skit command that shows a mutter from a resident, with or without a message, for a display time,
 * then yields one frame.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// コマンド同行者呟く
/// </summary>
public class SkitCharaMutterCommand : ISkitCommand
{
	public const string name  = "CharaMutter";

	private Resident actor;
	private string message;
	private float displayTime;

	public SkitCharaMutterCommand()
	{
		actor = null;
		message = string.Empty;
		displayTime = 0.0f;
	}
		
	public SkitCharaMutterCommand(Resident resident, string _message, float _displayTime = (0.0f))
	{
		actor = resident;
		message = _message;
		displayTime = _displayTime;
	}

	// 初期化
	public void SetData(params object[] args)
	{
		if (args == null)
		{
			return;
		}
		if (0 >= args.Length)
		{
			return;
		}

		actor = args[0] as Resident;
		message = (2 <= args.Length) ? args[1] as string : string.Empty;
		// The cast unboxes, so args[2] must be a boxed float; a boxed int or double throws
		// InvalidCastException. Without a third argument the time is 1, unlike the constructor
		// default of 0.
		displayTime = (3 <= args.Length) ? (float)args[2] : 1.0f;
	}

	// 再生（コルーチン）
	public IEnumerator Execute()
	{

		if (actor != null)
		{
			if (string.IsNullOrEmpty (message))
			{
				actor.Mutter (displayTime);
			}
			else
			{
				actor.Mutter(message, displayTime);
			}
		}

		yield return null;
	}


}
