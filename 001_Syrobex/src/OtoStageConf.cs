/*
 * Holds one rhythm-game stage's settings as a ScriptableObject: stage type, volumes, score
 * thresholds, timelines, prefabs, effects and audio. A per-stage instance is completed from a
 * default instance with FillInDefaultValues, and its object references are cleared with
 * ResetValues. The timeline array LoadTimeLine is cached lazily in _timelineSub, which
 * TimeLineSub, SetMarkerSpeed and Timeline all read through, and which shares its elements with
 * LoadTimeLine. The static MakeTimeLine overloads build new GarnotiaTimelineConf objects whose
 * shapes are small JSON curves generated from target positions. Speed and reversal settings are
 * copied over from an existing timeline array.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using OtoEventData;

/// <summary>
/// リズムゲームの舞台設定.
/// 1隊を基準に設定するが, 実はサブ隊の設定にも使える前提. とくに入室演出を隠したい時などに指定することになる
/// </summary>
public class OtoStageConf : ScriptableObject
{
    /// <summary>
    /// ステージのタイプ
    /// </summary>
    public enum STAGE_TYPE
    {
        /// <summary>
        /// NONE is what a fresh asset has; both isTrainingMode and isTuningMode return false for
        /// it.
        /// </summary>
        NONE,

        LIVE,

        TUNING,

        TRAINING,
    }

    /// <summary>
    /// The Header attribute groups the following fields in the Unity inspector; it starts at
    /// StageType.
    /// </summary>
    [Header("ゲームパラメータ")]
    
    /// <summary>ステージタイプ</summary>
    public STAGE_TYPE StageType = STAGE_TYPE.NONE;

    /// <summary>
    /// Always overwritten from the default instance at the end of FillInDefaultValues.
    /// </summary>
    public bool playJumpNoteSe = true;

    /// <summary>ボーカル名称</summary>
    public string Title = null;

    /// <summary>BGM名</summary>
    public string BgmName = null;

    /// <summary> BGM の音量. 現状はミュージカスのプロパティより小さく設定した時に音量を下げる用途であるため, ミュージカスのプロパティの音量を超えて大きく設定して反映されることはない</summary>
    public float BgmVolume = 1f;

    /// <summary> 効果音の音量. 現状はデフォルト設定の音量を下げる用途であるため, デフォルト設定の音量を超えて大きく設定して反映されることはない</summary>
    public float SeVolume = 1f;

    /// <summary> スキルの効果音の音量. 現状はデフォルト設定の音量を下げる用途であるため, デフォルト設定の音量を超えて大きく設定して反映されることはない</summary>
    public float SkillSeVolume = 1f;

    /// <summary> タップの効果音の音量. 現状はデフォルト設定の音量を下げる用途であるため, デフォルト設定の音量を超えて大きく設定して反映されることはない</summary>
    public float TapVolume = 1f;

    /// <summary>マーカーの大きさ</summary>
    public float markerScaleRate = 1f;

    /// <summary>スキル起動したときに他の画面を暗くする効果を付与するか</summary>
    public bool effectSkillScreen = true;

    /// <summary>クリスタル玉が出るタイミングノートだとメロメロメリーになるタイミングノートだの設定</summary>
    [NonSerialized]
    public bool isPerfectTapMode = false;

    /// <summary>タイムラインをマーカーの座標に使うかどうか. メモリ削減のため, タイムラインはメロメリーモードでしか使わないことになったので, メロメリーモードでしか使わない設定になる見込み</summary>
    [NonSerialized]
    public bool useTimelinePosToMarker = false;
    
    /// <summary>フィーバーを起動できるステージかどうか</summary>
    [NonSerialized]
    public bool isUseFeverMode = true;

    /// <summary>ノーツをうけた時にジャンプするかどうか. 通常ステージがジャンプしないように, 設定で使いわけるために, デフォルトはジャンプするようにして, 該当ステージのみ設定を用意する作業になる</summary>
    public bool isCarnivalJump = true;

    /// <summary>
    /// ランダムライン演出を動かすかどうか
    /// </summary>
    public bool isRandomLine = false;

    /// <summary>
    /// Neither FillInDefaultValues nor ResetValues touches this flag, so each instance keeps its
    /// own value.
    /// </summary>
    public bool isCrossingJump = false;

    /// <summary>ライブのAT機能が有効になるかどうか</summary>
    public bool isAutoPlayMode = false;

    /// <summary>ゲームの固有の説明パラメータを格納しておくもの</summary>
    public OtoGameParameters GameParams = null;

    /// <summary>現メンバーのうち, 高品質な仲間と判定されたメンバーの人数設定. AP でアタッカーが強化される機能が実装された後はあまり使われない機能になる見込みだが, 浮く設定値なので, 今後使い回したいと考えているため残しておく</summary>
    public int NumMelodicianStones = 0;

    /// <summary>タイムライン</summary>
    [Header("タイムライン")]
    public OtoJsonContainer MusicalScore = null;

    /// <summary>タイムライン番号. いま何か使われている気がしないが, ライブごとに物理的に読み込まれたjson管理になったので, tracknumber で読み込めないことになったので, 不要かもしれない</summary>
    public int TrackNumber = 1;

    /// <summary>全楽譜を展開したデータ</summary>
    [NonSerialized]
    public EventSequence ExpandedMusicalScore;

    /// <summary>ゲームのタイミング用楽譜を展開したデータ</summary>
    [NonSerialized]
    public EventSequence ExpandedTimingScore;

    /// <summary> ジェムが流れてくるコースや, スピードごとのタイムライン設定</summary>
    public GarnotiaTimelineConf[] LoadTimeLine = null;

    /// <summary>
    /// Cache of LoadTimeLine built on first use by TimeLineSub or SetMarkerSpeed; null or empty
    /// means it will be rebuilt on the next access.
    /// </summary>
    private GarnotiaTimelineConf[] _timelineSub = null;


    /// <summary>タイムラインの色</summary>
    public Color TimelineColor = Color.cyan;

    /// <summary>ステージのソウル数が増える場合に＋でセットされて加算されるパラメータ</summary>
    [Header("ステージパラメータ関連")]
    public int stageSoul = 0;

    /// <summary>
    /// ステージの属性を指定する項目
    /// </summary>
    public OtoAttribute StageAttribute = null;


    /// <summary>アイテムが獲得可能な上限数</summary>
    public int maxItemCount = 10;

    /// <summary>
    /// Has no initializer, so it is 0 unless set in the asset, and FillInDefaultValues does not
    /// copy it from the default.
    /// </summary>
    public int maxEventItemCount;

    /// <summary>
    /// アイテムを獲得できるノート判定のボーダー. GREAT だったら, GREAT 以上のタップで入手できるアイテムが出る
    /// </summary>
    public OtoJudge.QUALITY getItemBoader = OtoJudge.QUALITY.GOOD;

    /// <summary>ゲットしたアイテムを表現するスプライト</summary>
    public Sprite getItemSprite = null;

    // アイテムを取得した時間と同じ条件でタップすると獲得できる「オーロラスフィア」のスプライト.
    // ゲットしたアイテムを表現するスプライト
    public Sprite getEventItemSprite = null;

    /// <summary>
    /// SSS ランクになるスコアを特定したスコアが設定されているかどうか
    /// </summary>
    public int needScoreSSS = 0;
    /// <summary>
    /// Like needScoreSSS, each rank threshold is always overwritten from the default instance in
    /// FillInDefaultValues.
    /// </summary>
    public int needScoreSS = 0;
    public int needScoreS = 0;
    public int needScoreA = 0;
    public int needScoreB = 0;
    public int needScoreC = 0;

    /// <summary>
    /// 属性ごとに得られるスコアが大きく設定されているボーナスがある場合に使われるもの. AP 未実装の時に入れた機能だが, おそらく現状はデフォルトに最大値だけ設定した状態で運用されている
    /// </summary>
    public Dictionary<AppDefine.PARAM_ATTRIBUTE, float> scoreRate = new Dictionary<AppDefine.PARAM_ATTRIBUTE, float>() { { AppDefine.PARAM_ATTRIBUTE.RED, 1.0f }, { AppDefine.PARAM_ATTRIBUTE.YELLOW, 1.0f }, { AppDefine.PARAM_ATTRIBUTE.BLUE, 1.0f } };

    /// <summary>Player 側(恋唄側)のキャラクタ</summary>
    [Header("Objects:処理上で上書きされる可能性のあるもの")]
    public List<OtoChar> CharPlayer = new List<OtoChar>();

    /// <summary>
    /// Treated as missing when null or empty, in which case FillInDefaultValues takes the default's
    /// array; ResetValues always clears it.
    /// </summary>
    public SDCharaView[] charactorAnimators = null;

    public RuntimeAnimatorController charaAnimCtrl = null;

    /// <summary> スキル一覧. 効果の実装や, スキルごとに割り当てる画面演出を特定するのに使われる</summary>
    public List<MstSkillData> SkillList = new List<MstSkillData>();

    /// <summary> 各要素の設定項目種別ごとに固有 UI を組み上げたプレハブ</summary>
    public GameObject UISet = null;

    /// <summary> タイムラインが乗っているステージ舞台のプレハブ. LoadTimeLine に記載されているように, タイムラインを複数持つことがある. スマートフォン側で上に Y が大きくなるものをタイムライン１として, プレハブ表記では, 下から LoadTimeline[] の先頭側になるように登録する</summary>
    public GameObject StageSet = null;

    /// <summary> User側のステージセット（アメショ戦以外は使わないようにしましょう） </summary>
    public GameObject SubStageSet = null;

    /// <summary>背景</summary>
    public GameObject backGround = null;

    /// <summary> ゲームの表示幕設定</summary>
    public OtoScreenCover ScreenCover = null;

    /// <summary> スキル画面演出用</summary>
    public Texture2D backGroundImage = null;


    /// <summary>
    /// リズムゲームでスキルを発動できる時, 画面に置換描画したスプライトをひかせて, 声らしいインパクトを出す
    /// </summary>
    [Header("Objects:StageConfのものをそのまま使うもの")]
    public OtoSkillScreen skillScreen = null;

    /// <summary>
    /// スキル演出が不要な時に発動するのに使用する隅っこの変化をつける画像
    /// </summary>
    public OtoSkillScreen skillScreenOff = null;
    
    /// <summary>
    /// ゲーム開始直後, スキル演出を出す場合, Start からひかせてステージイベントなどを呼ぶために発火する画面演出
    /// </summary>
    public OtoSkillScreen skillScreenOnGameStart = null;

    /// <summary>
    /// The six hit-particle levels and the finish particle are each filled from the default only
    /// when missing here, so a stage may override any subset of them.
    /// </summary>
    public OtoLeveledParticleDeleater NormalHitParticleLv1 = null;

    public OtoLeveledParticleDeleater NormalHitParticleLv2 = null;

    public OtoLeveledParticleDeleater NormalHitParticleLv3 = null;

    public OtoLeveledParticleDeleater NormalHitParticleLv4 = null;

    public OtoLeveledParticleDeleater NormalHitParticleLv5 = null;

    public OtoLeveledParticleDeleater NormalHitParticleLv6 = null;

    public OtoLeveledParticleDeleater NormalFinishParticle = null;

    public OtoLeveledParticleDeleater DoubleTapEffectIn = null;

    public OtoLeveledParticleDeleater DoubleTapEffectOut = null;

    /// <summary>
    /// ロングマーカーのエフェクト. 現状は100コンボ単位で仕様が異なっているので注意が必要(繰り返し再生される文言がついているものとその前). リズムゲームの座標に設定するようなエフェクトであり,  タイミング設定にマーカーとの紐づけがあるため, ゲームの世界空間に出現するようになる, そのためのエフェクトとなっている
    /// </summary>
    public OtoLeveledParticleDeleater LongHoldEffectPool = null;

    /// <summary>
    /// ロングマーカーを押しきったときに, ロングバナーの既存できれいなバナーの表示したいので, ここに対応するタイミング判定のバナーを登録しておきます.　lv6 の 判定用ものは jsut perfect になっている
    /// </summary>
    public OtoLeveledParticleDeleater LongHoldEffectPoolDouble = null;
    /// <summary>
    /// Banners per judgement level, filled individually from the default when missing.
    /// </summary>
    public GameObject RewardBannerLv6JustPerfect = null;
    public GameObject RewardBannerLv5Perfect = null;
    public GameObject RewardBannerLv4Great = null;
    public GameObject RewardBannerLv3Good = null;
    public GameObject RewardBannerLv2Bad = null;
    public GameObject RewardBannerLv1Miss = null;

    /// <summary> スマートフォン左側の３つがリズムゲームのマーカーが到達するｘ, yの位置になる. 左から TargetMarkers[2],TargetMarkers[1],TargetMarkers[0] 右が TargetMarkers[3], TargetMarkers[4], TargetMarkers[5] にセットする</summary>
    public GameObject[] TargetMarkers = null;

    /// <summary>画面の真ん中にあらわれるタイミングマーカー</summary>
    public GameObject TimingMarker = null;

    /// <summary>画面の左右でもだんで出現する横スキャナーみたいなタイミングマーカー</summary>
    public GameObject TimingLineMarker = null;

    /// <summary>通常のノーツのマーカー</summary>
    public GameObject NormalMarker = null;

    /// <summary>長押しのノーツのマーカー</summary>
    public GameObject LongMarker = null;

    /// <summary>
    /// Filled from the default in FillInDefaultValues when missing, like the other marker prefabs.
    /// </summary>
    public GameObject jumpMarker = null;

    /// <summary>
    /// Unlike the marker prefabs, logoEffect and dispLogo are always replaced by the default's
    /// values, never kept.
    /// </summary>
    public LogoEffectController logoEffect = null;

    /// <summary>
    /// Not saved with the asset; its value only comes from FillInDefaultValues at runtime.
    /// </summary>
    [NonSerialized]
    public Sprite dispLogo = null;


    /// <summary>
    /// 現状死に設定になっているもの
    /// </summary>
    [Header("現状死に設定になっているもの")]

    /// <summary>
    /// 死に設定になっているライン光色割り当て
    /// </summary>
    public bool updateLineLightColor = false;
    /// <summary>
    /// new Color() is all components zero, so both line colours start as transparent black until
    /// set.
    /// </summary>
    public Color lineLightColorLeft = new Color();
    public Color lineLightColorRight = new Color();


    /// <summary>
    /// リズムゲームで流れる音楽のデータ
    /// </summary>
    [Header("Audio関連")]
    public AudioClip BgmClip = null;

    /// <summary>
    /// GREAT リズムを押した時の効果音
    /// </summary>
    public AudioClip SeTapGreat = null;

    /// <summary>
    /// GOOD リズムを押した時の効果音
    /// </summary>
    public AudioClip SeTapGood = null;

    /// <summary>
    /// MISSリズムを押した時の効果音
    /// </summary>
    public AudioClip SeMissed = null;

    /// <summary>
    /// BAD リズムを押した時の効果音
    /// </summary>
    public AudioClip SeTapBad = null;

    /// <summary>
    /// マーカーが消える時の音
    /// </summary>
    public AudioClip SeMarkerPomp = null;

    /// <summary>
    /// アイテムが出現する時の音
    /// </summary>
    public AudioClip SeMarkerItem = null;

    /// <summary>
    /// タップして飛び出る星？の音
    /// </summary>
    public AudioClip SeTap = null;

    /// <summary>
    /// ロングボタンを保持中の音
    /// </summary>
    public AudioClip SeLongMarkerHolding = null;

    /// <summary>
    /// ロングボタンを保持開始したときの音
    /// </summary>
    public AudioClip SeLongMarkerStart = null;

    /// <summary>
    /// スキルが起動された時の音
    /// </summary>
    public AudioClip SeSkillFire = null;

    /// <summary>
    /// BGM 用のオーディオミキサー
    /// </summary>
    public AudioMixerGroup bgmMixerGroup = null;

    /// <summary>
    /// SE 用のオーディオミキサー
    /// </summary>
    public AudioMixerGroup seMixerGroup = null;

    /// <summary>
    /// ボイス 用のオーディオミキサー
    /// </summary>
    public AudioMixerGroup voiceMixerGroup = null;

    /// <summary>
    /// 該当リズムゲームで使用する BGM の Cue Sheet 名を指定
    /// </summary>
    public string criBgmSheetName = string.Empty;

    /// <summary>
    /// 該当リズムゲームで使用する SE の Cue Sheet 名を指定
    /// </summary>
    public string criSeSheetName = string.Empty;

    /// <summary>
    /// Only TRAINING returns true; LIVE and TUNING return false explicitly, and NONE or any other
    /// value falls through to the final false.
    /// </summary>
    public bool isTrainingMode
    {
        get
        {
            switch (StageType)
            {
                case STAGE_TYPE.LIVE:
                case STAGE_TYPE.TUNING:
                    return false;
                case STAGE_TYPE.TRAINING:
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Unlike isTrainingMode this is a direct comparison, so only TUNING gives true.
    /// </summary>
    public bool isTuningMode
    {
        get { return StageType == STAGE_TYPE.TUNING; }
    }

    /// <summary>
    /// Fixed lower bound of the marker scale, independent of markerScaleRate.
    /// </summary>
    public float markerScaleBase
    {
        get { return 70.0f; }
    }

    /// <summary>
    /// Fixed upper bound of the marker scale, paired with markerScaleBase.
    /// </summary>
    public float markerScaleMax
    {
        get { return 130.0f; }
    }

    /// <summary>
    /// Returns true when the sequence has at least one event; the sequence argument itself must be
    /// non-null, since its events field is read without a check.
    /// </summary>
    public bool CheckMusicalExpandedScore(EventSequence sequence)
    {
        // An empty event list counts the same as a missing one.
        if(sequence.events == null || sequence.events.Length == 0)
        {
            return false;
        }

        return true;
    }

    // タイムラインもコピーするため
    public GarnotiaTimelineConf[] TimeLineSub
    {
        // The getter rebuilds the cache from LoadTimeLine whenever it is null or has length zero,
        // so a non-empty array is returned as is even if LoadTimeLine has changed since.
        get
        {
            if(_timelineSub == null || _timelineSub.Length == 0)
            {
                ReMakeTimeLineSub();
            }
            return _timelineSub;
        }

        // An assigned non-empty array is used directly by SetMarkerSpeed and Timeline; assigning
        // null or an empty array makes the next read rebuild from LoadTimeLine.
        set { _timelineSub = value; }
    }

    /// <summary>
    /// Logs the length and then refills the cache with the same element references as LoadTimeLine,
    /// in the same order.
    /// </summary>
    private void ReMakeTimeLineSub()
    {
        AppDebug.Log("Make:" + LoadTimeLine.Length, "Develop");
        // Only the array is new. Its elements are the same GarnotiaTimelineConf objects held in
        // LoadTimeLine, so writing MarkerSpeed through TimeLineSub also changes LoadTimeLine.
        // LoadTimeLine must be non-null here.
        this._timelineSub = new GarnotiaTimelineConf[LoadTimeLine.Length];

        for (int i = 0; i < LoadTimeLine.Length; ++i)
        {
            this._timelineSub[i] = LoadTimeLine[i];
        }
    }

    /// <summary>
    /// マーカーの速度は, 事前設定されているものをつかわずに, 再計算させて, このステージ舞台が利用する兵器のマーカー速度を計算しなおす
    /// </summary>
    /// <param name="value">マーカーが画面に入ってきてからターゲットに到達するまでの時間設定</param>
    public void SetMarkerSpeed(float value)
    {
        // リズムゲーム: タッチして上下スライドゲーム
        if (_timelineSub == null || _timelineSub.Length == 0)
        {
            // An empty or missing cache is built first, so the loops below always work on an array
            // sized like LoadTimeLine.
            ReMakeTimeLineSub();
        }

        // A null slot, for example in an array assigned through the TimeLineSub setter, triggers
        // one rebuild from LoadTimeLine and ends the scan.
        for (int i = 0; i < _timelineSub.Length; ++i)
        {
            if(_timelineSub[i] == null)
            {
                AppDebug.Log("ReMake", "Develop");
                ReMakeTimeLineSub();
                break;
            }
        }

        // Every cached timeline gets the same speed; because elements are shared, the change also
        // shows through LoadTimeLine.
        for (int i = 0; i < _timelineSub.Length; ++i)
        {
            _timelineSub[i].MarkerSpeed = value;
        }
    }
    
    
    // 以下はタイムラインが一つの時のもの
    

    /// <summary>
    /// タイムラインの情報をアンカーごとにあるコースと, 速度の情報
    /// </summary>
    public GarnotiaTimelineConf Timeline
    {
        // Both branches return element 0, so at least one timeline must exist; when the cache is
        // null it is built through TimeLineSub first.
        get
        {
            if(_timelineSub == null)
            {
                GarnotiaTimelineConf[] aArray = TimeLineSub;
                return aArray[0];
            }
            else
            {
                // This log reads LoadTimeLine.Length, so LoadTimeLine must be non-null even when
                // the cache already exists.
                AppDebug.Log("Length:" + LoadTimeLine.Length + ":" + TimeLineSub.Length, "Develop");
                return TimeLineSub[0];
            }
        }
    }

    /// <summary>
    /// リーダースキルを持っているかどうかの返答
    /// </summary>
    public bool haveLeaderSkill
    {
        // Returns true as soon as any skill has isCenterSkill set; a null SkillList gives false,
        // as does an empty one.
        get
        {
            if (SkillList != null)
            {
                foreach (MstSkillData data in SkillList)
                {
                    if (data.isCenterSkill)
                        return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// タップ音声
    /// </summary>
    public MstVoiceFriendshipData friendShipVoice
    {
        // A plain auto-property with no backing field of its own; it is not copied or cleared by
        // FillInDefaultValues or ResetValues.
        get;
        set;
    }

    /// <summary>
    /// 永続化するために呼ばれるかも
    /// </summary>
    public void DontDestroyOnLoad()
    {
    }

    /// <summary>
    /// 初期圧をセットする.アメショリズム戦版で作られたが, 別ゲームでも使われるようになってきたので, まだアメショリズム戦の処理で上書きされるものは, stageのものをそのまま使うオブジェクトができるまで, このメソッドで管理するものとして置いておく
    /// 大事なことは, OtoStageConf を使いまわすわけではなくて, 別インスタンスを作ったうえで, ゲームが必要とする値を設定しなおすように運用しているのは情報確認しておかないと, リズムゲームが動かなくなると思われる
    /// </summary>
    /// <param name="def">デフォルトのステージ設定</param>
    public void FillInDefaultValues(OtoStageConf def)
    {
        // markerScaleRate is always taken from the default, even when this instance has its own
        // value.
        this.markerScaleRate = def.markerScaleRate;

        // Title and BgmName are only filled when null, so an empty string set here is kept, while
        // the two cue sheet names below are also replaced when empty.
        if (Title == null) this.Title = def.Title;
        if (BgmName == null) this.BgmName = def.BgmName;
        // The ! tests on Unity objects count a destroyed object as missing as well as a null one,
        // so a destroyed clip or prefab is replaced by the default's.
        if (!BgmClip) this.BgmClip = def.BgmClip;
        if (string.IsNullOrEmpty(criBgmSheetName)) { this.criBgmSheetName = def.criBgmSheetName; }
        if (string.IsNullOrEmpty(criSeSheetName)) { this.criSeSheetName = def.criSeSheetName; }
        // Only LoadTimeLine is replaced; a cache already built by TimeLineSub is not rebuilt here
        // and still holds the earlier timelines.
        if (LoadTimeLine == null) this.LoadTimeLine = def.LoadTimeLine;
        if (!this.MusicalScore) this.MusicalScore = def.MusicalScore;
        if (!this.backGround) this.backGround = def.backGround;
        // The list reference itself is taken from the default, so both instances then share one
        // CharPlayer list and changes to it show in both.
        if (this.CharPlayer == null || this.CharPlayer.Count == 0) this.CharPlayer = def.CharPlayer;
        if (!this.GameParams) this.GameParams = def.GameParams;
        if (!this.UISet) this.UISet = def.UISet;
        if (charactorAnimators == null || charactorAnimators.Length == 0) charactorAnimators = def.charactorAnimators;
        if (charaAnimCtrl == null) charaAnimCtrl = def.charaAnimCtrl;
        if (!this.StageSet) this.StageSet = def.StageSet;
        if (!this.SubStageSet) this.SubStageSet = def.SubStageSet;
        if (!this.ScreenCover) this.ScreenCover = def.ScreenCover;

        if (!this.skillScreen) this.skillScreen = def.skillScreen;
        if (!this.skillScreenOff) this.skillScreenOff = def.skillScreenOff;
        if (!this.skillScreenOnGameStart) this.skillScreenOnGameStart = def.skillScreenOnGameStart;
        if (!this.backGroundImage) this.backGroundImage = def.backGroundImage;

        if (!this.NormalHitParticleLv1) this.NormalHitParticleLv1 = def.NormalHitParticleLv1;
        if (!this.NormalHitParticleLv2) this.NormalHitParticleLv2 = def.NormalHitParticleLv2;
        if (!this.NormalHitParticleLv3) this.NormalHitParticleLv3 = def.NormalHitParticleLv3;
        if (!this.NormalHitParticleLv4) this.NormalHitParticleLv4 = def.NormalHitParticleLv4;
        if (!this.NormalHitParticleLv5) this.NormalHitParticleLv5 = def.NormalHitParticleLv5;
        if (!this.NormalHitParticleLv6) this.NormalHitParticleLv6 = def.NormalHitParticleLv6;
        if (!this.NormalFinishParticle) this.NormalFinishParticle = def.NormalFinishParticle;
        
        // Checked only for null, so an empty TargetMarkers array is kept rather than replaced.
        if (this.TargetMarkers == null) this.TargetMarkers = def.TargetMarkers;
        if (!this.TimingMarker) this.TimingMarker = def.TimingMarker;
        if (!this.TimingLineMarker) this.TimingLineMarker = def.TimingLineMarker;
        if (!this.NormalMarker) this.NormalMarker = def.NormalMarker;
        if (!this.LongMarker) this.LongMarker = def.LongMarker; 
        if (!this.jumpMarker) this.jumpMarker = def.jumpMarker;

        if (!this.getItemSprite) this.getItemSprite = def.getItemSprite;
        if (!this.getEventItemSprite) this.getEventItemSprite = def.getEventItemSprite;

        if (!this.DoubleTapEffectIn) this.DoubleTapEffectIn = def.DoubleTapEffectIn;
        if (!this.DoubleTapEffectOut) this.DoubleTapEffectOut = def.DoubleTapEffectOut;

        if (!this.LongHoldEffectPool) this.LongHoldEffectPool = def.LongHoldEffectPool;
        if (!this.LongHoldEffectPoolDouble) this.LongHoldEffectPoolDouble = def.LongHoldEffectPoolDouble;

        // SkillList is always replaced by the default's list object, discarding any skills set on
        // this instance; the list is shared, not copied.
        this.SkillList = def.SkillList;

        if (!this.RewardBannerLv6JustPerfect) this.RewardBannerLv6JustPerfect = def.RewardBannerLv6JustPerfect;
        if (!this.RewardBannerLv5Perfect) this.RewardBannerLv5Perfect = def.RewardBannerLv5Perfect;
        if (!this.RewardBannerLv4Great) this.RewardBannerLv4Great = def.RewardBannerLv4Great;
        if (!this.RewardBannerLv3Good) this.RewardBannerLv3Good = def.RewardBannerLv3Good;
        if (!this.RewardBannerLv2Bad) this.RewardBannerLv2Bad = def.RewardBannerLv2Bad;
        if (!this.RewardBannerLv1Miss) this.RewardBannerLv1Miss = def.RewardBannerLv1Miss;

        if (!this.SeMarkerItem) this.SeMarkerItem = def.SeMarkerItem;
        if (!this.SeTapGreat) this.SeTapGreat = def.SeTapGreat;
        if (!this.SeTapGood) this.SeTapGood = def.SeTapGood;
        if (!this.SeTapBad) this.SeTapBad = def.SeTapBad;
        if (!this.SeMarkerPomp) this.SeMarkerPomp = def.SeMarkerPomp;
        if (!this.SeMissed) this.SeMissed = def.SeMissed;
        if (!this.SeLongMarkerHolding) this.SeLongMarkerHolding = def.SeLongMarkerHolding;
        if (!this.SeLongMarkerStart) this.SeLongMarkerStart = def.SeLongMarkerStart;
        if (!this.SeSkillFire) this.SeSkillFire = def.SeSkillFire;
        // Mixer groups are always taken from the default, even if this instance had its own.
        this.bgmMixerGroup = def.bgmMixerGroup;
        this.seMixerGroup = def.seMixerGroup;
        this.voiceMixerGroup = def.voiceMixerGroup;


        // From here on values are overwritten unconditionally, so stage type, volumes, jump and
        // auto-play flags, rank thresholds and item limit all come from the default regardless of
        // this instance's settings.
        this.StageType = def.StageType;
        this.BgmVolume = def.BgmVolume;
        this.SeVolume = def.SeVolume;
        this.SkillSeVolume = def.SkillSeVolume;
        this.TapVolume = def.TapVolume;

        this.effectSkillScreen = def.effectSkillScreen;
        this.isCarnivalJump = def.isCarnivalJump;
        this.isAutoPlayMode = def.isAutoPlayMode;

        this.needScoreSSS = def.needScoreSSS;
        this.needScoreSS = def.needScoreSS;
        this.needScoreS = def.needScoreS;
        this.needScoreA = def.needScoreA;
        this.needScoreB = def.needScoreB;
        this.needScoreC = def.needScoreC;

        //属性理解
        this.scoreRate = def.scoreRate;

        // maxEventItemCount, stageSoul, StageAttribute, isRandomLine, isCrossingJump and SeTap are
        // not copied anywhere in this method and keep this instance's values.
        this.maxItemCount = def.maxItemCount;

        // Light
        this.updateLineLightColor = def.updateLineLightColor;
        // The light settings are copied even though updateLineLightColor may be false.
        this.lineLightColorLeft = def.lineLightColorLeft;
        this.lineLightColorRight = def.lineLightColorRight;

        // Logo
        dispLogo = def.dispLogo;
        // Both logo fields are replaced together, so a logo set on this instance is lost.
        logoEffect = def.logoEffect;

        // Kept last; it has no ordering dependency on the assignments above.
        this.playJumpNoteSe = def.playJumpNoteSe;
    }

    /// <summary>
    /// 初期値を消す. 退出時に呼ばれるもの
    /// </summary>
    public void ResetValues()
    {
        if (this.Title == null) this.Title = null;
        if (this.BgmName == null) this.BgmName = null;
        if (!this.BgmClip)
        {
            UnityEngine.Object.Destroy(this.BgmClip);
            this.BgmClip = null;
        }
        if (this.LoadTimeLine == null) this.LoadTimeLine = null;
		
        if (!this.MusicalScore) this.MusicalScore = null;
		
        if (!this.backGround) this.backGround = null;
		
        if (this.CharPlayer == null || this.CharPlayer.Count == 0) this.CharPlayer = null;
        if (!this.GameParams) this.GameParams = null;
        if (!this.UISet) this.UISet = null;
        // The animator array and controller are cleared whatever their state, unlike most fields
        // above.
        if (charactorAnimators != null) charactorAnimators = null;
        charaAnimCtrl = null;
        if (!this.StageSet) this.StageSet = null;
        if (!this.SubStageSet) this.SubStageSet = null;
        if (!this.ScreenCover) this.ScreenCover = null;

        if (!this.skillScreen) this.skillScreen = null;
        if (!this.skillScreenOff) this.skillScreenOff = null;
        if (!this.skillScreenOnGameStart) this.skillScreenOnGameStart = null;
        if (!this.backGroundImage) this.backGroundImage = null;

        if (!this.NormalHitParticleLv1) this.NormalHitParticleLv1 = null;
        if (!this.NormalHitParticleLv2) this.NormalHitParticleLv2 = null;
        if (!this.NormalHitParticleLv3) this.NormalHitParticleLv3 = null;
        if (!this.NormalHitParticleLv4) this.NormalHitParticleLv4 = null;
        if (!this.NormalHitParticleLv5) this.NormalHitParticleLv5 = null;
        if (!this.NormalHitParticleLv6) this.NormalHitParticleLv6 = null;
        if (!this.NormalFinishParticle) this.NormalFinishParticle = null;
        
        if (this.TargetMarkers == null) this.TargetMarkers = null;
        if (!this.TimingMarker) this.TimingMarker = null;
        if (!this.TimingLineMarker) this.TimingLineMarker = null;
        if (!this.NormalMarker) this.NormalMarker = null;
        if (!this.LongMarker) this.LongMarker = null;
        if (!this.jumpMarker) this.jumpMarker = null;

        if (!this.getItemSprite) this.getItemSprite = null;
        if (!this.getEventItemSprite) this.getEventItemSprite = null;

        if (!this.DoubleTapEffectIn) this.DoubleTapEffectIn = null;
        if (!this.DoubleTapEffectOut) this.DoubleTapEffectOut = null;

        if (!this.LongHoldEffectPool) this.LongHoldEffectPool = null;
        if (!this.LongHoldEffectPoolDouble) this.LongHoldEffectPoolDouble = null;
        // After this, haveLeaderSkill returns false until FillInDefaultValues assigns a list
        // again.
        this.SkillList = null;

        if (!this.RewardBannerLv6JustPerfect) this.RewardBannerLv6JustPerfect = null;
        if (!this.RewardBannerLv5Perfect) this.RewardBannerLv5Perfect = null;
        if (!this.RewardBannerLv4Great) this.RewardBannerLv4Great = null;
        if (!this.RewardBannerLv3Good) this.RewardBannerLv3Good = null;
        if (!this.RewardBannerLv2Bad) this.RewardBannerLv2Bad = null;
        if (!this.RewardBannerLv1Miss) this.RewardBannerLv1Miss = null;

        if (!this.SeMarkerItem) this.SeMarkerItem = null;
        if (!this.SeTapGreat) this.SeTapGreat = null;
        if (!this.SeTapGood) this.SeTapGood = null;
        if (!this.SeTapBad) this.SeTapBad = null;
        if (!this.SeMarkerPomp) this.SeMarkerPomp = null;
        if (!this.SeMissed) this.SeMissed = null;
        if (!this.SeLongMarkerHolding) this.SeLongMarkerHolding = null;
        if (!this.SeLongMarkerStart) this.SeLongMarkerStart = null;
        if (!this.SeSkillFire) this.SeSkillFire = null;
        // Mixer groups are cleared unconditionally, matching how FillInDefaultValues always
        // overwrites them.
        this.bgmMixerGroup = null;
        this.seMixerGroup = null;
        this.voiceMixerGroup = null;

        //他ゲームで影響するバーを消しちゃわないか念のため確認しとく
        this.isCarnivalJump = true;

        //ロゴ
        dispLogo = null;
        // Both logo fields are dropped, mirroring their unconditional copy in FillInDefaultValues.
        logoEffect = null;
    }


    /// <summary>
    /// Builds a tuning-stage layout with a single position at the origin and height 1000, so the
    /// timeline runs from (0, 1000) to (0, 0). timelineSub must hold at most one entry, because
    /// only one position is passed on.
    /// </summary>
    public static GarnotiaTimelineConf[] MakeTuningTimeLine(GarnotiaTimelineConf[] timelineSub)
    {
        var pos = new Vector2(0, 0);
        var height = 1000;
        AppDebug.Log("pos:" + pos.x + ":" + pos.y, "Develop");

        // With pos (0,0) and height 1000, the shared builder computes y = -(0 - 1000) = 1000.
        return MakeTimeLine( timelineSub, new Vector2[]{pos}, height );
    }

    /// <summary>
    /// タイムライン作成
    /// </summary>
    /// <param name="timelineSub">The timeline sub.</param>
    /// <returns></returns>
    public static GarnotiaTimelineConf[] MakeTimeLine(GarnotiaTimelineConf[] timelineSub)
    {
        //Jsonのデータ作成
        //CenterYは隊長クラスの数値を渡す
        var c01 = new Vector2(-484, -190);
        // The default six targets form an arc mirrored left and right of x = 0; c01 to c03 are on
        // the left, moving toward the bottom centre.
        var c02 = new Vector2(-368, -365);
        var c03 = new Vector2(-190, -474);
        var c04 = new Vector2(190, -474);
        var c05 = new Vector2(368, -365);
        var c06 = new Vector2(484, -190);
        // A flat layout puts all six targets on the row y = -463, which becomes 480 + 463 = 943
        // after the height conversion below.
        if(MusicOptionData.isFlatTargetMarker)
        {
            // The reversed order lists each side from the centre outward, so c01 is -104 here
            // instead of -491.
            if(MusicOptionData.isReverceTapPos)
            {
                //逆向きタップ
                c01 = new Vector2(-104, -463);
                c02 = new Vector2(-257, -463);
                c03 = new Vector2(-411, -463);

                c04 = new Vector2(411, -463);
                c05 = new Vector2(257, -463);
                c06 = new Vector2(104, -463);
            }
            else
            {
                //トランプ位置固定
                c01 = new Vector2(-491, -463);
                c02 = new Vector2(-317, -463);
                c03 = new Vector2(-144, -463);

                c04 = new Vector2(144, -463);
                c05 = new Vector2(317, -463);
                c06 = new Vector2(491, -463);
            }
        }

        // The array order matches timelineSub indices, so timelineSub may hold at most six
        // entries.
        var positions = new Vector2[] { c01, c02, c03, c04, c05, c06 };
        
        // Height 480 turns the arc point c01 (-484, -190) into a starting coordinate of (-484,
        // 670).
        var height = 480;

        return MakeTimeLine(timelineSub, positions, height);
    }

    /// <summary>
    /// Creates the shape.
    /// </summary>
    /// <param name="timelineSub">The timeline sub.</param>
    /// <param name="timelinePositions">The timeline positions.</param>
    /// <param name="height">The height.</param>
    public static GarnotiaTimelineConf[] MakeTimeLine(GarnotiaTimelineConf[] timelineSub, Vector2[] timelinePositions, float height)
        {

            //タイムラインのJson データ
            const string HEADER = "{\"curves\":[{\"type\":1,\"coords\":";
            const string ENDER = "}]}";
            const string FORMAT_POINT = "[{0},{1}]";
            const string FORMAT_COORD = "\t\t{{\"x\":{0},\"y\":{1}}}";
            // One new timeline is created for each input entry; the input objects themselves are
            // not modified, and timelinePositions must be at least as long as timelineSub.
            var shape = new GarnotiaTimelineConf[timelineSub.Length];

            for (var j = 0; j < timelineSub.Length; ++j)
            {
                var x = timelinePositions[j].x;
                // Flips the sign and shifts by the height, so the result is height - y: position
                // (368, -365) with height 480 gives y = 845.
                var y = -(timelinePositions[j].y - height);

                // The two formatted points form a straight curve from the converted target
                // position to the origin (0, 0).
                var coordComponent = string.Format(FORMAT_COORD, x, y);
                var centerForamt = string.Format(FORMAT_COORD, 0, 0);
                var point = string.Format(FORMAT_POINT, coordComponent, centerForamt);
                // For (-484, 670) the result is {"curves":[{"type":1,"coords":[ followed by the
                // tab-indented {"x":-484,"y":670} and {"x":0,"y":0} pair and closing brackets.
                var jsonString = HEADER + point + ENDER;
                AppDebug.Log(jsonString, "Develop");
                // A new container and timeline ScriptableObject are created for each entry, so
                // repeated calls allocate new instances every time.
                var jsonGain = ScriptableObject.CreateInstance<OtoJsonContainer>();
                jsonGain.Json = jsonString;
                var tl = ScriptableObject.CreateInstance<GarnotiaTimelineConf>();
                tl.Shape = jsonGain;
                // Reversal, speed and beats per shape are carried over from the source timeline at
                // the same index; only the shape is new.
                tl.IsReversed = timelineSub[j].IsReversed;
                tl.MarkerSpeed = timelineSub[j].MarkerSpeed;
                tl.BeatsPerShape = timelineSub[j].BeatsPerShape;
                // postionInfo keeps the raw target position before the height conversion, e.g.
                // (-484, -190) rather than (-484, 670).
                tl.postionInfo = timelinePositions[j];
                shape[j] = tl;
            }

            return shape;
        }

}
