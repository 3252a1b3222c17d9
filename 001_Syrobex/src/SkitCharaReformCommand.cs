/*
 * Plays a resident's reform sequence in its apartment room. The ChangeRoom motion runs, then a 2
 * second wait, the room's reform effect and 3 more seconds. Finally it switches back to the motion
 * name that ChangeMotion returned. SetData must run first to resolve the resident and room.
 */
using System.Collections;

/// <summary>
/// コマンドリフォーム
/// </summary>
public class SkitCharaReformCommand : ISkitCommand
{
	public const string name =	"CharaReform";

	private Resident actor;
	private ApartmentRoomView roomView;

// Methods
	public void SetData(params object[] args)
	{
		actor = args[0] as Resident;
		if (actor != null)
		{
			roomView = ApartmentManager.GetRoom (actor.livingRoomNo);
		}
	}

	public IEnumerator Execute()
	{
		if (actor == null)
		{
			AppDebug.Log("actor is null", "Develop");
			yield break;
		}

		if (null != roomView)
		{
			string motion = actor.ChangeMotion("ChangeRoom");
			while (actor.isChangeMotion)
			{
				yield return null;
			}

			// リフォームエフェクト再生
			yield return new UnityEngine.WaitForSeconds(2f);
			roomView.SetReformEffect();
			yield return new UnityEngine.WaitForSeconds(3f);

			actor.ChangeMotion(motion);
		}
	}
}
