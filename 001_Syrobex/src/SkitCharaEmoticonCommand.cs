/*
 * Skit command that plays an emoticon on a resident and then yields one frame. SetData replaces
 * only the resident. The emoticon type comes from the constructor and stays 0 after the
 * parameterless one.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// コマンド表情
/// </summary>
public class SkitCharaEmoticonCommand : ISkitCommand
{
	public const string name  = "CharaEmoticon";

	private Resident actor;
	private int type;

	public SkitCharaEmoticonCommand()
	{
		actor = null;
		type = 0;
	}
		
	public SkitCharaEmoticonCommand(Resident resident, int iconId)
	{
		actor = resident;
		type = iconId;
	}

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
	}

	public IEnumerator Execute()
	{
		if (actor != null)
		{
			actor.PlayEmoticon(type);
		}
		
		yield return null;
	}

}
