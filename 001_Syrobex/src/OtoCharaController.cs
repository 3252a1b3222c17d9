/*
 * Places up to six SD character views under fixed root transforms in a reordered slot layout, then
 * drives their animations for the rhythm game: staggered ready poses at music start, per-lane tap,
 * hold, sync-tap and skill reactions, and a rank-dependent finish sequence after a run to end
 * positions. Skill icons are built once from the stage configuration into lane grids or one center
 * grid. Each frame UpdateSkillIcons refreshes them and lays out again only the grids whose icon
 * activity changed. InitializeCharaController must run before any per-lane call, because those
 * calls index the character array it creates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 音ゲーのキャラクタ管理クラス
/// </summary>
public class OtoCharaController : OtoBehavior
{
    /// <summary>
    /// エフェクトタイプ
    /// </summary>
    public enum FINISH_EFFECT_TYPE
    {
        /// <summary>
        /// 足踏み
        /// </summary>
        LOW = 1,

        /// <summary>
        /// バンザイ
        /// </summary>
        WAVE_HAND = 2,

        /// <summary>
        /// ジャンプ
        /// </summary>
        JUMP = 3,

        /// <summary>
        /// 終了ポーズ
        /// </summary>
        FINISH_POSE = 4,

        /// <summary>
        /// 終了ポーズ
        /// </summary>
        FINISH_POSE_SS = 5,

        /// <summary>
        /// 終了ポーズ
        /// </summary>
        FINISH_POSE_SSS = 6,
    }

    /// <summary>
    /// キャラルートのオブジェクト:最大6人想定
    /// </summary>
    public UnityEngine.Transform[] charaRootTrans;

    /// <summary>
    /// スキルアイコン表示位置:最大値：キャラ数想定
    /// </summary>
    public SpeedGrid[] skillIconRootTrans;

    /// <summary>
    /// スキルアイコン表示位置:最大値：キャラ数想定
    /// </summary>
    public Animator[] skillEfectAnimators;

    /// <summary>
    /// 総合比率表示スプライト
    /// </summary>
    public SpriteRenderer[] eventItemSprite;

    /// <summary>
    /// 1人分のレーンに影響を及ぼすスキルのアイコン群の表示グリッド
    /// </summary>
    public SpeedGrid centerOneSkillIconRoot;

    // キャラクターIDと、そのIDを持つキャラクタが参加しているレーンのリストと、スキルアイコンのリスト
    private Dictionary<int, Dictionary<int, OtoSkillIcon>> skillIcons;

    // skillIconsの中身が存在するかどうか判別するためのフラグ
    private Dictionary<int, bool> skillIconUpdateFlags;

    // skillIconsの振り分け
    private Dictionary<int, bool> repositionFlags;

    //1人への影響スキルアイコン用キー
    private const int CENTER_ICON_KEY = int.MaxValue;

    /// <summary>
    /// SDキャラ
    /// </summary>
    private SDCharaView[] charactors;

    /// <summary>
    /// 終了演出時のキャラ移動先のオブジェクト
    /// </summary>
    public UnityEngine.Transform[] endMoveTrans;

    /// <summary>
    /// 終了演出時のキャラ移動先をTransformから微調整できるように比率をつける。空白なら無視
    /// </summary>
    public float[] endPositionRatios;

    /// <summary>
    /// アニメーション位置を決めるためにキャラクタの立ち位置の高さを設定しておく
    /// </summary>
    public float charaGroundheight = 80f;

    /// <summary>
    /// キャラクターの移動順に対応するキャラクター番号
    /// </summary>
    private Dictionary<int, int> SDSortDict = new Dictionary<int, int>()
    {
        {0, 2},
        {1, 3},
        {2, 4},
        {3, 1},
        {4, 0},
        {5, 5}
    };
#region 初期化処理

    /// <summary>
    /// Controller初期化
    /// </summary>
    /// <param name="conf"></param>
    public void InitializeCharaController(OtoStageConf conf)
    {
        // Charaを6体生成し初期化
        InitCharactors(conf);

        // スキルアイコン初期化
        InitSkillIcons(conf);

        // 楽曲パラメータのアイコン
        for (int i = 0; i < eventItemSprite.Length; ++i)
        {
            // Slots left empty in the inspector are skipped, and every assigned renderer shows the
            // same event item sprite from the stage configuration.
            if (null != eventItemSprite[i])
            {
                eventItemSprite[i].sprite = conf.getEventItemSprite;
            }
        }
    }

    /// <summary>
    /// SDキャラクターの動作フレーム調整
    /// </summary>
    /// <param name="speed"></param>
    public void SetSpeed(float speed)
    {
        // Forwards the speed to every view, including zero-scale placeholders; the array exists
        // only after InitializeCharaController and is null again after ResetCharaController.
        for (int i = 0; i < charactors.Length; ++i)
        {
            charactors[i].SetSpeed(speed);
        }
    }

    /// <summary>
    /// TargetMarkerの表示
    /// </summary>
    /// <param name="isActive"></param>
    private void DisplayTargetMarker(bool isActive)
    {
        // Sets the same "isActive" animator flag on every lane's skill effect animator; MusicStart
        // switches it on and ActivateFinishAnimation switches it off.
        foreach (Animator animator in skillEfectAnimators)
        {
            animator.SetBool("isActive", isActive);
        }
    }

    /// <summary>
    /// Builds one view per entry of conf.TimeLineSub, visiting the slots in the order that
    /// SDSortDict gives rather than 0, 1, 2.
    /// </summary>
    private void InitCharactors(OtoStageConf conf)
    {
        // The view count follows TimeLineSub, and each loop index is then looked up in SDSortDict,
        // whose keys run from 0 to 5.
        charactors = new SDCharaView[conf.TimeLineSub.Length];
        for (int i = 0; i < charactors.Length; i++)
        {
            // Example: on the first pass i is 0 and SDSortDict gives slot 2, so the view goes
            // under charaRootTrans[2] and into charactors[2], while InitSDChara below still
            // receives 0.
            int charaIndex = SDSortDict[i];
            Transform parentRoot = charaRootTrans[charaIndex];

            SDCharaView sdAnimator = null;
            // The configured animator array may be shorter than the slot count; a missing or null
            // entry falls through to the placeholder branch.
            if (conf.charactorAnimators.Length > charaIndex)
            {
                sdAnimator = conf.charactorAnimators[charaIndex];
            }
            if (sdAnimator == null)
            {
                // The placeholder is an empty object at zero scale carrying a bare SDCharaView, so
                // the slot is non-null and later per-lane calls and facing changes have a
                // component to act on.
                GameObject go = new GameObject("empty.Chara");
                go.transform.SetParent(parentRoot);
                go.transform.localScale = Vector3.zero;
                charactors[charaIndex] = go.AddComponent<SDCharaView>();
            }
            else
            {
                GameObject chara_go = InstantiateObjects(sdAnimator.gameObject, parentRoot);

                // 地面の高さに
                Vector3 pos = chara_go.transform.localPosition;
                // The instance keeps its own z but is moved to x 0 and to the configured ground
                // height inside its root.
                pos.y = charaGroundheight;
                pos.x = 0;
                chara_go.transform.localPosition = pos;

                SDCharaView instance = chara_go.GetComponent<SDCharaView>();
                // Views are drawn in the sorting layer that the settings reader maps to
                // Chara_Layer, and on this controller's own GameObject layer.
                string sortingLayerName = UtilUnitySettingReader.SortingLayersDict[UtilUnitySettingReader.SortingLayers.Chara_Layer];
                instance.InitSDChara(i, sortingLayerName, gameObject.layer, false);
                instance.SetShadow();

                // Edit キャラクターを歩いてる振り用アニメータに変更
                if (conf.charaAnimCtrl != null)
                {
                    // Swaps in the stage's animator controller when the configuration provides
                    // one; otherwise the prefab's own controller stays.
                    instance.ChangeAnimator(conf.charaAnimCtrl);
                }

                // Automatic turning while moving stays off during play; IECharaMoveToFinishPoint
                // turns it on only for the final run and off again afterwards.
                instance.useAutoTurnMovement = false;

                // A card image is loaded only for views of the one-image subtype, and only when
                // CharPlayer has an entry for this slot whose card id is in the cached user cards.
                SDCharaViewOneImage viewOneImage = instance as SDCharaViewOneImage;
                if(viewOneImage != null)
                {
                    if(conf.CharPlayer.Count > charaIndex && conf.CharPlayer[charaIndex] != null)
                    {
                        if(Cache.user.card.ContainsKey((int)conf.CharPlayer[charaIndex].cardId))
                        {
                            viewOneImage.LoadSDOneImage(Cache.user.card[(int)conf.CharPlayer[charaIndex].cardId]);
                        }
                    }
                }

                // With the pet display option off, the pet view is removed from each instantiated
                // character.
                if (!Cache.kvsOption.isDispPet)
                {
                    instance.DestroyPetView();
                }

                charactors[charaIndex] = instance;
            }

            //×４のための調整
            bool isLookLeft = charaIndex < charactors.Length / 2;
            // Slots below half the array length (0 to 2 with six views) get TurnRight and the rest
            // get TurnLeft.
            if (isLookLeft)
            {
                charactors[charaIndex].TurnRight(true);
            }
            else
            {
                charactors[charaIndex].TurnLeft(true);
            }
        }
    }

    /// <summary>
    /// Resetボタン用のリセット
    /// </summary>
    public void ResetCharaController()
    {
        // Destroys each view's GameObject and drops the array, so InitializeCharaController has to
        // run again before any other call that touches the characters.
        if (charactors != null)
        {
            for (int i = 0; i < charactors.Length; i++)
            {
                if (charactors[i] != null)
                {
                    GameObject.Destroy(charactors[i].gameObject);
                    charactors[i] = null;
                }
            }

            charactors = null;
        }
    }
#region 特殊演出
    /// <summary>
    /// 楽曲開始時の演出を開始する
    /// </summary>
    public void MusicStart(bool startRandom = true)
    {
        // The marker animators switch on before the characters start their ready poses.
        DisplayTargetMarker(true);

        foreach (SDCharaView chara in charactors)
        {
            float waitTime = 0f;
            // With startRandom each character waits its own random 0 to 0.5 seconds, so the ready
            // poses start staggered; with false every wait is 0.
            if (startRandom)
            {
                waitTime = UnityEngine.Random.Range(0f, 0.5f);
            }

            StartCoroutine(WaitReady(chara, waitTime));
        }
    }

    /// <summary>
    /// Adds up scaled frame time until waitTime is reached, then enables the ready state; a
    /// waitTime of 0 skips the loop and enables it in the frame the coroutine starts.
    /// </summary>
    private IEnumerator WaitReady(SDCharaView charaView, float waitTime)
    {
        float now = 0f;
        while (now < waitTime)
        {
            now += Time.deltaTime;
            yield return null;
        }

        // The view may have been destroyed during the wait, for example by ResetCharaController,
        // and Unity's null comparison then reports it as null.
        if (charaView != null)
        {
            charaView.ActivateMusicReady(true);
        }
    }

    /// <summary>
    /// 楽曲演出を終了させる
    /// </summary>
    public void MusicEnd()
    {
        // Leaves the ready state on every remaining view; null slots are skipped.
        foreach (SDCharaView chara in charactors)
        {
            if (chara != null)
            {
                chara.ActivateMusicReady(false);
            }
        }
    }

    /// <summary>
    /// 音ゲー開始からのテンションを表示
    /// </summary>
    public void SetTension(int value)
    {
        // Passes the same tension value to every non-null view.
        foreach (SDCharaView chara in charactors)
        {
            if (chara != null)
            {
                chara.SetStageTension(value);
            }
        }
    }
#endregion
#region チャート演出
    /// <summary>
    /// ノーツのタップ状態に合わせたアニメーションを再生する
    /// </summary>
    /// <param name="quality"></param>
    public void ActivateTapAnim(int line, int quality)
    {
        // The guard rejects lanes past the end before indexing.
        if (charactors.Length <= line || charactors[line] == null)
        {
            return;
        }

        charactors[line].ActivateTapAnim(quality, -1f);
    }

    /// <summary>
    ///  控え室時の左半分(True)、右半分(False)の「動いて」アニメを切り替える
    /// </summary>
    /// <param name="isLeft"></param>
    public void ActivateHoldAnim(bool isLeft, bool isHold)
    {
        // Splits at charactors.Length / 2 using integer division: six views give 0 to 2 on the
        // left and 3 to 5 on the right, and five views give 0 to 1 and 2 to 4.
        if (isLeft)
        {
            for (int i = 0; i < charactors.Length / 2; i++)
            {
                ActivateHoldAnim(i, isHold);
            }
        }
        else
        {
            for (int i = charactors.Length / 2; i < charactors.Length; ++i)
            {
                ActivateHoldAnim(i, isHold);
            }
        }
    }

    /// <summary>
    /// 該当レーンのキャラを「動いて」アニメを切り替える
    /// </summary>
    /// <param name="line"></param>
    public void ActivateHoldAnim(int line, bool isHold)
    {
        // Lanes at or past the array length are ignored.
        if (charactors.Length <= line)
        {
            return;
        }

        charactors[line].ActivateHoldAnim(isHold, -1f);
    }

    /// <summary>
    /// シンクロタップのアニメを再生
    /// </summary>
    public void ActivateSyncroTap(int line)
    {
        if (charactors.Length <= line)
        {
            return;
        }

        charactors[line].ActivateSyncroTap(-1f);
    }

    /// <summary>
    /// 大凡演出を再生
    /// </summary>
    public void AcitivatePompEffect(int line)
    {
        if (charactors.Length <= line)
        {
            return;
        }

        charactors[line].AcitivatePompEffect(-1f);
    }

    /// <summary>
    /// スキルエフェクト発動
    /// </summary>
    public void ActivateSkillEffect(int line)
    {
        // The character and the flash animator are checked against their own array lengths, so a
        // lane can get the flash without a character reaction, or the reverse.
        if (charactors.Length > line)
        {
            charactors[line].ActivateSkillEffect();
        }

        if (skillEfectAnimators.Length > line)
        {
            skillEfectAnimators[line].SetTrigger("SkillFlash");
        }
    }

    /// <summary>
    /// タップアイテムゲットエフェクト発動
    /// </summary>
    public void ActivateGetItemEffect(int line)
    {
        // Plays the item-get trigger on the lane's skill effect animator when the lane is inside
        // that array.
        if (skillEfectAnimators.Length > line)
        {
            skillEfectAnimators[line].SetTrigger("GetItem");
        }
    }

    public void ActivateGetEventItemEffect(int line)
    {
        if (skillEfectAnimators.Length > line)
        {
            skillEfectAnimators[line].SetTrigger("GetEventItem");
        }
    }

    /// <summary>
    /// キャラの向きを変更する
    /// </summary>
    /// <param name="line"></param>
    /// <param name="isLookLeft"></param>
    public void TurnChara(int line, bool isLookLeft)
    {
        if (charactors.Length <= line)
        {
            return;
        }

        // Here the flag maps directly: true calls TurnLeft and false calls TurnRight.
        if (isLookLeft)
        {
            charactors[line].TurnLeft(true);
        }
        else
        {
            charactors[line].TurnRight(true);
        }
    }

    /// <summary>
    /// 右コマンドキャラの強調表示
    /// </summary>
    /// <param name="line"></param>
    /// <param name="isSelect"></param>
    public void SelectChara(int line, bool isSelect)
    {
        if (charactors.Length <= line)
        {
            return;
        }

        charactors[line].SetSelectState(isSelect);
    }
#endregion
#region スキルアイコン表示
    /// <summary>
    /// スキルアイコン出力位置のキーの初期化
    /// </summary>
    private void InitSkillIcons(OtoStageConf conf)
    {
        //自分のパフォーマンスに影響するスキルのアイコンキーのdictionary
        skillIcons = new Dictionary<int, Dictionary<int, OtoSkillIcon>>();
        // skillIcons is keyed first by each effect's checkDuplicateValue and then by lane number
        // or CENTER_ICON_KEY; skillIconUpdateFlags shares the first key and repositionFlags uses
        // the lane key.
        skillIconUpdateFlags = new Dictionary<int, bool>();

        repositionFlags = new Dictionary<int, bool>();

        // With no configuration the three dictionaries stay empty, so UpdateSkillIcons finds no
        // icons and lays out nothing.
        if (conf == null)
        {
            return;
        }

        //アイコンの初期化
        for (var i = 0; i < conf.SkillList.Count; i++)
        {
            EffectData skill = conf.SkillList[i].effectData;

            AppDebug.Log(conf.SkillList[i].GetSkillName("なし"), "Develop");

            //センター一人向けのアイコン生成
            if (skill.iconIsCenterOne)
            {
                // A center-one skill gets a single icon under CENTER_ICON_KEY in the center grid,
                // whatever its target lanes.
                AddSkillIcon(skill, CENTER_ICON_KEY, centerOneSkillIconRoot);
            }
            //各レーンに並ぶアイコン生成
            else
            {
                foreach (var lineNo in skill.targetRangeIndexs)
                {
                    // One icon per target lane goes into that lane's grid, and the grid is laid
                    // out right away; lane numbers from targetRangeIndexs index skillIconRootTrans
                    // directly.
                    AddSkillIcon(skill, lineNo, skillIconRootTrans[lineNo]);
                    if (skillIconRootTrans[lineNo] != null)
                    {
                        skillIconRootTrans[lineNo].RepositionNow();
                    }
                }
            }

            //生成が終わったら配置調整
            if (skillIconRootTrans.Length > i)
            {
                // Lays out again the grid whose index equals this skill's position in SkillList,
                // when the grid array is long enough.
                skillIconRootTrans[i].RepositionNow();
            }
        }

        if (null != centerOneSkillIconRoot)
        {
            // The center grid is laid out once, after all skills are processed.
            centerOneSkillIconRoot.RepositionNow();
        }
    }

    //スキルアイコン生成（キー追加）
    private void AddSkillIcon(EffectData effect, int idx, SpeedGrid targetGrid)
    {
        // The first effect with a given checkDuplicateValue creates its lane map and an update
        // flag that starts false; later effects with the same value share that map.
        if (!skillIcons.ContainsKey(effect.checkDuplicateValue))
        {
            skillIcons.Add(effect.checkDuplicateValue, new Dictionary<int, OtoSkillIcon>());
            skillIconUpdateFlags.Add(effect.checkDuplicateValue, false);
        }

        AppDebug.Log("CreateSkillIcon;" + effect.effectType + ":" + idx, "Develop");

        // No second icon is created for the same value and lane, so effects that share
        // checkDuplicateValue show one icon per lane.
        if (!skillIcons[effect.checkDuplicateValue].ContainsKey(idx))
        {
            OtoSkillIcon icon = InstantiateSkillIcon(targetGrid, effect);
            // When no icon comes back, neither an entry nor a reposition flag is added for that
            // lane, so UpdateSkillIcons never touches it.
            if (icon != null)
            {
                skillIcons[effect.checkDuplicateValue].Add(idx, icon);
                if (!repositionFlags.ContainsKey(idx))
                {
                    repositionFlags.Add(idx, false);
                }
            }
        }
    }

    //スキルアイコン生成（実態生成）
    private OtoSkillIcon InstantiateSkillIcon(SpeedGrid parentGrid, EffectData effect)
    {
        // Momentary effects never get an icon; neither does a lane without a grid, nor an effect
        // whose prefab name Resources.Load cannot find.
        if (effect.finishType == MstSkillData.FINISH_TYPE.MOMENTARY)
        {
            return null;
        }

        if (parentGrid != null)
        {
            OtoSkillIcon prefab = Resources.Load<OtoSkillIcon>(effect.iconPrefabName);
            if (prefab != null)
            {
                OtoSkillIcon icon = Instantiate<OtoSkillIcon>(prefab);
                // Parented with worldPositionStays false, so the prefab keeps its local transform
                // under the grid before it is initialized from the effect.
                icon.transform.SetParent(parentGrid.transform, false);
                icon.InitSkillIcon(effect);
                return icon;
            }
        }

        return null;
    }

    /// <summary>
    /// スキルアイコン表示情報更新
    /// </summary>
    /// <param name="performingEffectData"></param>
    public void UpdateSkillIcons(int time, List<EffectData> performingEffectData)
    {
        //このフレーム中の演奏に影響を及ぼしているスキルを更新
        EffectData skill;
        OtoSkillIcon icon;
        // First pass: each effect active this frame marks its group for updating and passes its
        // remaining and finish values to one icon.
        for (var i = 0; i < performingEffectData.Count; i++)
        {
            skill = performingEffectData[i];

            //このフレーム中に、skillIconsによって登録されている場合
            //このフレーム中で演奏に影響を及ぼしているスキルはすべて登録済
            if (skillIcons.ContainsKey(skill.checkDuplicateValue))
            {
                icon = null;

                //センター一人への影響スキル
                if (skill.iconIsCenterOne)
                {
                    if (skillIcons[skill.checkDuplicateValue].ContainsKey(CENTER_ICON_KEY))
                    {
                        icon = skillIcons[skill.checkDuplicateValue][CENTER_ICON_KEY];
                    }
                }
                //自分達に対してのスキル
                else
                {
                    // When the effect targets several lanes that hold icons, the loop keeps the
                    // last match, so only that lane's icon gets the values in this pass.
                    foreach (var lineNo in skill.targetRangeIndexs)
                    {
                        if (skillIcons[skill.checkDuplicateValue].ContainsKey(lineNo))
                        {
                            icon = skillIcons[skill.checkDuplicateValue][lineNo];
                        }
                    }
                }

                if (icon != null)
                {
                    // The group flag stays true over later frames until the second pass finds no
                    // active icon left in the group.
                    skillIconUpdateFlags[skill.checkDuplicateValue] = true;
                    icon.UpdateParamator(time, skill.restExecValue, skill.finishValue);
                }
            }
        }

        //全スキルの内容更新
        foreach (KeyValuePair<int, Dictionary<int, OtoSkillIcon>> pair1 in skillIcons)
        {
            // The second pass covers only flagged groups; each icon in them gets
            // UpdateParamator(time, 0, 0) and then UpdateDisplay.
            if (skillIconUpdateFlags[pair1.Key])
            {
                bool isNotContains = true;
                foreach (KeyValuePair<int, OtoSkillIcon> pair2 in pair1.Value)
                {
                    icon = pair2.Value;
                    icon.UpdateParamator(time, 0, 0);

                    //効果発動;フラグOn
                    bool isPreActive = icon.isSkillActive;

                    icon.UpdateDisplay();

                    // isNotContains starts true and stays true only if every icon in the group is
                    // inactive after its display update; one active icon among three makes it
                    // false and keeps the group flagged.
                    isNotContains &= !icon.isSkillActive;

                    //前後をみて、発動orフェードアウトが終了したらフラグOn
                    if (isPreActive != icon.isSkillActive)
                    {
                        // A change of isSkillActive in either direction marks that lane's grid for
                        // layout.
                        repositionFlags[pair2.Key] = true;
                    }
                }

                //表示するものがなくなったら総合Updateのフラグをオフ
                if (isNotContains)
                {
                    skillIconUpdateFlags[pair1.Key] = false;
                }
            }
        }

        //改行
        for (var i = 0; i < skillIconRootTrans.Length; ++i)
        {
            // Only lanes 0 up to the grid array length are checked here; each flagged grid is laid
            // out once and its flag cleared, and CENTER_ICON_KEY is handled separately below.
            if (repositionFlags.ContainsKey(i) && repositionFlags[i])
            {
                skillIconRootTrans[i].RepositionNow();
                repositionFlags[i] = false;
            }
        }

        if (null != centerOneSkillIconRoot && repositionFlags.ContainsKey(CENTER_ICON_KEY) && repositionFlags[CENTER_ICON_KEY])
        {
            centerOneSkillIconRoot.RepositionNow();
            repositionFlags[CENTER_ICON_KEY] = false;
        }
    }
#endregion スキルアイコン表示

    /// <summary>
    /// 終了演出のアニメを再生
    /// </summary>
    public void ActivateFinishAnimation(AppDefine.LIVE_RANK grade)
    {
        // Markers go off first, and the finish sequence runs as a coroutine, so this call returns
        // at once.
        DisplayTargetMarker(false);
        StartCoroutine(IEActivateFinishAnimation(grade));
    }
    private IEnumerator IEActivateFinishAnimation(AppDefine.LIVE_RANK grade)
    {
        //リストセットの予備演出
        yield return StartCoroutine(IECharaMoveToFinishPoint(1.2f));
        // After the 1.2 second run, one more second passes before the rank pose starts.
        yield return new WaitForSeconds(1f);

        AppDebug.Log("ActivateFinishAnimation:" + grade, "Develop");
        // SSS, SS and S each play their own finish pose on every character, A runs the paired jump
        // wave, B plays WAVE_HAND and C plays LOW; any other rank plays nothing after the run.
        switch (grade)
        {
            case AppDefine.LIVE_RANK.SSS:
                PlayFinishAnimation((int)FINISH_EFFECT_TYPE.FINISH_POSE_SSS);
                break;
            case AppDefine.LIVE_RANK.SS:
                PlayFinishAnimation((int)FINISH_EFFECT_TYPE.FINISH_POSE_SS);
                break;
            case AppDefine.LIVE_RANK.S:
                PlayFinishAnimation((int)FINISH_EFFECT_TYPE.FINISH_POSE);
                break;
            case AppDefine.LIVE_RANK.A:
                StartCoroutine(IEFinishAnimationWave());
                break;
            case AppDefine.LIVE_RANK.B:
                PlayFinishAnimation((int)FINISH_EFFECT_TYPE.WAVE_HAND);
                break;
            case AppDefine.LIVE_RANK.C:
                PlayFinishAnimation((int)FINISH_EFFECT_TYPE.LOW);
                break;
            default:
                break;
        }
    }

    [SerializeField]
    private bool isMove;

    /// <summary>
    /// Setting isMove in the inspector starts one 1.2 second finish run; the flag is cleared in the
    /// same frame, so the run does not restart every frame.
    /// </summary>
    void Update()
    {
        if (isMove)
        {
            StartCoroutine(IECharaMoveToFinishPoint(1.2f));
            isMove = false;
        }
    }

    /// <summary>
    /// 全員の移動を終了した場所から終了位置に指定された場所に「ととと」と走って移動させる
    /// </summary>
    /// <returns></returns>
    private IEnumerator IECharaMoveToFinishPoint(float moveTime = 1.2f)
    {
        AppDebug.Log("IECharaMoveToFinishPoint", "Develop");

        //X方向へ変数だけ移動
        float[] moveFroms = new float[endMoveTrans.Length];
        float[] moveTos = new float[endMoveTrans.Length];

        for (int i = 0; i < endMoveTrans.Length; ++i)
        {
            // The move is along x only: each end root goes from its current x to that x times its
            // ratio, or stays put when no ratio exists for its index; for example x -300 with
            // ratio 1.5 targets -450 and passes -375 halfway.
            moveFroms[i] = endMoveTrans[i].localPosition.x;

            if (endPositionRatios.Length > i)
            {
                moveTos[i] = moveFroms[i] * endPositionRatios[i];
            }
            else
            {
                moveTos[i] = moveFroms[i];
            }

            // Characters are matched to end roots by the same index, and each one found walks with
            // auto turning on while its root moves.
            if (charactors != null && charactors.Length > i && charactors[i] != null)
            {
                charactors[i].useAutoTurnMovement = true;
                charactors[i].SetWalking(true);
            }
        }

        float nowTime = 0;

        // The loop stops before the ratio reaches 1, so the roots are set to moveTos afterwards.
        while (nowTime < moveTime)
        {
            float nowRatio = nowTime / moveTime;

            for(int i = 0; i < endMoveTrans.Length; ++i)
            {
                Vector3 pos = endMoveTrans[i].localPosition;

                // A linear blend: ratio 0 gives moveFroms and ratios near 1 approach moveTos; the
                // ratio comes from elapsed time, so a long frame moves further in one step.
                float x = moveTos[i] * nowRatio + moveFroms[i] * (1f - nowRatio);
                pos.x = x;

                endMoveTrans[i].localPosition = pos;
            }

            nowTime += Time.deltaTime;

            yield return null;
        }

        for (int i = 0; i < endMoveTrans.Length; ++i)
        {
            Vector3 pos = endMoveTrans[i].localPosition;
            pos.x = moveTos[i];
            endMoveTrans[i].localPosition = pos;
        }

        // Walking and auto turning stop only after the final x values are set.
        if (charactors != null)
        {
            foreach (SDCharaView chara in charactors)
            {
                if (chara != null)
                {
                    chara.useAutoTurnMovement = false;
                    chara.SetWalking(false);
                }
            }
        }
    }

    /// <summary>
    /// スキルタイプを指定してエフェクトを同時に発動させる
    /// </summary>
    /// <param name="effectType"></param>
    private void PlayFinishAnimation(int effectType)
    {
        // Plays the same effect on every non-null view in the same frame.
        foreach (SDCharaView sd in charactors)
        {
            if (sd != null)
            {
                sd.ActivateFinishEffect(effectType);
            }
        }
    }

    /// <summary>
    /// センター小さなウェーブをする演出
    /// </summary>
    /// <returns></returns>
    private IEnumerator IEFinishAnimationWave()
    {
        //onewayView用のウェーブ演出
        int backIndex = charactors.Length - 1;
        // Jumps pair off from both ends toward the middle, 0.2 seconds apart: with six views the
        // pairs are 0 and 5, 1 and 4, 2 and 3, then the loop breaks at i 3; with five views the
        // middle slot 2 never jumps.
        for (int i = 0; i < charactors.Length; ++i)
        {
            if (backIndex > i)
            {
                charactors[i].ActivateFinishEffect((int)FINISH_EFFECT_TYPE.JUMP);
                charactors[backIndex].ActivateFinishEffect((int)FINISH_EFFECT_TYPE.JUMP);
                backIndex--;
            }
            else
            {
                break;
            }
            yield return new WaitForSeconds(0.2f);
        }

        yield return null;
    }
#endregion アニメーション制御

#region キャラクタ有効・無効制御
    public void EnableCharacter()
    {
        // These four methods touch every slot with no null test, so each slot needs a view, which
        // the placeholders from InitCharactors provide for empty slots.
        foreach (var sdChara in this.charactors)
        {
            sdChara.Enable();
        }
    }

    public void DisableCharacter()
    {
        foreach (var sdChara in this.charactors)
        {
            sdChara.Disable();
        }
    }

    public void EnableCharacterAnimation()
    {
        foreach (var sdChara in this.charactors)
        {
            // Switching only the Animator component stops or resumes animation updates, separately
            // from Enable and Disable above.
            sdChara.animator.enabled = true;
        }
    }

    public void DisableCharacterAnimation()
    {
        foreach (var sdChara in this.charactors)
        {
            sdChara.animator.enabled = false;
        }
    }
#endregion
}
