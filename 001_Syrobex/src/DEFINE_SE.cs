/// <summary>
///SEの定数
/// </summary>
public class DEFINE_SE
{
    /// <summary>
    /// NONE is 0 and the ids below start at 1 but are not contiguous: 16 to 19, 24 to 45 and 48 to
    /// 59 are unassigned, so code must not loop over them as a range.
    /// </summary>
    public const int NONE = 0;

    //Design Docで決まってるやつ
    public const int DONE = 1;
    public const int CANCEL = 2;
    public const int SELECT = 3;
    public const int ERROR = 4;
    public const int OPEN_DIALOG = 5;
    public const int SLIDE = 6;
    public const int SLIDE_END = 7;
    public const int GET_ITEM = 8;
    public const int STUMP = 9;
    public const int RANK_UP = 10;
    public const int GAUGE_UP = 11;
    public const int COMPLETE = 12;
    public const int SCENE_CHANGE = 13;
    public const int CHARA_CHTCHED = 14;
    public const int OPTION_LIVE_TAP = 15;
    public const int SHOOTING_STAR = 20;
    public const int EXPLOSION = 21;
    public const int CARD_SLIDE_IN = 22;
    public const int SHINE = 23;
    public const int HANDCLAP = 46;
    public const int CHEER = 47;
    public const int CHEER_MIN = 60;

    /// <summary>
    /// All six NOTES_SE_* ids equal 15, the same as OPTION_LIVE_TAP. These seven names therefore
    /// give one sound id, cannot be told apart by value and cannot be used together as case labels
    /// in one switch.
    /// </summary>
    public const int NOTES_SE_0_PERFECT = 15;
    public const int NOTES_SE_0_GOOD = 15;
    public const int NOTES_SE_1_PERFECT = 15;
    public const int NOTES_SE_1_GOOD = 15;
    public const int NOTES_SE_2_PERFECT = 15;
    public const int NOTES_SE_2_GOOD = 15;

    public const int SD_LANDING = 1036;

    //------演出用の効果音
    //Design docで管理のやつ
    public const int FANFARE = 2001; //ファンファーレ
    /// <summary>
    /// From FANFARE at 2001 up to SKILL_FIRE at 2011, the 2000-series ids run without gaps.
    /// </summary>
    public const int GOAL_SHOW_UI = 2002; //ゴール時のUI表示効果音
    public const int GOAL_CRACKER = 2003; //ゴール時のクラッカー効果音
    public const int MASS_SCALING_BIG = 2004; //大マス効果音
    public const int MASS_SCALING_SMALL = 2005; //小マス効果音
    public const int SD_WALK = 2006; //キャラが歩く効果音
    public const int DICE_ROLL = 2007; //サイコロを転がす効果音
    public const int EXCHANGE_MEDAL = 2008; //メダル出現時の演出
    public const int DRAMA_START = 2009; //ドラマ挿入時に流す
    public const int START_CUTIN = 2010; // スキル発動時のCutIn
    public const int SKILL_FIRE = 2011; //スキル発動時のSE
}
