/*
 * Base skill cut-in screen. InitSkillScreen fills each card slot from the stage's player
 * characters and shows the object. EmitSkillFlash fires the effect trigger, sets the side flag and
 * shows the skill name for the skill's deck index, then hands the skill to the callback. On
 * destroy, the listed cameras lose their render targets and are disabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class OtoSkillScreen : OtoBehavior
{
    public bool                 isPlaying { get; protected set; }
    
	[SerializeField, Header("OtoSkillScreen")]
    protected Animator[]        effectAnimators;
    [SerializeField]
    protected CardImageView[]   cardImageList;
    [SerializeField]
    protected Text[]            skillNameList;
    [SerializeField]
    protected Camera[]          cameraArray = null;

    protected string            strAnimKeyEffectTrigger = "effectTrigger";

    public virtual void InitSkillScreen( OtoStageConf conf )
    {
        // Cleared here; only derived classes set it true.
        isPlaying = false;
        
        for (int i = 0; i < conf.CharPlayer.Count; i++)
        {
            if (conf.CharPlayer[i] != null)
            {
                int charId = (int)conf.CharPlayer[i].cardId;
                // The user's own card data wins and brings its costume; otherwise the master card
                // is used with costume 0. An id found in neither leaves the slot untouched.
                if (Cache.user.card.ContainsKey(charId))
                {
                    UserCardData cardData = Cache.user.card[charId];
                    if (cardImageList.Length > i && cardImageList[i] != null)
                    {
                        cardImageList[i].InitCardImage(cardData.mstCard, cardData.costumeNo);
                    }
                }
                else if (Cache.mst.card.ContainsKey(charId))
                {
                    MstCardData cardData = Cache.mst.card[charId];
                    if (cardImageList.Length > i && cardImageList[i] != null)
                    {
                        cardImageList[i].InitCardImage(cardData, 0);
                    }
                }
            }
        }
        gameObject.SetActive(true);
    }

    public virtual void EmitSkillFlash(MstSkillData skillData, Action<MstSkillData> addSkillAction)
    {
        int idx = skillData.deckIndex;

        if (effectAnimators.Length > idx && effectAnimators[idx] != null)
        {
            Animator animator = effectAnimators[idx];
            animator.SetTrigger(strAnimKeyEffectTrigger);
            // Deck indexes 0 to 2 count as left.
            animator.SetBool("isLeft", idx <= 2);
        }

        if (skillNameList.Length > idx && skillNameList[idx] != null)
        {
            skillNameList[idx].SetLabel(skillData.name);
        }

        // The callback runs even when no animator or label exists for the index.
        if (addSkillAction != null)
            addSkillAction(skillData);
    }

	void OnDestroy()
	{
        if( cameraArray != null )
        {
		    foreach(Camera cam in cameraArray)
		    {
			    if(null != cam)
			    {	
				    cam.targetTexture = null;
				    cam.enabled = false;
			    }
		    }
        }
	}
}
