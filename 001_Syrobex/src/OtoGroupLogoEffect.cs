/*
 * Plays a sequence of logos driven by animation events: DisplayLogoEffect loads the list and shows
 * the first sprite, AnimChangeLogoSprite swaps in the sprite at the current index, AnimCheckNext
 * advances and either fires "Next" or clears the active flag, and EndAll finishes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class OtoGroupLogoEffect : OtoBehavior {
    public string strKeyActive = "isActive";
    public string strTriggerNext = "Next";
    public Animator myAnimator;
    public SpriteRenderer logoSprite;
    private System.Collections.Generic.List<Sprite> displayLogoList;
    private int nowSpriteIdx;
    System.Action endAction;

    //切り替え始めるときに呼ぶ
    public void DisplayLogoEffect(System.Collections.Generic.List<Sprite> dispLogoList,System.Action endAction) {
        displayLogoList = dispLogoList;
        nowSpriteIdx = 0;
        myAnimator.SetBool(strKeyActive, true);
        // Stored before the empty check, so an empty list still reaches this callback through
        // EndAll.
        this.endAction = endAction;
        if (displayLogoList.Count == 0) {
            EndAll();
        } else {
            AnimChangeLogoSprite();
        }
    }

    //切り替え状態を確認
    public void AnimCheckNext() {
        // With three sprites, indexes 1 and 2 fire Next and index 3 turns the active bool off.
        nowSpriteIdx++;
        if (displayLogoList.Count > nowSpriteIdx) {
            myAnimator.SetTrigger(strTriggerNext);
        } else {
            myAnimator.SetBool(strKeyActive, false);
        }
    }

    //アニメーションから呼ばれる画像を変更する
    public void AnimChangeLogoSprite() {
        if (displayLogoList.Count > nowSpriteIdx) {
            logoSprite.SetSprite(displayLogoList[nowSpriteIdx]);
        }
    }

    //切替演出終了時
    public void EndAll() {
        if (endAction != null) {
            endAction();
        } else {
            GameObject.Destroy(gameObject);
        }
    }
}
