/*
 * Drives one die model. InitDice stores a completion callback and recenters the die, and ShakeDice
 * turns the mesh to the requested face and fires one of five random shake animations. The other
 * handlers show particles and run the callback, vanish the die, or play a sound effect.
 */
using System.Collections.Generic;
using UnityEngine;

public class DiceController : PrefabBehaviour
{
    [SerializeField] Animator animator;

    [SerializeField] GameObject objParticleRoot;

    [SerializeField] Transform trMesh;

    private readonly Dictionary<int, string> shakeTriggerDict = new Dictionary<int, string>()
    {
        {1, "shakeType1Trigger"},
        {2, "shakeType2Trigger"},
        {3, "shakeType3Trigger"},
        {4, "shakeType4Trigger"},
        {5, "shakeType5Trigger"},

    };

    private System.Action callback;

    public void InitDice(System.Action callback = null)
    {
        this.callback = callback;
        transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Faces 1 to 6 each get a fixed mesh rotation; any other num keeps the previous rotation but
    /// still plays a shake.
    /// </summary>
    public void ShakeDice(int num)
    {
        switch (num)
        {
            case 1:
                trMesh.localRotation = Quaternion.Euler(0, 0, 0);
                break;
            case 2:
                trMesh.localRotation = Quaternion.Euler(-90, 0, 0);
                break;
            case 3:
                trMesh.localRotation = Quaternion.Euler(0, 90, 0);
                break;
            case 4:
                trMesh.localRotation = Quaternion.Euler(0, -90, 0);
                break;
            case 5:
                trMesh.localRotation = Quaternion.Euler(90, 0, 0);
                break;
            case 6:
                trMesh.localRotation = Quaternion.Euler(0, 180, 180);
                break;
        }

        // Random.Range with int arguments excludes the maximum, so Range(1, 6) yields 1 to 5,
        // matching the dictionary keys. The keys must stay contiguous from 1.
        var trigger = shakeTriggerDict[Random.Range(1, shakeTriggerDict.Count + 1)];
        animator.SetTrigger(trigger);
    }

    /// <summary>
    /// Shows the particles, then runs the callback given to InitDice if there is one.
    /// </summary>
    void AnimationTargetDiceEnd()
    {
        objParticleRoot.SafeActive(true);

        if (callback != null)
        {
            callback();
        }
    }

    public void VanishDice()
    {
        objParticleRoot.SafeActive(false);
        animator.SetTrigger("vanishTrigger");
    }

    void AnimationVanishEnd()
    {
        AppDebug.Log("サイコロ演出最終地点", "Develop");
    }

    void AnimationPlaySE(int seId)
    {
        AppAudioManager.PlaySE(seId, Cache.CACHE_TYPE.PANEL);
    }
}
