/*
 * Walks a resident to a target position while blending its scale, driven by a normalised time t
 * that rises by deltaTime times the speed each frame. The constructor sets target, scale, speed
 * and final facing. SetData only swaps the resident and resets the speed to 0; in that case
 * Execute just calls Walk and moves nothing.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// コマンド座標移動
/// </summary>
public class SkitCharaMoveCommand : ISkitCommand
{
	public const string name =	"CharaMove";

	private Resident actor;
	private Vector3 targetPos;
	private float targetScale;
    private float moveSpeed;
	private AppDefine.DIRECTION endDirection;

	public SkitCharaMoveCommand()
	{
		actor = null;
		targetPos = Vector3.zero;
		targetScale = 1.0f;
        moveSpeed = 0.0f;
		this.endDirection = AppDefine.DIRECTION.MAX;
	}
	
	public SkitCharaMoveCommand(Resident residnet, Vector3 pos, float scale, float speed=1.0f, AppDefine.DIRECTION direction = AppDefine.DIRECTION.MAX)
	{
		actor = residnet;
		targetPos = pos;
		targetScale = scale;
        moveSpeed = speed;
		this.endDirection = direction;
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
		moveSpeed = 0.0f;
	}

	// 再生（コルーチン）
	public IEnumerator Execute()
	{

		if (actor != null)
		{
			actor.Walk();

			if (0.0f < moveSpeed)
			{
				// A negative x difference means the target lies to the right, so the resident
				// faces right. An equal x counts as left.
				Vector3 diff = actor.localPosition - targetPos;
				if (diff.x < 0)
				{
					actor.TurnRight ();
				}
				else
				{
					actor.TurnLeft ();
				}

				float base_scale = actor.Scale;

				// Holds the start position, which stays fixed as the lerp origin for every frame.
				Vector3 target_pos = actor.localPosition;

				float t = 0.0f;


				// Example: with speed 1 at 60 frames per second, t grows by about 0.0167 per
				// frame, so the walk takes about one second; speed 2 halves that.
				while (t < 1.0f)
				{
					actor.localPosition = Vector3.Lerp (target_pos, targetPos, t);
					actor.Scale = Mathf.Lerp (base_scale, targetScale, t);
					// Time.deltaTime already follows timeScale, so the speed scales with it once;
					// at a timeScale of 0 the move pauses.
					t += Time.deltaTime * moveSpeed;

					yield return null;
				}

				// The last loop frame used a t below 1, so the position is snapped exactly onto
				// the target here.
				actor.localPosition = targetPos;
				actor.Idle ();

				// Any other direction, including the default MAX, keeps the facing chosen before
				// the walk.
				switch(this.endDirection)
				{
					case AppDefine.DIRECTION.LEFT:
						actor.TurnLeft();
						break;
					case AppDefine.DIRECTION.RIGHT:
						actor.TurnRight();
						break;
				}
			}
		}
	}

}
