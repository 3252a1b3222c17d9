/*
 * Groups loaded actor sprites into per-expression face entries and sends them to the character
 * image view, and turns UI button and slider events into commands on the SD character view.
 * LoadActorSprite sorts each sprite by substring of its key into the main image, eye frames, mouth
 * frames or the face base, groups by the expression name that GetFaceName pulls from the key,
 * sorts the frames and the expressions, then calls InitFaceSprite once. The SD button handlers
 * share the walking, sitting, joyful and caught flags: each toggle reads its own flag, calls
 * ResetSDAnim to clear every flag and animation, then sets only its own state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class CostumePrefabMaker : MonoBehaviour
{
    /// <summary>
    /// The numeric order of these values is the order faces are sorted into by LoadActorSprite;
    /// GetFaceName maps indices 0 to 4 to their labels, and any other index, including Max (5),
    /// comes back as its number string.
    /// </summary>
    private enum FaceType
    {
        Normal = 0,
        Surprise,
        Angry,
        Sad,
        Smile,
        Max
    }

    /**
     *  SDキャラのスプライト名を定義する
     */
    private enum SD_SPRITE_TYPE
    {
        /// <summary>
        /// These values are the keys of sdSpriteNames; each LEFT entry maps to a sprite name ending
        /// in "_right" and each RIGHT entry to one ending in "_left".
        /// </summary>
        HEAD = 0,           // 頭
        BACK_HEAD,          // 後ろ側頭(未使用)
        BACK_HAIR,          // 後ろ側毛(未使用)
        FACE,               // 顔
        HAIR,	            // 前側毛
        EYE_BROWS,          // まゆげ
        FACE_ACCESSARY,     // 顔アクセサリ
        NECK,               // くび
        BODY,               // 体下
        CHEST,              // 胴体
        CHEST_BACK,         // アホ毛(ふりす)
        UPPER_ARM_LEFT,    // 左上腕(右)
        DOWNER_ARM_LEFT,    // 左前腕(右)
        UPPER_ARM_RIGHT,    // 右上腕(左)
        DOWNER_ARM_RIGHT,   // 右前腕(左)
        UPPER_LEG_LEFT,     // 左股(右)
        DOWNER_LEG_LEFT,    // 左足(右)
        UPPER_LEG_RIGHT,    // 右股(左)
        DOWNER_LEG_RIGHT,   // 右足(左)
    }

    [Header("prefab作成対象オブジェクト")]
    public SDCharaView sdCharaView;
    public CharaImageView charaImageView;

    [Header("立ち絵の画像リンク")]
    public Image standMain;
    public Image standEye;
    public Image standFace;
    public Image standMouth;

    [Header("SDキャラの画像リンク")]
    public SpriteRenderer[] sdHeads;
    public SpriteRenderer[] sdBackHeads;
    public SpriteRenderer[] sdBackHairs;
    public SpriteRenderer[] sdFace;
    public SpriteRenderer[] sdHair;
    public SpriteRenderer[] sdEyeBrows;
    public SpriteRenderer[] sdFaceAccessary;
    public SpriteRenderer[] sdNecks;
    public SpriteRenderer[] sdBodys;
    public SpriteRenderer[] sdChests;
    public SpriteRenderer[] sdChestBacks;
    public SpriteRenderer[] sdUpperArmLefts;
    public SpriteRenderer[] sdDownerArmLefts;
    public SpriteRenderer[] sdUpperArmRights;
    public SpriteRenderer[] sdDownerArmRights;
    public SpriteRenderer[] sdUpperLegLefts;
    public SpriteRenderer[] sdDownerLegLefts;
    public SpriteRenderer[] sdUpperLegRights;
    public SpriteRenderer[] sdDownerLegRights;

    [Header("SDキャラの画像リンク(反転)")]
    public SpriteRenderer[] sdHeadsRev;
    public SpriteRenderer[] sdBackHeadsRev;
    public SpriteRenderer[] sdBackHairsRev;
    public SpriteRenderer[] sdFaceRev;
    public SpriteRenderer[] sdHairRev;
    public SpriteRenderer[] sdEyeBrowsRev;
    public SpriteRenderer[] sdFaceAccessaryRev;
    public SpriteRenderer[] sdNecksRev;
    public SpriteRenderer[] sdBodysRev;
    public SpriteRenderer[] sdChestsRev;
    public SpriteRenderer[] sdChestBacksRev;
    public SpriteRenderer[] sdUpperArmLeftsRev;
    public SpriteRenderer[] sdDownerArmLeftsRev;
    public SpriteRenderer[] sdUpperArmRightsRev;
    public SpriteRenderer[] sdDownerArmRightsRev;
    public SpriteRenderer[] sdUpperLegLeftsRev;
    public SpriteRenderer[] sdDownerLegLeftsRev;
    public SpriteRenderer[] sdUpperLegRightsRev;
    public SpriteRenderer[] sdDownerLegRightsRev;

    public Slider headSize;

    public const string actorMainSpriteName = "chara_actor";
    public const string actorEyeSpriteName = "eye";
    public const string actorMouthSpriteName = "mouth";
    private Dictionary<SD_SPRITE_TYPE, SpriteRenderer[]> sdSpriteRenderes;

    // 画像名に付ける
    private const string revPrefix =  "rev_";
    private Dictionary<SD_SPRITE_TYPE, SpriteRenderer[]> sdReverceSpriteRenderes;

    // SDスプライト名 
    private readonly Dictionary<SD_SPRITE_TYPE,string> sdSpriteNames = new Dictionary<SD_SPRITE_TYPE,string>() 
    {
        {SD_SPRITE_TYPE.HEAD, "head" },
        {SD_SPRITE_TYPE.BACK_HEAD, "head_back" },
        {SD_SPRITE_TYPE.BACK_HAIR, "hair_back" },
        {SD_SPRITE_TYPE.FACE, "face" },
        {SD_SPRITE_TYPE.HAIR, "hair" },
        {SD_SPRITE_TYPE.EYE_BROWS, "eyebrows" },
        {SD_SPRITE_TYPE.FACE_ACCESSARY, "face_accessary" },
        {SD_SPRITE_TYPE.NECK, "neck" },
        {SD_SPRITE_TYPE.BODY, "body" },
        {SD_SPRITE_TYPE.CHEST, "body_back" },
        {SD_SPRITE_TYPE.CHEST_BACK, "body_back2" },
        {SD_SPRITE_TYPE.UPPER_ARM_LEFT, "arm_right" },
        {SD_SPRITE_TYPE.DOWNER_ARM_LEFT, "hand_right" },
        {SD_SPRITE_TYPE.UPPER_ARM_RIGHT, "arm_left" },
        {SD_SPRITE_TYPE.DOWNER_ARM_RIGHT, "hand_left" },
        {SD_SPRITE_TYPE.UPPER_LEG_LEFT, "thigh_right" },
        {SD_SPRITE_TYPE.DOWNER_LEG_LEFT, "foot_right" },
        {SD_SPRITE_TYPE.UPPER_LEG_RIGHT, "thigh_left" },
        {SD_SPRITE_TYPE.DOWNER_LEG_RIGHT, "foot_left" },
    };

    private bool isMoveMouth;
    private int nowFaceIdx;

    private bool isWalking;
    /// <summary>
    /// Cycles 3, 4, 2, 3 and so on: OnPushedSDTaped increments before use, so the first tap sends
    /// 3, and a value above maxGrade wraps to 2.
    /// </summary>
    private int grade = 2;
    private const int maxGrade = 4;
    private bool isSitDown;
    private bool isJoyful;
    private bool isCathced;
    /// <summary>
    /// Starts true and flips after every OnPushTurnChange call, so presses alternate TurnRight and
    /// TurnLeft.
    /// </summary>
    private bool isLeft = true;

    static Comparison<Sprite> deb;

    static Comparison<Sprite> dec;

    /// <summary>
    /// Builds one FaceSprite per expression name from the loaded sprites, then orders the entries
    /// by face type before passing them to charaImageView, which must be assigned.
    /// </summary>
    public void LoadActorSprite(Dictionary<string, Sprite> loadedImage)
    {
        // 立ち絵の読み込み
        Dictionary<string, CharaImageView.FaceSprite> actor_faceLineTable = new Dictionary<string, CharaImageView.FaceSprite>();
        foreach (KeyValuePair<string, Sprite> change in loadedImage)
        {
            string key = change.Key;
            // Tests are substring matches checked in order: a key holding the main name never
            // reaches the eye or mouth tests, and a key holding both "eye" and "mouth" is treated
            // as an eye frame.
            if (key.Contains(CostumePrefabMaker.actorMainSpriteName))
            {
                if (standMain != null)
                {
                    standMain.sprite = change.Value;
                }
            }
            else
            {
                // とりあえずそのまま詰める
                string lineName = GetFaceName(key);
                // Keys that do not fit GetFaceName's pattern all get the same empty name, so they
                // share one entry.
                AppDebug.Log(key + "->GetFaceName=" + lineName, DebugTag.Develop);

                CharaImageView.FaceSprite faceInfo;
                // The first key seen for an expression creates its entry with empty eye and mouth
                // lists; later keys append to it.
                if (!actor_faceLineTable.ContainsKey(lineName))
                {
                    faceInfo = new CharaImageView.FaceSprite();
                    faceInfo.name = lineName;
                    faceInfo.eye = new List<Sprite>();
                    faceInfo.mouth = new List<Sprite>();
                    actor_faceLineTable.Add(lineName, faceInfo);
                }
                else
                {
                    faceInfo = actor_faceLineTable[lineName];
                }

                if (key.Contains(CostumePrefabMaker.actorEyeSpriteName))
                {
                    faceInfo.eye.Add(change.Value);
                }
                else if (key.Contains(CostumePrefabMaker.actorMouthSpriteName))
                {
                    faceInfo.mouth.Add(change.Value);
                }
                else
                {
                    AppDebug.Log("FACE!!", DebugTag.Develop);
                    // If several keys for one expression reach this branch, the one enumerated
                    // last wins.
                    faceInfo.face = change.Value;
                }

                // Writing the entry back keeps the face assignment in the table even if FaceSprite
                // is a value type.
                actor_faceLineTable[lineName] = faceInfo;
            }
        }

        List<CharaImageView.FaceSprite> sortedFaceList = new List<CharaImageView.FaceSprite>();
        foreach (CharaImageView.FaceSprite faceInfo in actor_faceLineTable.Values)
        {
            // Frames are ordered by a culture-sensitive comparison of sprite names, not by numeric
            // suffix, so "eye_10" sorts before "eye_2".
            faceInfo.eye.Sort(delegate (Sprite x, Sprite y)
            {

                return x.name.CompareTo(y.name);
            });
            faceInfo.mouth.Sort(delegate (Sprite x, Sprite y)
            {

                return x.name.CompareTo(y.name);
            });

            sortedFaceList.Add(faceInfo);
        }

        // 表情リストの取得
        sortedFaceList.Sort(delegate (CharaImageView.FaceSprite a, CharaImageView.FaceSprite b)
        {
            // Names map back to their enum numbers, e.g. Angry (2) against Smile (4) gives -2, so
            // Angry comes first; the empty-name entry maps to 0 and ties with Normal, and
            // List.Sort keeps no fixed order for ties.
            int a_type = GetFaceType(a.name);
            int b_type = GetFaceType(b.name);
            return a_type - b_type;
        });

        charaImageView.InitFaceSprite(sortedFaceList.ToArray());
    }

    /// <summary>
    /// Inverse of GetFaceName: a name that is neither an enum label nor an integer string gives 0.
    /// </summary>
    private int GetFaceType(string name)
    {
        if (name == CostumePrefabMaker.FaceType.Normal.ToString())
        {
            return (int)CostumePrefabMaker.FaceType.Normal;
        }
        else if (name == CostumePrefabMaker.FaceType.Surprise.ToString())
        {
            return (int)CostumePrefabMaker.FaceType.Surprise;
        }
        else if (name == CostumePrefabMaker.FaceType.Angry.ToString())
        {
            return (int)CostumePrefabMaker.FaceType.Angry;
        }
        else if (name == CostumePrefabMaker.FaceType.Sad.ToString())
        {
            return (int)CostumePrefabMaker.FaceType.Sad;
        }
        else if (name == CostumePrefabMaker.FaceType.Smile.ToString())
        {
            return (int)CostumePrefabMaker.FaceType.Smile;
        }
        else
        {
            // 読み込んだstringをintに変換
            int type;
            int.TryParse(name, out type);
            // Number strings produced by GetFaceName's default branch, such as "7", come back as
            // 7, so unknown indices sort after Smile.
            return type;
        }
    }

    /// <summary>
    /// Splits the key on underscores and needs at least four parts with an integer in the third;
    /// e.g. "a_b_3_eye" gives parts a, b, 3, eye, index 3, and so "Sad". Fewer parts or a
    /// non-integer third part gives an empty string.
    /// </summary>
    private string GetFaceName(string fileName)
    {
        string[] splArray = fileName.Split('_');
        int idx = 0;

        // カテゴリ名で分ける
        if (splArray.Length >= 4 &&
            int.TryParse(splArray[2], out idx))
        {
            switch ((CostumePrefabMaker.FaceType)idx)
            {
                case CostumePrefabMaker.FaceType.Normal:
                    return CostumePrefabMaker.FaceType.Normal.ToString();

                case CostumePrefabMaker.FaceType.Surprise:
                    return CostumePrefabMaker.FaceType.Surprise.ToString();

                case CostumePrefabMaker.FaceType.Angry:
                    return CostumePrefabMaker.FaceType.Angry.ToString();

                case CostumePrefabMaker.FaceType.Sad:
                    return CostumePrefabMaker.FaceType.Sad.ToString();

                case CostumePrefabMaker.FaceType.Smile:
                    return CostumePrefabMaker.FaceType.Smile.ToString();

                default:
                    return idx.ToString();
            }
        }

        return string.Empty;
    }

    public void LoadSDSprite(Dictionary<string, Sprite> loadedImage)
    {
    }

    /// <summary>
    /// A sprite name missing from the dictionary sets a null sprite, which deactivates each
    /// renderer's object; null array entries are skipped, and a true isReverce leaves the renderer
    /// disabled even when its object is active.
    /// </summary>
    private void SetSpriteImage(Dictionary<string, Sprite> loadedImage, string spriteName, SpriteRenderer[] spRenderers, bool isReverce)
    {
        Sprite sprite = null;
        if (loadedImage.ContainsKey(spriteName))
        {
            sprite = loadedImage[spriteName];
        }

        foreach (SpriteRenderer _spRenderer in spRenderers)
        {
            if (_spRenderer != null)
            {
                _spRenderer.sprite = sprite;
                _spRenderer.gameObject.SetActive(sprite != null);
                _spRenderer.enabled = isReverce == false;
            }
        }
    }

    /// <summary>
    /// スライダーが変えたことを検知しデータを変更する
    /// </summary>
    public void OnChanedSlider()
    {
        if (headSize != null)
        {
            float minlen = 0.8f;
            float maxlen = 1.0f;
            float delta_value = maxlen - minlen;
            // Maps the slider value linearly onto 0.8 to 1.0, e.g. 0.5 gives 0.8 + 0.5 × 0.2 =
            // 0.9; a slider range beyond 0 to 1 would scale past these limits.
            float scalelen = minlen + (headSize.value * delta_value);
            sdCharaView.SetHeadScale(scalelen);
        }
    }

    public void OnPushActorMouth()
    {
        // Each press flips the mouth animation between playing and stopped.
        isMoveMouth = !isMoveMouth;
        charaImageView.PlayMouthAnimation(isMoveMouth);
    }

    public void OnPushChangeFace()
    {
        // The index starts at 0 and is incremented before use, so the first press shows the second
        // face; it wraps to 0 once it reaches the array length.
        nowFaceIdx++;
        if (charaImageView.faceArray.Length <= nowFaceIdx)
        {
            nowFaceIdx = 0;
        }
        charaImageView.ChangeFace(charaImageView.faceArray[nowFaceIdx].name);
    }

    /// <summary>
    /// SDキャラのアニメーションを止める
    /// </summary>
    private void ResetSDAnim()
    {
        // Clears every toggle flag and stops every SD animation, finishing with finish effect 0,
        // so each button handler starts from a neutral state.
        isWalking = false;
        isSitDown = false;
        isCathced = false;
        isJoyful = false;

        sdCharaView.SetWalking(false);
        sdCharaView.SetHold(false);
        sdCharaView.SetCatched(false);
        sdCharaView.SetSitDown(false);
        sdCharaView.ActivateFinishEffect(0);
    }

    /// <summary>
    /// [SD_WALK]ボタンイベント
    /// </summary>
    public void OnPushedSDWalk(){
        // The flag is read before ResetSDAnim clears it; reading it afterwards would always give
        // false, so the button could only turn walking on.
        bool _isWalk = !this.isWalking;
        ResetSDAnim();
        this.isWalking = _isWalk;
        sdCharaView.SetWalking(_isWalk);
    }

    /// <summary>
    /// [SD_TAPED]ボタンイベント
    /// </summary>
    public void OnPushedSDTaped()
    {
        ResetSDAnim();
        // Starting from 2, presses send 3, 4, 2, 3, and so on.
        grade++;
        if (grade > CostumePrefabMaker.maxGrade)
        {   // 最初に戻す
            grade = 2;
        }

        sdCharaView.ActivateTapAnim(grade, -1f);
    }

    /// <summary>
    /// [SD_SKILL]ボタンイベント
    /// </summary>
    public void OnPushedSDSkill()
    {
        ResetSDAnim();
        sdCharaView.ActivateSkillEffect();
    }

    public void OnPushedSDSitDown()
    {
        // Same read-before-reset toggle as walking: a second press sits the character back up.
        bool _isSitDown = !isSitDown;
        ResetSDAnim();
        isSitDown = _isSitDown;
        sdCharaView.SetSitDown(isSitDown);
    }

    public void OnPushedSDJoyful()
    {
        bool _isJoyful = !isJoyful;
        ResetSDAnim();
        isJoyful = _isJoyful;

        // Turning joyful off sends NONE, which replaces the effect started by the previous press.
        int isIndex = isJoyful ? (int)SDCharaView.FinishType.JOYFUL :
            (int)SDCharaView.FinishType.NONE;

        sdCharaView.ActivateFinishEffect(isIndex);
    }

    public void OnPushSDCacthed()
    {
        bool _isCatched = !isCathced;
        ResetSDAnim();
        isCathced = _isCatched;
        // A second press clears the caught state, because the flag was captured before the reset.
        sdCharaView.SetCatched(isCathced);
    }

    public void OnPushTurnChange()
    {
        // isLeft records the current facing, so a press turns the character toward the opposite
        // side.
        if(isLeft == true)
        {
            sdCharaView.TurnRight(true);
        }
        else
        {
            sdCharaView.TurnLeft(true);
        }
        isLeft = !isLeft;
    }
}
