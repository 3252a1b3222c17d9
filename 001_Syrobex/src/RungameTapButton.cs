/*
 * Hit-tests a UI button as a circle. Initialize converts the RectTransform to a world point once,
 * and CheckInRange compares the squared distance from that point against touchRadius squared.
 */
using UnityEngine;

/// <summary>
/// ランゲームタップボタンクラス
/// </summary>
public class RungameTapButton : MonoBehaviour
{
    [SerializeField] private RectTransform selfTrans;
    [SerializeField] private float touchRadius = 0.6f;

    Vector3 selfWorldPosition = Vector3.zero;


    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="cam"></param>
    public void Initialize(Camera cam)
    { 
        // Projects the screen position back onto the rect's plane to get a world point.
        Vector2 tmpPos = RectTransformUtility.WorldToScreenPoint(cam, selfTrans.position);
        RectTransformUtility.ScreenPointToWorldPointInRectangle(selfTrans, tmpPos, cam, out selfWorldPosition);

        // 角度を逆にしているので中心座標を計算して渡しています
        selfWorldPosition.x *= -1f;
        selfWorldPosition.y *= -1f;
    }

    float GetDistancePow(Vector2 position)
    {
        float opositeX = (position.x - selfWorldPosition.x);
        float opositeY = (position.y - selfWorldPosition.y);
        float distancePow = (opositeX * opositeX + opositeY * opositeY);

        return distancePow;
    }

    /// <summary>
    /// 範囲内判定
    /// </summary>
    /// <param name="touchPosition">タッチ位置</param>
    /// <returns></returns>
    public bool CheckInRange(Vector2 touchPosition)
    {
        // Strictly less than, so with radius 0.6 the limit is 0.36. An offset of (0.3, 0.4) gives
        // 0.25 and is inside, while a point exactly 0.6 away is outside. Only x and y count, and
        // Initialize must run first or the centre stays at zero.
        return (GetDistancePow(touchPosition) < (touchRadius * touchRadius));
    }
}
