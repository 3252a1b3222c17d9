using UnityEngine;

public class SugorokuMassData
{
    // 内容フラグ
    public enum TYPE
    {
        START = 1,          // スタート
        MUSIC,              // 楽曲
        GOAL,               // ゴール
    }

    public int orderNo = 0;	// 表示順
    public int groupNo = 0; // グループ番号

    // プロパティ
    public TYPE type { get; private set; }  // マスのタイプ

    // 一時的な変数
    public bool isMission = false;  // ミッションが出ていればTrue

    // コンストラクタ
    public SugorokuMassData( int _no, TYPE _type, int _group )
    {
        orderNo = _no;
        type = _type;
        groupNo = _group;

        // isMission is set at random on construction, a 50% chance each time.
        isMission = UnityEngine.Random.Range(0,2) == 0 ? true : false;  // ランダムに制御
    }
}
