/*
 * Sprite effect driven by an Animator. Play(data, pos) places the effect and sets the animator
 * bool named by the data's "type" entry. Play, Stop and IsAlive only track an active flag.
 */
using UnityEngine;

public class AdvSpriteEffectDataView : SpriteEffect
{

    Animator animator;

    const string ParamKeyType = "type";

    bool isActive = false;


	void Awake()
	{
		animator = GetComponent<Animator>();
		// The effect counts as alive from Awake on, until AdvSpriteEffect calls Stop on state
		// exit.
		Play();
	}

    public void Play(AppData data, Vector3 pos)
    {
		// Without a non-empty type entry, neither the position nor the animator is changed.
		var param = data.ContainsKey(ParamKeyType) ? (string)data[ParamKeyType] : string.Empty;
        if (false == string.IsNullOrEmpty(param))
        {
            RectTransform rect = this.transform as RectTransform;
            rect.anchoredPosition = pos;
            animator.SetBool(param, true);
        }
    }

    public override void Play()
    {
        isActive = true;
    }

    public override void Stop()
    {
        isActive = false;
    }

    public override bool IsAlive()
    {
        return isActive;
    }
}
