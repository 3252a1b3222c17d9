/*
 * Drives the welcome character on the home panel: loads its card image, builds a set of greeting
 * voice types from the flags in Data and the user's birthday, and plays one voice per PlayVoice
 * call chosen by weighted lottery. Each type's weight starts at the normal value and is raised to
 * the active value when the position in voiceTypeOrder reaches it. Types in voiceTypeOrder drop to
 * a reduced weight after they play, which moves the ordering on to the next type. While isTalking
 * is true, Update plays a random idle voice each time boringTime passes without another voice
 * resetting the timer. InitWelcomeCharactor must run first; PlayVoice stays silent until it has
 * loaded the character data.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections.Generic;

/// <summary>
/// ウェルカムパネルのキャラ制御.
/// </summary>
public class WelcomeCharctorView : PrefabBehaviour 
{
    /// <summary>
    /// ウェルカムボイスで使用するデータ
    /// </summary>
    public struct Data
    {
        /// <summary>
        /// Each true flag adds its voice type in InitWelcomeCharactor; longTimeNoSe and
        /// loginContinue add types whose weight after playing is zero.
        /// </summary>
        public bool unreadNews;
        public bool unreadMail;
        public bool canOuting;
        public bool canScrounge;
        public bool eventTerm;
        public bool longTimeNoSe;
        public bool loginContinue;
    }

    /// <summary>
    /// ウェルカムボイスで使用するデータ（インスタンス生成して各ボイスを格納）
    /// </summary>
    private class TargetVoiceData
    {
        /// <summary>
        /// 再生可能なボイス
        /// </summary>
        public int voiceType
        {
            get;
            private set;
        }
        /// <summary>
        /// 再生する割合
        /// </summary>
        public int weight
        {
            get;
            private set;
        }
        /// <summary>
        /// 再生した後の割合
        /// </summary>
        public int unactiveWeight
        {
            get;
            private set;
        }
        /// <summary>
        /// 再生したかのフラグ
        /// </summary>
        public bool isPlayed
        {
            get;
            private set;
        }

        /// <summary>
        /// ボイスのリスト
        /// </summary>
        public List<MstVoiceData> voieList
        {
            get;
            private set;
        }
        /// <summary>
        /// Every type starts at VOICE_WEIGHT_NORMAL (100). The after-play weight is
        /// VOICE_WEIGHT_UNACTIVE (10) scaled by unactiveRate and truncated: 1.5 gives 15, 2.0 gives
        /// 20, and 0.0 gives 0, which cannot win a draw while another type has weight.
        /// </summary>
        public TargetVoiceData(int _voiceType, List<MstVoiceData> _voiceList, float unactiveRate)
        {
            voiceType = _voiceType;
            weight = VOICE_WEIGHT_NORMAL;
            unactiveWeight = (int)(VOICE_WEIGHT_UNACTIVE * unactiveRate);
            isPlayed = false;
            voieList = _voiceList;
        }
        public void SetActive()
        {
            // Raises the weight to 500, so this type is five times as likely as a normal type in
            // the next draw.
            this.weight = VOICE_WEIGHT_ACTIVE;
        }
        public void SetPlayed()
        {
            // Played types fall to their after-play weight, and isPlayed makes UpdateActiveVoice
            // skip them.
            this.weight = this.unactiveWeight;
            this.isPlayed = true;
        }
    }

    #region SerializeFiled
    /// <summary>キャラ</summary>
    [SerializeField]
    [DisplayName("キャラ")]
    private CardImageView optionCardImageView = null;
    /// <summary>つぶやきWindow</summary>
    [SerializeField]
    [DisplayName("つぶやきWindow")]
    private TalkWindowView talkWindowView = null;
    /// <summary>放置ボイス再生時間</summary>
    [SerializeField]
    [DisplayName("放置ボイス再生時間")]
    private float boringTime = 5.0f;
    #endregion
    #region private member fields
    /// <summary>Updateを一定時間ごとにするための変数</summary>
    private float now = 0.0f;
    /// <summary>キャラの喋り時間</summary>
    public bool isTalking = false;
    /// <summary>キャラマスタ</summary>
    private MstCharaData welcomeCharaData;
    /// <summary>カードデータ</summary>
    private UserCardData welcomeCardData;
    /// <summary>ボイスデータ</summary>
    private Dictionary<int, TargetVoiceData> welcomeVoiceData = new Dictionary<int,TargetVoiceData>();
    /// ボイスループ対応用変数
    private int playingVoiceIdx = -1;
    /// <summary>ボイスロード順用変数</summary>
    private List<int> voiceTypeOrder = new List<int>() { 3132, 3151, 3161, 3111, 3112, 3113, 3114, 3121, 3131, 3141 };
    /// <summary>再生中の放置ボイス</summary>
    private List<MstVoiceData> boringVoiceList = new List<MstVoiceData>();
    #endregion

    #region public mehtods

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="targetCard">Target card.</param>
    public void InitWelcomeCharactor(UserCardData targetCard, Data data)
    {
        AppDebug.Log(string.Format("news={0}, mail={1}, outing={2}, scrounge={3}, eventTerm={4}", data.unreadNews, data.unreadMail, data.canOuting, data.canScrounge, data.eventTerm), AppDebug.DEVELOP_TAG);

        // When the image view or card is missing, nothing is set up, so welcomeCharaData stays
        // null and PlayVoice does nothing.
        if (null != optionCardImageView && targetCard != null)
        {
            welcomeCardData = targetCard;
            // キャラ画像読み込み
            optionCardImageView.InitCardImage (welcomeCardData.mstCard, welcomeCardData.costumeNo);
            // キャラ情報読み込み
            welcomeCharaData = Cache.mst.GetCharaData(welcomeCardData != null ? welcomeCardData.mstCard.charactorId : 0);

            // ボイスリストの初期化
            welcomeVoiceData.Clear();
            // The voice data is cleared first, so calling this again rebuilds the set from the new
            // flags instead of adding to it.
            boringVoiceList.Clear();

            // ウェルカムボイスデータ取得用の変数
            int charaId = welcomeCardData.mstCard.charactorId;
            // Voice lookups use costumeId, while the card image uses costumeNo.
            int costume = welcomeCardData.costumeId;

            // ボイスデータを取得
            // おかえりボイス
            AddVoiceData(charaId, costume, 3101);
            // ニュースボイス
            if (data.unreadNews)
            {
                AddVoiceData(charaId, costume, 3111);
            }
            // 冒険ボイス
            if (data.canOuting)
            {
                AddVoiceData(charaId, costume, 3112);
            }
            // スカウトボイス
            if (data.canScrounge)
            {
                AddVoiceData(charaId, costume, 3113);
            }
            // メールボイス
            if (data.unreadMail)
            {
                AddVoiceData(charaId, costume, 3114);
            }
            // イベントボイス
            if (data.eventTerm)
            {
                AddVoiceData(charaId, costume, 3121);
            }
            // セリフボイス
            AddVoiceData(charaId, costume, 3131, unactiveRate: 1.5f);
            // 誕生日ボイス
            int birthdayMonth = AppKvsManager.user.GetUserBirthMonth();
            int birthdayDay = AppKvsManager.user.GetUserBirthDay();
            AppDebug.Log(String.Format("{0}:{1}...{2}:{3}", AppDateTime.Now.Month, AppDateTime.Now.Day, birthdayMonth, birthdayDay), AppDebug.DEVELOP_TAG);
            // The birthday voice is added only when both the month and the day match today.
            if (AppDateTime.Now.Month == birthdayMonth)
            {
                if (AppDateTime.Now.Day == birthdayDay)
                {
                    AddVoiceData(charaId, costume, 3132, unactiveRate: 2.0f);
                }
            }
            // ログインボイス
            AddVoiceData(charaId, costume, 3141);
            // 初めましてボイス
            if(data.longTimeNoSe)
            {
                // With rate 0, this voice effectively plays once, then loses out to every type
                // with weight.
                AddVoiceData(charaId, costume, 3151, unactiveRate: 0.0f);
            }
            // ログイン連続通算ボイス
            if(data.loginContinue)
            {
                AddVoiceData(charaId, costume, 3161, unactiveRate: 0.0f);
            }
            // Resets the order position so that UpdateActiveVoice starts scanning voiceTypeOrder
            // from index 0.
            playingVoiceIdx = -1;
            UpdateActiveVoice();

            // 放置ボイスのリスト作成
            boringVoiceList = Cache.mst.GetVoiceListByType(charaId, 3201, costume, (int)GameTimeManager.NowRealTimeToGameTime);
        }
    }
    /// <summary>
    /// 外見を変更する
    /// </summary>
    /// <param name="targetCard">Target card.</param>
    public void UpdateCharaImage(UserCardData targetCard)
    {
        // Only the image changes; the voice set and character data from InitWelcomeCharactor are
        // kept.
        welcomeCardData = targetCard;
        // キャラ画像読み込み
        optionCardImageView.InitCardImage (welcomeCardData.mstCard, welcomeCardData.costumeNo);
    }
    #endregion
    #region private mehtods

    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
        // Idle voices and their timer run only while isTalking is true.
        if(isTalking == false)
        {
            return;
        }
        if(boringVoiceList.Count > 0)
        {
            now += Time.deltaTime;

            // PlayVoice resets now, so idle voices repeat every boringTime seconds as long as
            // nothing else plays.
            if(now >= boringTime)
            {
                PlayVoice(SystemUtility.GetRandomValueFromArray<MstVoiceData>(boringVoiceList));
            }
        }
    }

    /// <summary>
    /// ウェルカムボイスデータを追加
    /// </summary>
    /// <param name="charaId">Chara identifier.</param>
    /// <param name="costumeId">Costume identifier.</param>
    /// <param name="voiceType">Voice type.</param>
    private void AddVoiceData(int charaId, int costumeId, int voiceType, float unactiveRate = 1.0f)
    {
        // Types with no matching voices at the current game time are not stored, so they never
        // enter the draw or count as present in the order scan.
        TargetVoiceData _voiceData = new TargetVoiceData(voiceType, 
            Cache.mst.GetVoiceListByType(charaId, voiceType, costumeId, (int)GameTimeManager.NowRealTimeToGameTime, true),
            unactiveRate);
        if(_voiceData.voieList.Count > 0)
        {
            // Adding a type that is already stored replaces its entry, which resets its weight and
            // played state.
            if (welcomeVoiceData.ContainsKey(voiceType))
            {
                welcomeVoiceData[voiceType] = _voiceData;
            }
            else
            {
                welcomeVoiceData.Add(voiceType, _voiceData);
            }
        }
    }
    /// <summary>
    /// ボイスの活性化
    /// </summary>
    private void UpdateActiveVoice()
    {
        // Moves playingVoiceIdx on and activates the first stored, unplayed type at or after it;
        // each missing or played type pushes the index on by one. Example: with only 3111 and 3131
        // stored and the index at -1, the index moves 0, 1, 2 (3132, 3151 and 3161 missing) to 3,
        // and 3111 is activated.
        playingVoiceIdx++;
        for(var i = 0; i < voiceTypeOrder.Count; i++)
        {
            int _voiceType = voiceTypeOrder[i];
            if (playingVoiceIdx == i)
            {
                if (welcomeVoiceData.ContainsKey(_voiceType))
                {
                    TargetVoiceData _voiceData = welcomeVoiceData[_voiceType];
                    if (!_voiceData.isPlayed)
                    {
                        _voiceData.SetActive();
                        break;
                    } else
                    {
                        playingVoiceIdx++;
                    }
                } else
                {
                    playingVoiceIdx++;
                }
            }
        }
    }
    /// <summary>
    /// ボイス再生
    /// </summary>
    public void PlayVoice()
    {
        // A press while the talk window is showing stops the current voice and closes the window
        // instead of playing a new one.
        if (null != talkWindowView)
        {
            // キャラが喋ってなかったらボイス喋らせる
            if (talkWindowView.IsEnable == false)
            {
                if (welcomeCharaData != null)
                {
                    // 抽選でボイスのターゲットを決める
                    TargetVoiceData _targetVoiceData = GettWeightRandomTarget();
                    // A null result means no voice types were stored, so nothing plays.
                    if (_targetVoiceData == null)
                    {
                        return;
                    }
                    AppDebug.Log("playVoice:" + _targetVoiceData.voiceType, AppDebug.DEVELOP_TAG);
                    // 抽選で決めたボイスの再生
                    PlayVoice(SystemUtility.GetRandomValueFromArray<MstVoiceData>(_targetVoiceData.voieList));
                    // ボイスタイプによっては再生後割合変化
                    if (voiceTypeOrder.Contains(_targetVoiceData.voiceType))
                    {
                        // Only types listed in voiceTypeOrder drop to their after-play weight;
                        // 3101 keeps its weight.
                        _targetVoiceData.SetPlayed();
                    }
                    // ボイスループ対応
                    if (playingVoiceIdx < voiceTypeOrder.Count) {
                        int typeIndex = voiceTypeOrder[playingVoiceIdx];
                        if (_targetVoiceData.voiceType == typeIndex) {
                            UpdateActiveVoice();
                        }
                    }
                }
            } else
            {
                // 喋っているボイスを止める
                AppAudioManager.Instance.StopVoice();
                // つぶやきをOFFにする
                talkWindowView.OnButton();
            }
        }
    }
    /// <summary>
    /// ボイスマスターを指定したボイスの再生
    /// </summary>
    /// <param name="voiceData">Voice data.</param>
    private void PlayVoice(MstVoiceData voiceData)
    {
        // 喋らせるボイスが被らないよう放置ボイスの時間をリセットする
        ResetInterval();
        // The idle timer is reset even when this returns early because the window is already
        // showing.
        if (null != talkWindowView && talkWindowView.IsEnable)
        {
            return;
        }
        if (null != voiceData && welcomeCharaData != null)
        {
            // A voice with empty text is skipped, with no window or sound.
            if (voiceData.text == string.Empty)
            {
                return;
            }
            if (voiceData.voiceType == 3161)
            {
                Cache.user.isPlayLoginContinueVoice = false;
            }
            // The window and audio start only after the voice resource has downloaded; any playing
            // voice is stopped first, and EndVoice resets the idle timer when playback ends.
            var _keeper = new ResourceDownLoad(AccessKeeper =>
                    {
                        // 喋らせるデータがあったらウィンドウ作成、再生
                        talkWindowView.Play(voiceData.text, welcomeCharaData.charaName, welcomeCharaData.signatureColor);
                        // 喋っているボイスを止める
                        AppAudioManager.Instance.StopVoice();
                        // ボイスの再生
                        AppAudioManager.PlayVoice(voiceData.chara, voiceData.resourceId, EndVoice);
                    }
            );

			_keeper.AddVoiceResource (welcomeCharaData.charaId, voiceData.fileSetId, false, AppCriAtom.BIND_TYPE.TEMP);

			// 処理実行をお願いする
			ContentsBehaviour<AccessMonoManager>.Instance.AccessKeeperSet
            (
                _keeper, Access.LOADER_TYPE.DownloadProgress, Access.LOADER_TYPE.DownloadProgress
            );
        }
    }
    /// <summary>
    /// 抽選でボイス再生対象を決める
    /// </summary>
    /// <returns>The weight random target.</returns>
    private TargetVoiceData GettWeightRandomTarget()
    {
        // 割合の合計を算出
        int maxWeight = 0;
        // Example: weights 500, 100 and 15 sum to 615, and Random.Range with an exclusive upper
        // bound then gives a whole number from 1 to 615.
        foreach (var voiceData in welcomeVoiceData.Values)
        {
            maxWeight += voiceData.weight;
        }
        // 1〜割合の合計の値を取得
        int value = UnityEngine.Random.Range(1, maxWeight + 1);
        AppDebug.Log("value:" + value + "/" + maxWeight, AppDebug.DEVELOP_TAG);
        TargetVoiceData lastVoiceData = null;
        // 値が含まれる範囲のボイスを取得する
        foreach (var voiceData in welcomeVoiceData.Values)
        {
            // A value equal to a voice's weight picks that voice. With weights 500 and 100, a draw
            // of 500 picks the first voice. If the loop ends without a pick, the last voice is
            // returned.
            if (voiceData.weight >= value)
            {
                return voiceData;
            }
            value -= voiceData.weight;
            lastVoiceData = voiceData;
        }
        // Returns null when no voice data exists. PlayVoice checks for null before reading
        // voiceType from this result.
        return lastVoiceData;
    }
    /// <summary>ボイス再生し終えたら呼ばれる（放置ボイスを再生させないため）</summary>
    private void EndVoice()
    {
        // Resetting when playback ends keeps an idle voice from starting right after a voice that
        // ran longer than boringTime.
        ResetInterval();
    }
    /// <summary>インターバルのリセット</summary>
    public void ResetInterval()
    {
        now = 0.0f;
    }
    #endregion
    #region VoiceWeightStatus
    /// <summary>
    /// アクティブだった時の割合
    /// </summary>
    private const int VOICE_WEIGHT_ACTIVE = 500;
    /// <summary>
    /// 通常時の割合
    /// </summary>
    private const int VOICE_WEIGHT_NORMAL = 100;
    /// <summary>
    /// 再生後の割合
    /// </summary>
    private const int VOICE_WEIGHT_UNACTIVE = 10;
    #endregion
}
