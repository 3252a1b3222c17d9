/*
 * Lets an animation drive a particle system. When the animated PlayTrigger flag turns from false
 * to true, this object's ParticleSystem is played once.
 */
using UnityEngine;

public class OtoParticlePlayTriggerForAnimator : MonoBehaviour
{
    public bool PlayTrigger = false;
    private ParticleSystem myParticleSystem;

    private bool isPlay = false;

    void Start()
    {
        myParticleSystem = GetComponent<ParticleSystem>();
    }

    void Update()
    {
        if (PlayTrigger != isPlay)
        {
            if (PlayTrigger) PlayParticle();
            isPlay = PlayTrigger;
        }
    }

    void PlayParticle()
    {
        if (myParticleSystem)
        {
            myParticleSystem.Play();
        }
    }
}
