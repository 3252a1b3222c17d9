/// <summary>
/// シーンに関する定数を定義するクラス
/// </summary>
public class DEFINE_SCENE
{
    public const int MUSIC_MAIN = 100;

    public const int MUSIC_UPLOADER = 998;
    public const int MUSIC_DEBUG = 999;

    /// <summary>
    /// Each TYPE value is a key into NAME below, so a value added here without a NAME entry makes
    /// NAME[value] throw KeyNotFoundException.
    /// </summary>
    public enum TYPE
    {
        /// <summary>
        /// ロビー
        /// </summary>
        MAIN = 0,

        /// <summary>
        /// 音ゲー
        /// </summary>
        OTO_GAME = 1,

        /// <summary>
        /// 音ゲーエディット
        /// </summary>
        OTO_GAME_EDIT = 2,

        /// <summary>
        /// チュートリアル
        /// </summary>
        OTO_TUTORIAL = 3,

        /// <summary>
        /// デバッグ用楽曲再生
        /// </summary>
        OTO_DEBUG_PLAY = 4,
    }

    /// <summary>
    /// シーン名
    /// </summary>
    public static System.Collections.Generic.IDictionary<TYPE, string> NAME = new System.Collections.Generic.Dictionary<TYPE, string>()
    {
        { TYPE.MAIN, "Main" },
        { TYPE.OTO_GAME, "OtoGame" },
        { TYPE.OTO_GAME_EDIT, "OtoGame_Edit" },
        { TYPE.OTO_TUTORIAL, "OtoTutorial" },
        { TYPE.OTO_DEBUG_PLAY, "DebugToolPlayMusic_phone" },
    };

    /// <summary>
    /// NONE and MAIN are plain int constants apart from TYPE. MAIN here is 1 while TYPE.MAIN is 0,
    /// so one cannot stand in for the other.
    /// </summary>
    public const int NONE = 0;

    public const int MAIN = 1;
}
