/*
 * Plays skill cut-ins on a left and a right screen, each fed by its own ScreenChecker queue.
 * EmitSkillFlash routes a skill by deck index, enqueues it and enables the component. Update then
 * handles each side: it waits until the tracked animator reaches the end state, dequeues the next
 * skill and starts that skill's animator. When both sides have empty queues and no tracked
 * animator, the component disables itself.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

public class OtoScreenAllDetail : OtoSkillScreen
{
    [SerializeField]
    RawImage        leftRawImage;
    [SerializeField]
    Camera          leftTargetCamera;

    [SerializeField]
    RawImage        rightRawImage;
    [SerializeField]
    Camera          rightTargetCamera;

    [Header("OtoScreenAllDetail"), SerializeField]
    ScreenChecker   leftChecker = new ScreenChecker(true);
    [SerializeField]
    ScreenChecker   rightChecker = new ScreenChecker(false);

    [SerializeField]
    string          strAnimatorStartState   = "Skill_Start";
    [SerializeField]
    string          strAnimatorEndState     = "Skill_Hide";

    int             hashAnimEndState        = -1;

    bool CheckLeftIndex( int idx )
    {
        // Deck indexes in the first half of cardImageList go left; with 6 cards, indexes 0 to 2
        // are left and 3 to 5 are right.
        return idx < cardImageList.Length / 2;
    }

    protected override void Awake()
    {
        // The hash is cached once and compared each frame against the animator's current
        // shortNameHash.
        hashAnimEndState = Animator.StringToHash( strAnimatorEndState );

        if(leftChecker != null) leftChecker.ActivateObjects(false);
        if(rightChecker != null) rightChecker.ActivateObjects(false);

        if( leftRawImage != null && leftTargetCamera != null )
        {
            // Each camera renders into the texture its raw image already shows; a texture that is
            // not a RenderTexture leaves targetTexture null.
            leftTargetCamera.targetTexture = leftRawImage.texture as RenderTexture;
        }
        if( rightRawImage != null && rightTargetCamera != null )
        {
            rightTargetCamera.targetTexture = rightRawImage.texture as RenderTexture;
        }
        base.Awake();
    }

    void OnDestroy()
    {
        if(leftTargetCamera != null) leftTargetCamera.targetTexture = null;
        if(rightTargetCamera != null) rightTargetCamera.targetTexture = null;
    }

    public override void EmitSkillFlash(MstSkillData skillData, Action<MstSkillData> addSkillAction)
    {
        bool isLeft = CheckLeftIndex(skillData.deckIndex);
        ScreenChecker checker = isLeft ? leftChecker : rightChecker;
        checker.ActivateObjects(true);
        checker.EnqueueSkill(skillData);

        if(checker.checkAnim != null)
        {
            // A newly queued skill sets Skip on the side's tracked animator, if one exists;
            // ExecFlash sets Skip on a new animator only when more skills wait behind it.
            checker.checkAnim.SetBool("Skip", true);
        }

        // Re-enabling restarts Update, which drives both queues; Update disables the component
        // again once both sides are idle.
        this.enabled = true;
        isPlaying = true;
        if (addSkillAction != null)
        {
            addSkillAction(skillData);
        }
    }
    
    void Update()
    {
        CheckSkillAnimation(leftChecker);
        CheckSkillAnimation(rightChecker);

        if(!leftChecker.isActive && !rightChecker.isActive)
        {
            isPlaying = false;
            this.enabled = false;
        }
    }

    void CheckSkillAnimation(ScreenChecker checker)
    {
        // Also taken when no animator is tracked, so an idle side starts its next queued skill on
        // the next frame.
        if (checker.checkAnim == null || checker.checkAnim.GetCurrentAnimatorStateInfo(0).shortNameHash == hashAnimEndState)
        {
            if (checker.checkAnim != null)
            {
                checker.checkAnim.SetBool("isActive", false);
                checker.checkAnim = null;
            }

            // Null when the queue is empty, which leaves the side idle.
            MstSkillData skillData = checker.DequeueSkill();
            
            if(skillData != null)
            {
                ExecFlash(skillData, checker);
            }
        }
    }
    
    void ExecFlash(MstSkillData skillData, ScreenChecker checker)
    {
        int idx = skillData.deckIndex;
        
        if (effectAnimators.Length > idx)
        {
            Animator animator = effectAnimators[idx];
            animator.SetBool("isLeft", checker.isLeft);
            // True when more skills are queued behind this one on the same side.
            animator.SetBool("Skip", checker.queueCount > 0);
            animator.SetBool("isActive", true);
            animator.Play(strAnimatorStartState);
            checker.checkAnim = animator;
        }
        if (skillNameList.Length > idx)
        {
            skillNameList[idx].SetLabel(skillData.name);
        }
    }

    [Serializable]
    class ScreenChecker
    {
        public ScreenChecker(bool _isLeft)
        {
            this.isLeft = _isLeft;
            isFirst = true;
        }
        public bool     isLeft      { get; private set; }
        public bool     isActive    { get { return skillQueue.Count > 0 || checkAnim != null; } }
        public bool     isFirst     { get; private set; }

        public Animator checkAnim;
        public int      lastPlayedItemIdx = 0;
        public GameObject[] activateObjects;

        public int      queueCount { get { return skillQueue.Count; } }

        public MstSkillData DequeueSkill()
        {
            if (skillQueue.Count > 0)
                return skillQueue.Dequeue();
            return null;

        }
        public void EnqueueSkill(MstSkillData skillData)
        {
            // isFirst is true only when the skill enters an empty queue.
            isFirst = skillQueue.Count == 0;
            skillQueue.Enqueue(skillData);
        }
        
        public void ActivateObjects(bool isActive)
        {
            if (activateObjects != null)
            {
                foreach (GameObject obj in activateObjects)
                {
                    obj.SafeActive(isActive);
                }
            }
        }
        Queue<MstSkillData> skillQueue = new Queue<MstSkillData>();
    }
}
