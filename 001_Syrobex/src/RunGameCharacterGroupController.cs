/*
 * Drives the horse's Spine skeleton, the riders' Animators and several particle groups as one
 * unit. Initialize fills the rider list and starts the looping state motion, SetState switches
 * between the running and long-tap loops, and the On* methods layer one-shot motions over them.
 * Spine track 0 holds the looping state animation, track 1 attack and damage, and track 2 landing,
 * so one-shots play on top of the loop and fade back to empty. Fever is shown by tweening two
 * shader floats on the horse's material.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class RunGameCharacterGroupController : MonoBehaviour
{
    public enum StateType
    {
        Run,
        LongTapAction
    }

    [SerializeField] private SkeletonAnimation horse;
    [SerializeField] private MeshRenderer rendererForHorse;
    /// <summary>
    /// Replaced in Initialize when views are passed in; otherwise the serialized list is used as it
    /// stands.
    /// </summary>
    [SerializeField] private List<Animator> characters;

    [SerializeField] private List<ParticleSystem> runTrailParticles;
    [SerializeField] private List<ParticleSystem> longTapTrailParticles;
    [SerializeField] private List<ParticleSystem> getItemParticles;
    [SerializeField] private List<ParticleSystem> attackParticles;
    [SerializeField] private List<ParticleSystem> damageParticles;
    [SerializeField] private List<ParticleSystem> startFeaverParticles;

    private StateType state;

    /// <summary>
    /// Picks which of the two attack motions plays next; the completion handlers of attack, damage
    /// and landing all set it back to zero.
    /// </summary>
    private int attackCount = 0;
    private const int MAX_ATTACK_COUNT = 2;

    private bool isFeaver;
    /// <summary>
    /// When true the rider Animators receive no triggers, while the horse animation and the
    /// particles still play.
    /// </summary>
    private bool isLiteMode;

    /// <summary>
    /// When sdCharas is null the serialized rider list is kept. The non-fever texture is applied
    /// with isForce, which writes it immediately even though isFeaver already reads false.
    /// </summary>
    public void Initialize(SDCharaView[] sdCharas, StateType state = StateType.Run, bool isLiteMode = false)
    {
        this.state = state;
        this.isLiteMode = isLiteMode;

        if (sdCharas != null)
        {
            characters = new List<Animator>();
            foreach (var view in sdCharas)
            {
                characters.Add(view.animator);
            }
        }

        PlayStateMotion();
        SetIsFeaver(false, true);
    }

    public void OnHit()
    {
        attackParticles.ForEach((particle) =>
        {
            particle.Play();
        });

        PlayAttackMotion();
    }

    public void OnGetItem()
    {
        getItemParticles.ForEach((particle) =>
        {
            particle.Play();
        });

        PlayAttackMotion();
    }

    public void OnDamage()
    {
        PlayDamageMotion();
    }

    public void OnLanding()
    {
        PlayLandingMotion();
    }

    /// <summary>
    /// Replaying only on a change keeps repeated calls from restarting the loop animation and
    /// re-firing the triggers.
    /// </summary>
    public void SetState(StateType state)
    {
        if (this.state != state)
        {
            this.state = state;
            PlayStateMotion();
        }
    }

    /// <summary>
    /// With isForce the target ratio is written at once, no particles play, and the flag is set
    /// even if unchanged. Otherwise a call matching the current flag does nothing, and a real
    /// change tweens the ratio between 0 and 1 over about a second, playing the fever-start
    /// particles only when turning on.
    /// </summary>
    public void SetIsFeaver(bool isFeaver, bool isForce = false)
    {
        var fromValue = isFeaver ? 0f : 1f;
        var toValue = isFeaver ? 1f : 0f;

        if (isForce)
        {
            SetTextureMixRatioForSpine(toValue);
            this.isFeaver = isFeaver;
            return;
        }

        if (this.isFeaver == isFeaver)
        {
            return;
        }

        if (isFeaver)
        {
            startFeaverParticles.ForEach((particle) =>
            {
                particle.Play();
            });
        }

        // iTween calls SetTextureMixRatioForSpine by name on this object at each update with the
        // current tweened value, which is how this private method gets invoked.
        Hashtable hashtable = new Hashtable();
        hashtable.Add("from", fromValue);
        hashtable.Add("to", toValue);
        hashtable.Add("time", 1f);
        hashtable.Add("speed", 1f);
        hashtable.Add("delay", 0f);
        hashtable.Add("easeType", iTween.EaseType.linear);
        hashtable.Add("loopType", iTween.LoopType.none);
        hashtable.Add("onupdate", "SetTextureMixRatioForSpine");
        hashtable.Add("onupdatetarget", this.gameObject);

        iTween.ValueTo(this.gameObject, hashtable);

        this.isFeaver = isFeaver;
    }

    /// <summary>
    /// Rainbow strength follows at 40% of the main mix: at value 1, _Mix is 1 and _RainbowMix is
    /// 0.4; halfway through a tween they are 0.5 and 0.2.
    /// </summary>
    private void SetTextureMixRatioForSpine(float value)
    {
        Debug.Log("value: " + value);
        rendererForHorse.sharedMaterial.SetFloat("_Mix", value);
        rendererForHorse.sharedMaterial.SetFloat("_RainbowMix", (value * 0.4f));
    }

    /// <summary>
    /// Run stops the long-tap trails while LongTapAction plays both trail sets, so the run trails
    /// stay on in either state.
    /// </summary>
    private void PlayStateMotion()
    {
        switch (state)
        {
            case StateType.Run:
                if (!isLiteMode)
                {
                    characters.ForEach((character) =>
                    {
                        character.SetTrigger("Run");
                    });
                }

                horse.state.SetAnimation(0, "Run", loop: true);
                runTrailParticles.ForEach((particle) =>
                {
                    particle.Play();
                });
                longTapTrailParticles.ForEach((particle) =>
                {
                    particle.Stop();
                });
                break;
            case StateType.LongTapAction:
                if (!isLiteMode)
                {
                    characters.ForEach((character) =>
                    {
                        character.SetTrigger("Flying");
                    });
                }

                horse.state.SetAnimation(0, "Flying", loop: true);
                runTrailParticles.ForEach((particle) =>
                {
                    particle.Play();
                });
                longTapTrailParticles.ForEach((particle) =>
                {
                    particle.Play();
                });
                break;
        }
    }

    private void PlayAttackMotion()
    {
        // The counter cycles 1, 2, 1, 2 across calls: at 2 it resets to 0 and is then incremented
        // to 1. Trigger and Spine names follow as "Attack01" and "Attack02".
        if (attackCount > 1)
        {
            attackCount = 0;
        }

        attackCount++;

        string attackMotion = "Attack" + attackCount.ToString("00");

        if (!isLiteMode)
        {
            characters.ForEach((character) =>
            {
                character.SetTrigger(attackMotion);
            });
        }

        var spineTrackEntry = horse.state.SetAnimation(1, attackMotion, loop: false);
        // When the one-shot finishes, track 1 fades to empty over 0.2 seconds, revealing the track
        // 0 loop, and the next attack starts again from Attack01.
        spineTrackEntry.Complete += (val) =>
        {
            horse.state.SetEmptyAnimation(1, 0.2f);
            attackCount = 0;
        };
    }

    private void PlayDamageMotion()
    {
        if (!isLiteMode)
        {
            characters.ForEach((character) =>
            {
                character.SetTrigger("Damage");
            });
        }

        damageParticles.ForEach((particle) =>
        {
            particle.Play();
        });

        // Damage uses the same track 1 as the attacks, so it replaces any attack motion still
        // playing there.
        var spineTrackEntry = horse.state.SetAnimation(1, "Damage", loop: false);
        spineTrackEntry.Complete += (val) =>
        {
            horse.state.SetEmptyAnimation(1, 0.2f);
            attackCount = 0;
        };
    }

    private void PlayLandingMotion()
    {
        // Landing has its own track 2, so it can overlap an attack or damage motion; it also fades
        // out faster, in 0.05 seconds.
        var spineTrackEntry = horse.state.SetAnimation(2, "Landing", loop: false);
        spineTrackEntry.Complete += (val) =>
        {
            horse.state.SetEmptyAnimation(2, 0.05f);
            attackCount = 0;
        };
    }
}
