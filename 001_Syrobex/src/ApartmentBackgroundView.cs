/*
 * Swaps the sky sprite of the apartment background to match the time of day; a caller passes a
 * GameTimeManager.GameTime value to ChageTime, which picks a sprite by fixed index.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アパート背景View.AddRaycast可能なグラフィックである設定必要.
/// 朝、夕方、夜の順で1日の時刻に合わせて空の部分の画像が変わる.
/// </summary>
public class ApartmentBackgroundView : PrefabBehaviour
{
    /// <summary>1日の時刻を順番に.</summary>
    [SerializeField] Sprite[] skySpriteArray;

    /// <summary>1日の時刻を反映している.</summary>
    [SerializeField] Image skyImage;

    /// <summary>
    /// 時刻の画像を変更
    /// </summary>
    public void ChageTime(GameTimeManager.GameTime now)
    {
        if (skySpriteArray != null && skyImage != null)
        {
            switch (now)
            {
                // Morning maps to index 0, Evning to 1 and Night to 2, so the array must hold
                // three sprites in that order; any other value leaves the sprite unchanged.
                case GameTimeManager.GameTime.Morning:
                    skyImage.sprite = skySpriteArray[0];
                    break;
                case GameTimeManager.GameTime.Evning:
                    skyImage.sprite = skySpriteArray[1];
                    break;
                case GameTimeManager.GameTime.Night:
                    skyImage.sprite = skySpriteArray[2];
                    break;
            }
        }
    }
}
