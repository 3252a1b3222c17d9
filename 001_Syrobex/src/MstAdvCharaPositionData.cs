using UnityEngine;

/// <summary>
/// キャラの画面内での座標を管理
/// 最終的にJSON形式に変更する
/// </summary>
public class MstAdvCharaPositionData
{
    /// <summary>
    /// - コンストラクタ
    /// </summary>
    /// <param name="appData"></param>
    public MstAdvCharaPositionData(AppData appData)
    {
        // Reads every column without a presence check, unlike the GetData-based entities.
        positionType = (int)appData["position_type"];
        positionName = (string)appData["position_name"];
        SetPosition((int)appData["position_x"], (int)appData["position_y"]);
        SetScale((int)appData["scale"]);
        delFlg = (int)appData["del_flg"];
    }

    /// <summary>
    /// - 位置情報のゲッター
    /// </summary>
    public int positionType { get; private set; }

    /// <summary>
    /// - 位置情報のゲッター
    /// </summary>
    public string positionName { get; private set; }

    /// <summary>
    /// - 位置情報のゲッター
    /// </summary>
    public Vector3 position { get; private set; }

    /// <summary>
    /// - 位置情報のセッター
    /// 旧管理圏からの引用になります
    /// </summary>
    private void SetPosition(int posX, int posY)
    {
        // Z is fixed at 1 no matter what the row holds.
        position = new Vector3(posX, posY, 1f);
    }

    /// <summary>
    /// - 大きさ情報のゲッター
    /// </summary>
    public Vector3 scale { get; private set; }

    /// <summary>
    /// - 大きさ情報のセッター
    /// </summary>
    private void SetScale(int scale)
    {
        // Scale is stored as a percentage: 100 becomes 1.0 and 50 becomes 0.5, applied on all
        // three axes.
        var wkScale = scale / 100.0f;
        this.scale = new Vector3(wkScale, wkScale, wkScale);
    }

    /// <summary>
    /// - 有効データフラグのゲッター
    /// </summary>
    public int delFlg { get; private set; }

    /// <summary>
    /// くりえいと
    /// </summary>
    public string createDate { get; private set; }

    /// <summary>
    /// でいと
    /// </summary>
    public string updataDate { get; private set; }
}
