/*
 * Flashes an OtoAnimatedAlphaPlural: SetFlash arms a state machine that Update steps each frame
 * through UP (raise alpha), WAIT (hold for intervalTime) and BACK (lower alpha to zero), then the
 * end callback runs once.
 */
using UnityEngine;
using System;

public class OtoChangeAlphas : MonoBehaviour {
    public enum CHANGE_STATE {
        NONE,
        UP,
        WAIT,
        BACK,
    }

    public OtoAnimatedAlphaPlural alphas;
    public int onceChangeCount = 3;
    public float alphaSpeed = 5.0f;
    public float flashBaseAlpha = 0.5f;
    private float alphaTo;
    public float intervalTime = 0.1f;
    private float nowTime;
    private Action EndCallBack;
    public bool isActive;
    public CHANGE_STATE state;

    void Awake() {

    }

    /// <summary>
    /// Alpha rises from its current value, not from zero. Example: alphaSpeed 5, flashBaseAlpha 0.5
    /// and alpha 1 give a peak of 0.5 after about 0.1 s, a 0.1 s hold, then about 0.1 s back to
    /// zero.
    /// </summary>
    public void SetFlash(float alpha, Action callback = null) {
        this.alphaTo = alpha;
        this.EndCallBack = callback;
        isActive = true;
        state = CHANGE_STATE.UP;
    }

    void Update() {
        if (isActive) {
            switch (state) {
                case CHANGE_STATE.UP:
                    alphas.alpha += Time.deltaTime * alphaSpeed;
                    // The peak is flashBaseAlpha scaled by the requested alpha. Alpha can pass it
                    // by one frame's step, since it is not clamped here.
                    if (alphas.alpha >= flashBaseAlpha * alphaTo) {
                        nowTime = 0.0f;
                        state = CHANGE_STATE.WAIT;
                    }
                    break;
                case CHANGE_STATE.WAIT:
                    nowTime += Time.deltaTime;
                    if (nowTime >= intervalTime) {
                        state = CHANGE_STATE.BACK;
                    }
                    break;
                case CHANGE_STATE.BACK:
                    alphas.alpha -= Time.deltaTime * alphaSpeed;
                    if (alphas.alpha <= 0.0f) {
                        this.isActive = false;
                        state = CHANGE_STATE.NONE;
                        ChangeEnd();
                    }
                    break;
            }
        }
    }

    private void ChangeEnd() {
        if (EndCallBack != null) {
            Action callback = EndCallBack;
            // The callback is cleared before it runs, so each SetFlash fires its callback at most
            // once.
            EndCallBack = null;
            callback();
        }
    }
}
