using UnityEngine;

public class ActorEyeBlinkState : StateMachineBehaviour
{
	/// <summary>
	/// キー名と値
	/// </summary>
	public const string KeyAnimParam = "eyeBlink";

	/// <summary>
	/// ステートから抜ける際に呼ばれるコールバック
	/// </summary>
	/// <param name="animator"></param>
	/// <param name="stateInfo"></param>
	/// <param name="layerIndex"></param>
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// Clears the blink flag on exit, so the state is not re-entered until something sets it
		// again.
		animator.SetBool(KeyAnimParam, false);
	}
}
