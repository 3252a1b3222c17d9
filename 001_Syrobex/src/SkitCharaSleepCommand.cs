/*
 * Puts a resident to bed unless it is already in the Sleep state. With a room, it walks to the
 * room's default position, resets the room, walks to the sleep position and faces right. Room or
 * not, it then calls Homecoming and switches to Sleep. After 1.5 seconds it turns any room's light
 * off.
 */
using System.Collections;

/// <summary>
/// コマンド就寝
/// </summary>
public class SkitCharaSleepCommand : ISkitCommand
{
	public const string name =	"CharaSleep";

	private Resident actor;
	private ApartmentRoomView roomView;

	public SkitCharaSleepCommand()
	{
	}

	// 初期化
	public void SetData(params object[] args)
	{
		actor = args[0] as Resident;
		if (actor != null)
		{
			roomView = ApartmentManager.GetRoom (actor.livingRoomNo);
		}
	}

	// 再生（コルーチン）
	public IEnumerator Execute()
	{
		if (actor == null)
		{
			AppDebug.Log("actor is null", "Develop");
		}
		else
		{
			if (actor.CheckState("Sleep"))
			{
				yield break;
			}
			else
			{
				if (null != roomView)
				{
					// Built through the constructor rather than SetData, so the speed of 1 is kept
					// and the walk takes about one second while keeping the current scale.
					SkitCharaMoveCommand moveCommand = new SkitCharaMoveCommand(this.actor, roomView.defaultCharaPosition, actor.Scale, 1.0f, AppDefine.DIRECTION.MAX);
					yield return moveCommand.Execute();
					roomView.ResetRoom();
					moveCommand = new SkitCharaMoveCommand(this.actor, roomView.sleepCharaPosition, actor.Scale, 1.0f, AppDefine.DIRECTION.MAX);
					yield return moveCommand.Execute();
					actor.TurnRight ();
				}

				actor.Homecoming();
				actor.ChangeState("Sleep");
				yield return new UnityEngine.WaitForSeconds(1.5f);
				if (null != roomView)
				{
					roomView.SetLight(false);
				}
			}
		}
	}

}
