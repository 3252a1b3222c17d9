/*
 * Wakes a resident in its room. It switches to Idle, waits 2.267 seconds, turns the light on,
 * waits 1.3 seconds and walks back to the room's default position at speed 1. If SetData found no
 * room, Execute does nothing.
 */
using System.Collections;

/// <summary>
/// コマンド起床
/// </summary>
public class SkitCharaWakeUpCommand : ISkitCommand
{
	public const string name =	"CharaWakeUp";

	private Resident actor;
	private ApartmentRoomView roomView;

	public SkitCharaWakeUpCommand()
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
		if (null != roomView)
		{
			actor.ChangeState("Idle");
			yield return new UnityEngine.WaitForSeconds(2.267f);

			roomView.SetLight(true);
			yield return new UnityEngine.WaitForSeconds(1.3f);
			SkitCharaMoveCommand moveCommand = new SkitCharaMoveCommand(this.actor, roomView.defaultCharaPosition, actor.Scale, 1.0f, AppDefine.DIRECTION.MAX);
			yield return moveCommand.Execute();
		}
	}

}
