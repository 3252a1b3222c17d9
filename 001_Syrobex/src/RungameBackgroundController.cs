/*
 * Shows the background's fever look: the start and end calls toggle the Animator's IsFever flag
 * and start or stop every listed particle system together.
 */
using System.Collections.Generic;
using UnityEngine;

public class RungameBackgroundController : MonoBehaviour
{
    [SerializeField] private Animator animator;
    [SerializeField] private List<ParticleSystem> particles;

    public void OnFeverStart()
    {
        AppDebug.Log("!!! OnFeverStart", "Develop");
        animator.SetBool("IsFever", true);
        particles.ForEach((particle) =>
        {
            particle.Play();
        });
    }

    public void OnFeverEnd()
    {
        AppDebug.Log("!!! OnFeverEnd", "Develop");
        animator.SetBool("IsFever", false);
        particles.ForEach((particle) =>
        {
            particle.Stop();
        });
    }
}
