/*
 * Shows a difficulty rating as a row of stars, where stars before activeNum are on and the rest
 * off, switched by sprite name or by tint depending on starType. SetStar applies the change at
 * once when neither a delay nor an interval is set, or when the object is inactive in the
 * hierarchy; otherwise it restarts the SetStarIE coroutine, which turns every star off, waits
 * startAt seconds and then sets the stars one by one, waiting animateInterval after each.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// 難易度の星グリッド
/// </summary>
public class DifficultStarGrid : ContentsBehaviour
{
    /// <summary>
    /// 星の変更用タイプ（アクティブタイプと切り替えタイプ）型
    /// </summary>
    public enum STAR_TYPE
    {
        /// <summary>
        /// Swaps the sprite to spriteBase plus stringOn or stringOff.
        /// </summary>
        SPRITE_NAME,
        /// <summary>
        /// Tints the star with activeColor or unActiveColor.
        /// </summary>
        COLOR,
    }
    //星の変更用タイプ（アクティブタイプと切り替えタイプ）変数
    public STAR_TYPE starType = STAR_TYPE.SPRITE_NAME;
    //グリッド(SpriteAtlasUV)
    public SpriteAtlasUV[] starObjects;
    //星の画像のベースとなる画像名
    public string spriteBase = "star";
    //画像切り替え用の第1曖昧文字列
    public string stringOn = "_01";
    //画像切り替え用の第2曖昧文字列
    public string stringOff = "_02";
    //アクティブになっているときのの色
    public Color activeColor = Color.white;
    //非アクティブになっているときの色
    public Color unActiveColor = Color.black;

    //星を順に切り替える間隔
    public float animateInterval = 0.0f;

    //遅延起動
    public float startAt = 0.0f;

    //実行中の星アニメーション
    private Coroutine setStarCoroutine;

    /// <summary>
    /// スターの数
    /// </summary>
    /// <param name="activeNum"></param>
    public void SetStar(int activeNum)
    {
        // && binds tighter than ||, so an inactive object always takes the immediate path; Unity
        // cannot start a coroutine on an inactive GameObject.
        if (animateInterval == 0.0f && startAt == 0.0f || !gameObject.activeInHierarchy)
        {
            for (int i = 0; i < starObjects.Length; i++)
            {
                switch (starType)
                {
                    case STAR_TYPE.SPRITE_NAME:
                        // An index below activeNum means on: activeNum 3 with five stars lights
                        // indices 0 to 2; zero or less lights none, and a value above the star
                        // count lights all.
                        SetSpriteName(starObjects[i],i < activeNum);
                        break;
                    case STAR_TYPE.COLOR:
                        SetColor(starObjects[i],i < activeNum);
                        break;
                    default:
                        break;
                }
            }
        }
        else
        {
            // An earlier coroutine is stopped, so only the latest call changes the stars.
            if (setStarCoroutine != null)
            {
                StopCoroutine(setStarCoroutine);
            }
            setStarCoroutine = StartCoroutine(SetStarIE(activeNum));
        }
    }

    private IEnumerator SetStarIE(int activeNum)
    {
        foreach (var starObject in starObjects)
        {
            switch (starType)
            {
                case STAR_TYPE.SPRITE_NAME:
                    this.SetSpriteName(starObject, false);
                    break;
                case STAR_TYPE.COLOR:
                    this.SetColor(starObject, false);
                    break;
                default:
                    break;
            }
        }

        // All stars were cleared first, so the row stays empty during the startAt delay.
        yield return new WaitForSeconds(startAt);

        for (int i = 0; i < starObjects.Length; i++)
        {
            var isActive = i < activeNum;
            switch (starType)
            {
                case STAR_TYPE.SPRITE_NAME:
                    this.SetSpriteName(starObjects[i], isActive);
                    break;
                case STAR_TYPE.COLOR:
                    this.SetColor(starObjects[i], isActive);
                    break;
                default:
                    break;
            }
            // The wait also follows the last star, so the coroutine ends animateInterval seconds
            // after the final change.
            yield return new WaitForSeconds(animateInterval);

        }

    }

    /// <summary>
    /// 星のスプライトネーム
    /// </summary>
    /// <param name="spriteAtlasUV"></param>
    /// <param name="isActive"></param>
    private void SetSpriteName(SpriteAtlasUV spriteAtlasUV, bool isActive)
    {
        if (isActive)
        {
            // With the default fields this gives "star_01" for on and "star_02" for off.
            UtilComponent.SetSpriteAtlasUV(spriteAtlasUV, this.spriteBase + this.stringOn);
        }
        else
        {
            UtilComponent.SetSpriteAtlasUV(spriteAtlasUV, this.spriteBase + this.stringOff);
        }
    }
    /// <summary>
    /// 星のカラー
    /// </summary>
    /// <param name="spriteAtlasUV"></param>
    /// <param name="isActive"></param>
    private void SetColor(SpriteAtlasUV spriteAtlasUV, bool isActive)
    {

        if (isActive)
        {
            UtilComponent.SetSpriteAtlasUVColor(spriteAtlasUV, this.activeColor);
        }
        else
        {
            UtilComponent.SetSpriteAtlasUVColor(spriteAtlasUV, this.unActiveColor);
        }
    }
}
