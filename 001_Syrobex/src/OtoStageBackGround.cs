/*
 * Drives the stage background. Awake restores shaders on child sprite and particle renderers whose
 * shader name is empty. InitGimic sets the background sprite, resets the combo tiers and widens
 * the stage for wide screens. At runtime the combo rate turns four tiers of objects and animators
 * on or off, tints the background and triggers hit animations. Tier state from the last update is
 * kept in the wasGrade flags, so only tiers that change are touched.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class OtoStageBackGround : OtoBehavior {
    public bool setDebug;
    public OtoColorAttribute[] changeColorItems;
    public UnityEngine.Material mainMaterial;
    public SpriteRenderer variableBgImage;
    public Color stageDefaultColor = UnityEngine.Color.white;
    public Color[] comboGradeColors;
    public OtoColorTo comboGradeColorTo;
    public List<GameObject> comboGrade0Object;
    public List<GameObject> comboGrade1Object;
    public List<GameObject> comboGrade2Object;
    public List<GameObject> comboGrade3Object;
    public List<Animator> grade0Animator;
    public List<Animator> grade1Animator;
    public List<Animator> grade2Animator;
    public List<Animator> grade3Animator;
    private float bgMaxAspectRate = 1.7777778f;
    private float bgAddHeightRate = 600.0f;

    public ParticleSystem[] changeSpeedAtParticleList = new ParticleSystem[0];

    /// <summary>
    /// Maps material names, with the " (Instance)" suffix removed, to the shader names that are
    /// looked up when a material's shader name is empty.
    /// </summary>
    private Dictionary<string, string> mtToShaderNames = new Dictionary<string, string> {
        {"ui.default", "Custom/SpritesSimple"},
        {"stage_particle_lv0", "Particles/Additive"},
        {"stage_particle_lv1", "Particles/Additive"},
        {"stage_particle_lv2", "Particles/Additive"},
        {"stage_particle_lv3", "Particles/Additive"},
        {"BgMonitor_parts", "Particles/Additive"},
    };

    private bool wasGrade0 = false;
    private bool wasGrade1 = false;
    private bool wasGrade2 = false;
    private bool wasGrade3 = false;
    protected override void Awake() {
        base.Awake();
        SpriteRenderer[] sprs = transform.GetComponentsInChildren<SpriteRenderer>();
        for(int i = 0; i < sprs.Length; i++) {
            var spr = sprs[i];
            // Only materials whose shader name is empty are repaired; the others keep their
            // shader.
            if(spr != null && spr.material != null && spr.material.shader != null && string.IsNullOrEmpty(spr.material.shader.name)) {
                var sh = GetShader(spr.material);
                if(sh != null) {
                    spr.material.shader = sh;
                }
            }
        }

        var pss = transform.GetComponentsInChildren<ParticleSystem>();
        for (int idx = 0; idx < pss.Length; idx++) {
            var ps = pss[idx];
            var r = ps.GetComponent<Renderer>();
            if(r != null && r.material != null && r.material.shader != null && string.IsNullOrEmpty(r.material.shader.name)) {
                var sh = GetShader(r.material);
                if(sh != null) {
                    r.material.shader = sh;
                }
            }
        }
    }

    /// <summary>
    /// Example: "stage_particle_lv1 (Instance)" is cut to "stage_particle_lv1", which maps to
    /// "Particles/Additive". An unlisted name returns null, and the caller keeps the old shader.
    /// When the name is not empty, the shader is found again by that name.
    /// </summary>
    private Shader GetShader(Material mt) {
        Shader sh = null;
        if (string.IsNullOrEmpty(mt.shader.name)) {
            var mtName = mt.name;
            var index = mtName.IndexOf(" (Instance)");
            // index > 0 leaves a name that is exactly the suffix unchanged.
            if(index > 0) {
                mtName = mtName.Substring(0, index);
            }

            if (mtToShaderNames.ContainsKey(mtName)) {
                sh = Shader.Find(mtToShaderNames[mtName]);
            }
        } else {
            sh = Shader.Find(mt.shader.name);
        }

        return sh;
    }

    public void InitGimic(OtoStageConf conf) {
        if (mainMaterial != null) {
            Shader shader = Shader.Find("Particles/Additive");
            mainMaterial.shader = shader;
        }
        if (variableBgImage != null) {
            if(conf.backGroundImage != null) {
                var bg = conf.backGroundImage;
                // The pivot is centered and 100 pixels map to one unit.
                variableBgImage.sprite = Sprite.Create(bg, new Rect(0, 0, bg.width, bg.height), new Vector2(0.5f, 0.5f), 100);
            }
        }

        // Forced, so every tier list is set even when the wasGrade flags already match. isInit
        // also applies stageDefaultColor.
        UpdateComboBonusEffect(0, true, true);

        InitBackGroundScale();
    }

    /// <summary>
    /// Only screens wider than bgMaxAspectRate are changed. Example: 2400x1080 gives a rate of
    /// 2.222 and a scaleRate of 1.25, so the scale grows by 1.25 and y rises by 0.25 * 600 = 150.
    /// </summary>
    void InitBackGroundScale() {
        float rate = (float)Screen.width / (float)Screen.height;
        if (rate > bgMaxAspectRate) {
            float scaleRate = rate / bgMaxAspectRate;
            Vector3 changeScale = transform.localScale * scaleRate;
            transform.localScale = changeScale;

            Vector3 changePos = transform.localPosition;
            changePos.y += (scaleRate - 1) * bgAddHeightRate;
            transform.localPosition = changePos;
        }
    }

    /// <summary>
    /// The value is written straight into each animator's speed for all four tier lists.
    /// </summary>
    public void SetSpeed(float intervalTime) {
        SetSpeed(intervalTime, grade0Animator);
        SetSpeed(intervalTime, grade1Animator);
        SetSpeed(intervalTime, grade2Animator);
        SetSpeed(intervalTime, grade3Animator);
    }

    private void SetSpeed(float intervalTime, List<Animator> animators) {
        if(animators != null) {
            foreach (var animator in animators) {
                if (animator != null) {
                    animator.speed = intervalTime;
                }
            }
        }
    }

    public void EndGame() {
    }

    public void PerformBeat() {
        float spd = OtoStage.Instance.UI.intervalBeat;
        PerformBeat(spd, OtoStage.Instance.UI.invIntervalBeat);
        
    }

    public void PerformBeat(float intervalTime, float invInterval) {
    }

    public void ChangeAttribute(AppDefine.PARAM_ATTRIBUTE attribute) {
        // Passes the attribute to each entry in turn, so the array must hold no null entries.
        for (int i = 0; i < changeColorItems.Length; i++) {
            changeColorItems[i].ChangeAttributeColor(attribute);
        }
    }

    public void HitPerfect() {
        return;
    }

    public void UpdateComboBonusEffect(int nowComboRate, bool isForce = false, bool isInit = false) {
        // Tiers are cumulative: rate 2 turns tiers 0, 1 and 2 on and tier 3 off. After clamping,
        // tier 0 is always on, and rates above 3 act as 3.
        nowComboRate = Mathf.Clamp(nowComboRate, 0, 3);

        bool isGrade0 = nowComboRate >= 0;
        bool isGrade1 = nowComboRate >= 1;
        bool isGrade2 = nowComboRate >= 2;
        bool isGrade3 = nowComboRate >= 3;

        UpdateComboGradeObjects(wasGrade0, isGrade0, comboGrade0Object, grade0Animator, isForce);
        UpdateComboGradeObjects(wasGrade1, isGrade1, comboGrade1Object, grade1Animator, isForce);
        UpdateComboGradeObjects(wasGrade2, isGrade2, comboGrade2Object, grade2Animator, isForce);
        UpdateComboGradeObjects(wasGrade3, isGrade3, comboGrade3Object, grade3Animator, isForce);

        // Saved after the update so the next call compares against them.
        wasGrade0 = isGrade0;
        wasGrade1 = isGrade1;
        wasGrade2 = isGrade2;
        wasGrade3 = isGrade3;

        if (isInit) {
            if (comboGradeColorTo != null) {
                comboGradeColorTo.SetColor(stageDefaultColor, null);
            }
        } else if(comboGradeColorTo != null && variableBgImage != null && comboGradeColors.Length > 0) {
            // Falls back to the last color when the array is shorter; with two colors, rate 2 uses
            // index 1. Nothing changes when the array is empty or variableBgImage is unset.
            var color = (comboGradeColors.Length > nowComboRate) ? comboGradeColors[nowComboRate] : comboGradeColors[comboGradeColors.Length - 1];
            comboGradeColorTo.SetColor(color, null);
        }
    }

    /// <summary>
    /// Tiers are cumulative as in UpdateComboBonusEffect: rate 1 triggers "onHit" on the tier 0 and
    /// tier 1 animators, and a negative rate triggers nothing. Each list must be non-null here,
    /// unlike in SetSpeed.
    /// </summary>
    public void HitEffect(int nowComboRate) {
        if(nowComboRate >= 0) {
            grade0Animator.ForEach(anim => {
                if(anim != null) {
                    anim.SetTrigger("onHit");
                }
            });
        }
        if(nowComboRate >= 1) {
            grade1Animator.ForEach(anim => {
                if (anim != null) {
                    anim.SetTrigger("onHit");
                }
            });
        }
        if (nowComboRate >= 2) {
            grade2Animator.ForEach(anim => {
                if (anim != null) {
                    anim.SetTrigger("onHit");
                }
            });
        }
        if (nowComboRate >= 3) {
            grade3Animator.ForEach(anim => {
                if (anim != null) {
                    anim.SetTrigger("onHit");
                }
            });
        }
    }

    void ResetAllComboBonusEffects() {
        UpdateComboBonusEffect(0, true);
    }

    void UpdateComboGradeObjects(bool isPre, bool isNow, List<GameObject> objects, List<Animator> targetAnimators, bool isForce = false) {
        // Objects and animators change only when the tier flips or isForce is set. The animator
        // bool is written only when it differs.
        if (isPre != isNow || isForce) {
            if (objects != null) {
                for (int idx = 0; idx < objects.Count; idx++) {
                    objects[idx].SafeActive(isNow);
                }
            }
            if (targetAnimators != null) {
                foreach (var anim in targetAnimators) {
                    if (anim != null && anim.GetBool("isActive") != isNow) {
                        anim.SetBool("isActive", isNow);
                    }
                }
            }
        }
    }
}
