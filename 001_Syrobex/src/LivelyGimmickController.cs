/*
 * Runs the bottle gimmick. Awake weakens global 2D gravity and OnDestroy restores it. The caller
 * first calls InitializeGimmickController and then RequestSwitchPercentImageAnimation, which sets
 * the Wait state. RequestGenerateObject then moves the state to Start, or to CreateObject while it
 * spawns LivelyGimmickObject instances in a coroutine. Update fires the switchImage trigger and
 * EventStartSwitchImageAnimation either at once for Start, or for CreateObject once every created
 * object has come to rest. Pot clicks push the objects, and DeleteGimmickObject and
 * ResetGimmickObject remove them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ジムるためのコントローラー
/// ・Pで割って落ちてくる演出（達成率の向上）
/// ・タブールを投稿することによっておきる割れないObjectへの移行演出
/// </summary>
public class LivelyGimmickController : PrefabBehaviour
{
    [SerializeField] Animator bottleAnimator = null;
    /// <summary>
    /// Indexed by percent stage. The last entry is the stage that SetItemGetAction shows, and entry
    /// 0 is shown when DeleteGimmickObject clears everything.
    /// </summary>
    [SerializeField] Sprite[] percentSprites = null;
    [SerializeField] RectTransform objectParent = null;
    [SerializeField] Image percentImage = null;
    [SerializeField] ButtonComponent potButton = null;

    /// <summary>
    /// Physics2D.gravity is global, so the reduced gravity set in Awake affects all 2D physics
    /// until OnDestroy puts this value back.
    /// </summary>
    Vector2 preserveGravity;

    /// <summary>
    /// Null means no objects exist. A non-null list also stops RequestGenerateObject from spawning
    /// a second batch.
    /// </summary>
    List<LivelyGimmickObject> objectList = null;  // 各オブジェクトごとのスプライト指示のコントローラー
    List<int> mEventSpecificCharaIdList = null;    // SpriteはsPを使用する場合があるため、Idのみを取得しておく

    /// <summary>
    /// Grid origin for the instant layout. Example: object 7 goes to row 1, column 2, at (-130+140,
    /// 80-70) = (10, 10).
    /// </summary>
    readonly Vector2 OBJECT_ALIGNMENT_START_POS = new Vector2(-130.0f, 80.0f);       // return時のオブジェクトの並ぶ時の左上の場所
    readonly Vector2 OBJECT_SIZE = new Vector2(70.0f, 70.0f);                        // オブジェクトのサイズ
    /// <summary>
    /// Spawn point for falling objects. LivelyGimmickObject replaces x with a random value.
    /// </summary>
    readonly Vector2 OBJECT_DEFAULT_POS = new Vector2(0.0f, 600.0f);                 // Bottleの後ろ

    /// <summary>パーセント画像変更のアニメーション処理用</summary>
    enum AnimationState
    {
        None,           // 何もしないよ
        CreateObject,   // オブジェクトの生成を行う状態
        Wait,           // 指示待ち状態
        Start,          // パーセント画像変更アニメーション開始
        End,            // パーセント画像変更アニメーション終了
    }

    IEnumerable<string> resourcePaths;           // 使用するオブジェクトのリソースパス
    AnimationState switchPercentImageAnime;      // 変更するパーセント画像のアニメーションを行わせる状況管理値
    int targetImageIndex;                        // 変更後のパーセント画像のindex
    /// <summary>
    /// The count objectList must reach before the objects count as created. DeleteGimmickObject
    /// lowers it when it trims the list.
    /// </summary>
    int createObjNum;                            // Prefab作成した時の作成数（変更した時のCheck用）
    int objectMax;                               // 生成するオブジェクトの最大値（JSON）

    /// <summary>パーセント画像が変更された時のアニメーション Call時のAction = 大タイプを指定</summary>
    public event Action<int> EventStartSwitchImageAnimation = (int level) => { };

    /// <summary>
    /// Objects join the list only in Load callbacks, so this stays false until the last callback
    /// has added its object.
    /// </summary>
    public bool IsAlreadyCreateObject
    {
        get
        {
            if (null == objectList) return false;
            return objectList.Count == createObjNum;
        }
    }

    void Awake()
    {
        // 元の重力を保持しておき、落下をゆるやかにする
        preserveGravity = Physics2D.gravity;
        // Divides the y gravity by 5. Example: Unity's default -9.81 becomes about -1.96.
        Physics2D.gravity = new Vector2(0.0f, Physics2D.gravity.y / 5f);
    }

    void Update()
    {
        // パーセント画像の変更時のアニメーションを行う
        if (AnimationState.Start == switchPercentImageAnime)
        {
            // アニメーションを開始可能と指示がきたので、アニメーションを開始
            switchPercentImageAnime = AnimationState.None;
            // Start is reached without spawning anything, so the trigger fires on the next frame.
            bottleAnimator.SetTrigger("switchImage");
            EventStartSwitchImageAnimation(targetImageIndex);
        }
        else if (AnimationState.CreateObject == switchPercentImageAnime && this.IsStopObject())
        {
            // Object生成完了すると、アニメーションを開始可能と指示がくるので、アニメーションを開始
            switchPercentImageAnime = AnimationState.None;
            // Waits until the full batch exists and every object is nearly still vertically before
            // firing.
            bottleAnimator.SetTrigger("switchImage");
            EventStartSwitchImageAnimation(targetImageIndex);
        }
    }

    /// <summary>
    /// Object生成完了前にPrefabがDisableになるとObjectをDestroyしてしまうからメモリの開放がされなくなってしまう
    /// なので、そういうときにDestroyさせてあげる
    /// </summary>
    void OnDisable()
    {
        if (null == objectList) return;
        var objNum = this.objectList.Count;

        // Coroutines stop when the GameObject is deactivated, so a batch cut short here could
        // never reach createObjNum. Its partial objects are destroyed instead.
        if (objNum != this.createObjNum) this.ResetGimmickObject();
    }

    protected override void OnDestroy()
    {
        // アプリ終了時に初期状態にしてあげる
        Physics2D.gravity = preserveGravity; 

        base.OnDestroy();
    }

    /// <summary>
    /// 生成が開始された時に呼ばれてほしい
    /// </summary>
    public void InitializeGimmickController(IEnumerable<string> resourcePaths, int objectMax, bool isEventStart)
    {
        // Ptとか見てるときは以下は生成しない
        if(isEventStart) potButton.BtnInit(this.OnClickPot);

        // -1 marks that no switch is pending. OnSwitchImage ignores negative values.
        this.resourcePaths = resourcePaths;
        this.targetImageIndex = -1;             // 指示が無い
        this.switchPercentImageAnime = AnimationState.None;
        this.objectMax = objectMax;
    }

    /// <summary>パーセント画像のindex変更時のアニメーション指示</summary>
    public void RequestSwitchPercentImageAnimation(int prevIndex, int targetIndex)
    {
        // Wait is the only state that AnimationStateChange leaves, so this call must come before
        // RequestGenerateObject for the animation to fire. The previous sprite stays shown until
        // the switch.
        this.switchPercentImageAnime = AnimationState.Wait;
        this.percentImage.sprite = percentSprites[prevIndex];
        this.targetImageIndex = targetIndex;
    }

    public void SetPercentImageIndex(int index)
    {
        this.percentImage.sprite = percentSprites[index];
    }

    public void SetItemGetAction()
    {
        // Shows the final stage and clears every object.
        var stage = percentSprites.Length - 1;
        SetPercentImageIndex(stage);
        ResetGimmickObject();
    }

    /// <summary>引数が0の場合は、すぐにアニメーションを開始する</summary>
    public void RequestGenerateObject(int num, bool isDelay = true)
    {
        // With no objects to make, or a batch that already exists, this goes straight to Start.
        // That takes effect only from the Wait state.
        if(num <= 0 || null != objectList)
        {
            this.AnimationStateChange(AnimationState.Start);
            return;
        }

        this.createObjNum = num;

        this.AnimationStateChange(AnimationState.CreateObject);
        // Sized for the batch. Objects are added as their Load callbacks run.
        this.objectList = new List<LivelyGimmickObject>(num);

        // The delayed path drops objects one by one from above. The other path places them
        // straight into a grid.
        if (isDelay)
        {
            StartCoroutine(CreateGimmickObject(num));
        }
        else
        {
            StartCoroutine(CreateGimmickObjectOneFrame(num));
        }
    }

    /// <summary>ジミっくオブジェクトを生成してアニメーションを行う</summary>
    IEnumerator CreateGimmickObject(int num, float delayTime = 0.2f)
    {
        for (var i = 0; i < num; i++)
        {
            // Objects reach objectList only inside this callback, so the list count is what
            // IsStopObject compares with createObjNum.
            Load<LivelyGimmickObject>("Prefabs/Event/Raid/Parts/LivelyGimmickObject", objectParent, (LivelyGimmickObject obj) =>
            {
                var prefab = obj.GetComponent<LivelyGimmickObject>();
                // 使用するリソースをランダムに選ぶ
                var targetIndex = UnityEngine.Random.Range(0, resourcePaths.Count());
                var resourcePath = resourcePaths.Where((string path, int index) =>
                {
                    return index == targetIndex;
                }).First();

                prefab.SetObjectInfo(resourcePath, OBJECT_DEFAULT_POS);
                prefab.ViewWillApper();
                this.objectList.Add(prefab);
            });
            // Example: five objects spawn at 0, 0.2, 0.4, 0.6 and 0.8 seconds.
            yield return new WaitForSeconds(delayTime);
        }
    }

    /// <summary>達成率がある状態からジミっくオブジェクトを一瞬で生成（delayをかけない）</summary>
    IEnumerator CreateGimmickObjectOneFrame(int num)
    {

        for (var i = 0; i < num; i++)
        {
            // 生成時は行で決まっている
            var tmpRow = i / 5;
            // The row and column are declared inside the loop, so each callback captures its own
            // values even if it runs later.
            var tmpCol = i % 5;

            Load<LivelyGimmickObject>("Prefabs/Event/Raid/Parts/LivelyGimmickObject", objectParent, (LivelyGimmickObject obj) =>
            {
                var prefab = obj.GetComponent<LivelyGimmickObject>();
                // 使用するリソースをランダムに選ぶ
                var targetIndex = UnityEngine.Random.Range(0, resourcePaths.Count());
                var resourcePath = resourcePaths.Where((string path, int index) =>
                {
                    return index == targetIndex;
                }).First();

                var alignmentTargetPos = OBJECT_ALIGNMENT_START_POS + new Vector2(OBJECT_SIZE.x * tmpCol, -(OBJECT_SIZE.y * tmpRow));
                // Passing false keeps the grid x instead of a random one.
                prefab.SetObjectInfo(resourcePath, alignmentTargetPos, false);
                prefab.ViewWillApper();
                this.objectList.Add(prefab);
            });
            // Spawns one object per frame.
            yield return null;
        }
    }

    /// <summary>パーセント画像変更のアニメーション</summary>
    void OnSwitchImage()
    {
        // Applies the pending sprite only once and then clears it.
        if (this.targetImageIndex < 0) return;
        this.percentImage.sprite = this.percentSprites[this.targetImageIndex];
        this.targetImageIndex = -1;
    }

    /// <summary>Potをクリック時の処理</summary>
    void OnClickPot()
    {
        // Clicks do nothing until the batch is complete and at rest.
        if (!this.IsStopObject()) return;
        var length = this.objectList.Count;
        for (var i = 0; i < length; i++)
        {
            this.objectList[i].AddForce();
        }
    }

    /// <summary>アニメーション状態の管理</summary>
    void AnimationStateChange(AnimationState state)
    {
        // 指示待ち状態の時のみ変更を許可する
        if (AnimationState.Wait != this.switchPercentImageAnime) return;
        // Example: RequestSwitchPercentImageAnimation sets Wait, and a later RequestGenerateObject
        // can then move it to CreateObject or Start. From None, both requests are ignored.
        this.switchPercentImageAnime = state;
    }

    /// <summary>ObjectがStopしているか</summary>
    bool IsStopObject()
    {
        // Returns true only when the list holds createObjNum objects and each one's vertical speed
        // is within ±0.1.
        if (null == objectList) return false;
        var length = objectList.Count;

        // 生成数が指定数になったと同時に割れないやつに変更を行いたいので、合致しないときはfalse
        if (this.createObjNum != length) return false;

        for (var i = 0; i < length; i++)
        {
            if (!objectList[i].IsVelocityLessThanThreshold()) return false;
        }
        return true;
    }

    public bool IsObjectCreateComplete()
    {
        // With no list, there is nothing pending, so this counts as complete.
        if (null == this.objectList) return true;
        return IsStopObject();
    }

    /// <summary>ジムるのオブジェクトを全削除</summary>
    void ResetGimmickObject()
    {
        if (null == objectList) return;

        var length = objectList.Count;

        for (var i = 0; i < length; i++)
        {
            Destroy(objectList[i].gameObject);
        }
        objectList.Clear();
        // Setting the list to null lets RequestGenerateObject spawn a new batch.
        objectList = null;
    }

    /// <summary>ジムるのオブジェクトを一部を削除 & パーセントの更新</summary>
    public void DeleteGimmickObject(int remainObject, int percentStage)
    {
        // Without objects, nothing changes, including the percent image.
        if (null == objectList) return;

        // remainObjectが0の場合は全てを削除する
        if (remainObject <= 0)
        {
            this.ResetGimmickObject();
            this.percentImage.sprite = percentSprites[0];  // 達成率0%動作
        }
        else
        {
            var totalObject = objectList.Count;
            if (totalObject == remainObject) return;    // 指定した個数で同じの場合は何もしない

            // 削除対象のInstanceをDestroyしてしまう
            for (var i = totalObject - 1; i>= remainObject; i--)
            {
                // Destroys from the tail. Example: with 8 objects and remainObject 5, indices 7, 6
                // and 5 are destroyed and RemoveRange(5, 3) drops them.
                Destroy(objectList[i].gameObject);
            }

            objectList.RemoveRange(remainObject, totalObject - remainObject);
            // Keeps createObjNum equal to the list count, so IsStopObject and
            // IsAlreadyCreateObject still hold.
            this.createObjNum = remainObject;

            this.percentImage.sprite = this.percentSprites[percentStage];  // 達成率の更新
        }
    }
}
