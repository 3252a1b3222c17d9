/*
 * Plays the serialized particle system on request and does nothing when none is assigned.
 */
using UnityEngine;

public class AnimationTester : MonoBehaviour {

    [SerializeField]
    ParticleSystem particle;

    public void EmitParticle()
    {
        if(this.particle != null)
        {
            this.particle.Play();
        }
    }

}
