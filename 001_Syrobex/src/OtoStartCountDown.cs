/*
 * Plays the start countdown as one coroutine. It shows the countdown animators, waits, then fades
 * a black curtain in. It fires each animator's "countdown" trigger with a matching action, plays
 * the start animation and runs the stored callbacks, then fades the curtain out and hides
 * everything. One SetCountDown overload stores a plain resume callback and starts at once; the
 * other stores a BGM callback with its time and context and waits waitTime first.
 */
using UnityEngine;
using System.Collections;
using System;

public class OtoStartCountDown : OtoBehavior {
    public float countDownWaitTime = 0.8f;
    public float blackStartAlpha = 0.3f;
    public float blackAlphaSpeed = 0.2f;
    System.Action CallBackResume;
    System.Action<int, OtoGameContext> CallBackStartBGM;
    int callTime;
    OtoGameContext gameContext;
    System.Collections.Generic.List<GameObject> countDownItems;
    public Animator[] countDownAnimators;
    public Animator startAnimator;
    public SpriteRenderer blackCurtain;
    Action[] countDownActions;
    public bool test; //エディタのテスト
    bool isPlyaStart;

    protected override void Awake() {
        base.Awake();

        // Empty rather than null, so the Length checks in the coroutine hold when no actions were
        // set.
        countDownActions = new Action[0];
    }

    void Update()
    {
        if(test)
        {
            // Cleared first so the editor test runs once each time the flag is set.
            test = false;
            SetCountDown(null);
        }
    }

    public void SetCountDown(Action callback, bool isPlayStart=true) {
        CallBackResume = callback;
        this.isPlyaStart = isPlayStart;
        StartCoroutine(StartCountDown(0.0f));

    }

    public void SetCountDownActions(System.Action[] actions) {
        this.countDownActions = actions;
    }

    public void SetCountDown(Action<int, OtoGameContext> callback, int time,float waitTime,OtoGameContext context,bool isPlyaStart=true) {
        CallBackStartBGM = callback;
        callTime = time;
        gameContext = context;
        this.isPlyaStart = isPlyaStart;
        StartCoroutine(StartCountDown(waitTime));
    }

    IEnumerator StartCountDown(float waitTime) {
        foreach (var anim in countDownAnimators) {
            anim.gameObject.SetActive(true);
        }

        yield return new WaitForSeconds(waitTime);

        //もし開始演出だけ後に設定する場合
        Color col = UnityEngine.Color.white;
        blackCurtain.gameObject.SetActive(true);
        // Alpha rises from the curtain's current value at one per second, so going from zero to
        // 0.3 takes about 0.3 s.
        while (true) {
            col = blackCurtain.color;
            float alpha = col.a;
            alpha += Time.deltaTime ;
            col.a = alpha;
            blackCurtain.color = col;
            if(alpha >= blackStartAlpha) {
                break;
            }
            yield return null;
        }

        var cnt = 0;
        foreach (var anim in countDownAnimators) {
            anim.SetTrigger("countdown");
            // Action n runs with animator n. With three animators, actions 0 to 2 run with the
            // triggers and action 3 runs after the last wait.
            if(countDownActions.Length > cnt && countDownActions[cnt] != null) {
                countDownActions[cnt]();
            }
            cnt++;
            yield return new WaitForSeconds(countDownWaitTime);
        }

        if(countDownActions.Length > cnt && countDownActions[cnt] != null) {
            countDownActions[cnt]();
        }
        // Actions are used for one countdown only and must be set again before the next one.
        countDownActions = new Action[0];
        
        if(isPlyaStart) {
            startAnimator.SetTrigger("start");
            yield return new WaitForEndOfFrame();
        }
        Resources.UnloadUnusedAssets();

        // The BGM callback runs before the resume callback. Both run before the curtain fades out,
        // so play resumes under the fading curtain.
        if (CallBackStartBGM != null) {
            CallBackStartBGM(callTime, gameContext);
            CallBackStartBGM = null;
        }
        if (CallBackResume != null) {
            CallBackResume();
            CallBackResume = null;
        }

        while (true) {
            col = blackCurtain.color;
            float alpha = col.a;
            // Example: from 0.3 at 0.2 per second, the fade takes about 1.5 s.
            alpha -= Time.deltaTime * blackAlphaSpeed;
            col.a = alpha;
            blackCurtain.color = col;
            if (alpha < 0.0f) {
                break;
            }
            yield return null;
        }

        blackCurtain.gameObject.SetActive(false);
        foreach (var anim in countDownAnimators) {
            anim.gameObject.SetActive(false);
        }
    }
}
