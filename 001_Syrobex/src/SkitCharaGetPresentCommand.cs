/*
 * Plays a resident's present-receiving sequence. SetData picks the resident and SetPresentIcon
 * optionally puts a sprite on its prop. Execute switches to GetPresent, waits out the motion plus
 * 3.33 more seconds, then restores the earlier state.
 */
using System.Collections;
using UnityEngine;

public class SkitCharaGetPresentCommand : ISkitCommand
{
	public const string name  = "CharaGetPresent";

	private Resident actor;

	public SkitCharaGetPresentCommand()
	{
	}
		
	// ===============================================================
	// Methods
	// ---------------------------------------------------------------
	/// <summary>
	// 初期化
	/// </summary>
	/// <param name="args"></param>
	public void SetData(params object[] args)
	{
		actor = args[0] as Resident;
	}

	/// <summary>
	/// Does nothing until SetData has set a resident, so it must be called after SetData.
	/// </summary>
	public void SetPresentIcon(Sprite icon)
	{
		if (actor != null)
		{
			actor.sdChara.SetSpriteForPropItem("GetPresent", "ccn", icon, true);
		}
	}

	// ---------------------------------------------------------------
	/// <summary>
	// 再生（コルーチン）
	/// </summary>
	public IEnumerator Execute()
	{

		if (actor != null)
		{
			// プレゼントを受け取るは、1回のみPlayできるようにする.
			// 再生中は、それ以降受け付けない.
			if (actor.CheckState("GetPresent"))
			{
				yield break;
			}

			// Captured before the switch so the resident can be put back into this state at the
			// end.
			string prevState = actor.State;
			actor.ChangeState("GetPresent");
			yield return actor.WaitMotionFinish(null);

			yield return new WaitForSeconds(1.33f);

			yield return new WaitForSeconds (2f);
			actor.ChangeState (prevState);
			yield return actor.WaitMotionFinish(null);
		}
	}
}
