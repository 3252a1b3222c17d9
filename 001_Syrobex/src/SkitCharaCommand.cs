/*
 * Skit command that puts a resident into a named state. SetData takes the resident from args[0]
 * and the state from args[2], skipping args[1]. With fewer than three arguments the state is
 * empty, and Execute returns without changing anything.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// キャラのステート変更
/// </summary>
public class SkitCharaCommand : ISkitCommand
{
	public const string name =	"ChangeState";

	private Resident actor;
	private string state;

	public SkitCharaCommand()
	{
		actor = null;
		state = string.Empty;
	}

	public SkitCharaCommand(Resident _residnet, string _state)
	{
		actor = _residnet;
		state = _state;
	}

	public void SetData(params object[] args)
	{
		if (args == null) return;

		this.actor = (1 <= args.Length) ? args[0] as Resident : null;
		this.state = (3 <= args.Length) ? args[2] as string : string.Empty;
	}

	public IEnumerator Execute()
	{
		if (actor == null || string.IsNullOrEmpty (state))
		{
			yield break;
		}

		actor.ChangeState (state);
	}
}
