/*
 * On entering its state, writes a random integer from minValue to maxValue inclusive into an
 * animator parameter. The value is redrawn only on every actionContinueCount-th entry.
 */
using UnityEngine;

public class OtoRandomAnimStateMachine : StateMachineBehaviour
{
    [SerializeField]
    int minValue = 1;
    [SerializeField]
    int maxValue = 6;
    [SerializeField]
    string keyName = "randomVal";
    [SerializeField]
    int actionContinueCount = 1;

    /// <summary>
    /// Starting at 99 makes the first entry always draw a value.
    /// </summary>
    int nowCount = 99;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        nowCount++;
        if (nowCount >= actionContinueCount)
        {
            var val = Random.Range(minValue, maxValue + 1);
            animator.SetInteger(keyName, val);
            nowCount = 0;
        }
    }
}
