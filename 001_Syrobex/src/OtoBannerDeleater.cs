/*
 * Shows a banner effect. Emit activates the object, bursts its particles and records a callback.
 * EndAnimation reports back with bannerLevel and this instance, then deactivates the particles.
 */
using UnityEngine;

public class OtoBannerDeleater : OtoBehavior {
    
    [HideInInspector]
    public int bannerLevel;

    public bool isSkillSupport;
    public SpriteRenderer myRenderer;

    public OtoManualParticleBase otoParticle;
    public OtoManualParticleBase skillJudgeParticle;

    System.Action<int, OtoBannerDeleater> endAction;

    public void Emit(bool isSkillSupport, System.Action<int, OtoBannerDeleater> endAction)
    {
        this.endAction = endAction;
        this.isSkillSupport = isSkillSupport;

        this.SetActivate(true);

        if (null != this.otoParticle)
        {
            this.otoParticle.EmitBurst();
        }

        // The skill particle is activated before its burst, since EndAnimation deactivates it.
        if(this.isSkillSupport)
        {
            if(this.skillJudgeParticle != null)
            {
                this.skillJudgeParticle.SetActivate(true);
                this.skillJudgeParticle.EmitBurst();
            }
        }
    }

    public void OnEndAnimation()
    {
        this.EndAnimation();
    }

    protected void EndAnimation()
    {
        // endAction is kept after the call, so each end invokes it until the next Emit replaces
        // it.
        if (null != endAction)
        {
            endAction(this.bannerLevel, this);
        }

        // Unity's bool test is false for a destroyed particle object as well as for a null one.
        if(otoParticle)
        {
            otoParticle.SetActivate(false);
        }

        if (skillJudgeParticle)
        {
            skillJudgeParticle.SetActivate(false);
        }
    }

}
