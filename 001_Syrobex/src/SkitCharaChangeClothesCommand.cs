/*
 * Plays a resident's change-clothes sequence in its apartment room. The ChangeClothes motion runs
 * first, then the room's effect, then a 2.5 second wait before the resident returns to its state
 * or walks. SetData must run first, since it resolves both the resident and its room.
 */
using System.Collections;

/// <summary>
/// コマンド着替え
/// </summary>
public class SkitCharaChangeClothesCommand : ISkitCommand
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
			actor.ChangeMotion("ChangeClothes");
			while (actor.isChangeMotion)
			{
				yield return null;
			}

			roomView.SetChangeClothesEffect();
			yield return new UnityEngine.WaitForSeconds(2.5f);
			if (!string.IsNullOrEmpty (actor.State))
			{
				actor.ChangeState(actor.State);
			}
			else
			{
				actor.Walk();
			}
		}
	}
}
