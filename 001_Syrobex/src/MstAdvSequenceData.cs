/*
 * Holds one row of an ADV script and derives the values the player needs from it. The constructor
 * copies each column through AppData.GetData with a setter lambda and then fills in defaults for
 * text color and the next sequence number. Other values are computed on demand from the master and
 * user caches: charaActorId resolves the costume to show and keeps the result, parameterData
 * parses the parameter string once, and mstCharaPos looks up the screen position on each call.
 */
using System;

// MstAdvSequence
public class MstAdvSequenceData
{
	//コンストラクタ
	public MstAdvSequenceData(AppData appData)
	{
		appData.GetData("scene_id", val => { sceneId = (int)val; });
		appData.GetData("sequence_no", val => { sequenceNo = (int)val; });
		appData.GetData("command_name", val => { commandName = (string)val; });
		appData.GetData("parameter", val => { parameter = (string)val; });
		appData.GetData("chara_actor_name", val => { actorName = (string)val; });
        // The chara_actor_id column fills charaId; charaActorId is derived from it below.
        appData.GetData("chara_actor_id", val => { charaId = (int)val; });
        // An empty value means no specific costume and becomes 0, which makes charaActorId use the
        // user's or the default costume.
        appData.GetData("costume_resource_id", val => 
            {
                AppDebug.Log("costume_resource_id:" + (string)val, "Develop");
                if (string.IsNullOrEmpty((string)val))
                {
                    costumeResourceId = 0;
                }
                else
                {
                    costumeResourceId = (int)val;
                }
            });
		appData.GetData("face_type", val => { faceType = (int)val; });
		appData.GetData("message", val => { message = (string)val; });
		appData.GetData("text_color", val => { textColor = (string)val; });
        // The default is a format string with the color at {0} and the text at {1}.
        if (string.IsNullOrEmpty(textColor)) textColor = "<color={0}>{1}</color>";
		appData.GetData("plate_color", val => { namePlateColor = (string)val; });
		appData.GetData("balloon_type", val => { balloonType = (int)val; });
		appData.GetData("position_type", val => { positionType = (int)val; });
		appData.GetData("input_wait_state", val => { _inputWaitState = (int)val; });
		appData.GetData("viewEffect", val => { viewEffect = (int)val; });
		appData.GetData("image_name", val => { imageName = (string)val; });
		appData.GetData("voice_name", val => { voiceName = (string)val; });
		appData.GetData("bgm_name", val => { _bgmName = (string)val; });
		// Next sequence 0 means none is set, so the row falls through to the following number, for
		// example sequence 7 leads to 8.
		appData.GetData("next_sequence_no", val => { nextSequence = (int)val; });

        //次のシーケンスの指定がなければ1にする
        if (nextSequence == 0) nextSequence = sequenceNo + 1;
    }

	/// <summary>
	/// - 命令コマンド名のゲッター
	/// </summary>
	public string commandName { get; private set; }

    /// <summary>
    /// - パラメータのゲッター
    /// </summary>
    public string parameter { get; private set; }
	/// <summary>
	/// - シーンIDのゲッター
	/// </summary>
	public int sceneId { get; set; }

	/// <summary>
	/// - シーケンス番号のゲッター
	/// </summary>
	public int sequenceNo { get; set; }

	/// <summary>
	/// - 表示する俳優名のゲッター
	/// </summary>
	public string actorName { get; set; }
    /// <summary>
    /// - 表示するキャラID
    /// </summary>
    public int charaId { get; set; }

	/// <summary>
	/// - キャラが表示される位置指定、登場
    /// </summary>
    public int positionType { get; set; }

    /// <summary>
    /// - 次のシーケンスのIDを渡す
    /// </summary>
    /// <remarks>あんまないと思いますが、シーケンスをとばしていくような動作の場合設定してください</remarks>
    public int nextSequence { get; set; }

    /// <summary>
    /// - キャラ俳優のIDゲッター
    /// </summary>

    public int charaActorId
    {
        get
        {
            // Only positive results are cached; a result of 0 is looked up again on the next
            // access.
            if(_actorId > 0)
                return _actorId;

            // Without a costume resource, the costume the user has set on the character wins, with
            // the master default costume used if the user does not have the character.
            if (costumeResourceId == 0)
            {
                var userChara = Cache.user.GetUserChara(charaId);
                if(userChara != null)
                {
                    _actorId = userChara.costumeId;
                }
                else
                {
                    var mstChara = Cache.mst.GetCharaData(charaId);
                    if(mstChara != null)
                        _actorId = mstChara.defaultCostumeId;
                }
            }
            else
            {
                // With a costume resource, its costume is used if it belongs to the character, or
                // else the default costume; if the character has no master data, the result stays
                // 0.
                var chara = Cache.mst.GetCharaData(charaId);
                if (chara != null)
                {
                    var costume = Cache.mst.GetCostumeDataByChara(charaId, costumeResourceId);
                    if(costume != null)
                    {
                        _actorId = costume.costumeId;
                    }
                    else
                    {
                        _actorId = chara.defaultCostumeId;
                    }
                }
            }

            return _actorId;
        }
    }

    private int _actorId = 0;

    /// <summary>
    /// - キャラ俳優のゲッター
    /// </summary>
    public MstCharaData charaActor
    {
        get
        {
            // Looked up again on each access, nothing is cached.
            return Cache.mst.GetCharaData(charaId);
        }
    }

    public int costumeResourceId;

    /// <summary>
    /// - 表情タイプのゲッター
    /// </summary>

    public int faceType { get; private set; }
	/// <summary>
	/// - 本文のゲッター
	/// </summary>
	public string message { get; private set; }

    /// <summary>
    /// - テキストカラーのゲッター
    /// </summary>
    public string textColor { get; private set; }

    /// <summary>
    /// - ネームプレートカラーのゲッター
    /// </summary>
    public string namePlateColor { get; private set; }

    /// <summary>
    /// - セリフ送り待機の動作タイプのIDゲッター
    /// </summary>
    public int balloonType { get; private set; }

    /// <summary>
    /// - 入力された値をEnumに変換して、入力待機の動作が強制に変わったりしないように
    /// </summary>
    private int _inputWaitState { get; set; }

    private string _bgmName;

    public int viewEffect { get; private set; }

    /// <summary>
    /// - 背景画像名のゲッター
    /// 名前なので隠蔽しています
    /// 拡張子は含まない
    /// </summary>
    public string imageName { get; private set; }

    /// <summary>
    /// - フルスクリーンを再生するか、ファイル名から判別する
    /// </summary>
    public bool isFullScreen { get { return !imageName.Contains("still"); } }

    /// <summary>
    /// - AudioClip読み込み用Path
    /// </summary>
    public string voiceName { get; private set; }

    /// <summary>
    /// - BGM名を取得する
    /// </summary>
    public string bgmName
    {
        // An empty name yields an empty string; otherwise the name becomes a path, for example
        // bgm01 becomes ADV_BGM_PATH followed by bgm01.mp3.
        get { return string.IsNullOrEmpty(_bgmName) ? string.Empty : DEFINE_ADVENTURE.ADV_BGM_PATH + _bgmName + ".mp3"; }
    }

    /// <summary>
    /// 定義済みユーザーネームを取得する
    /// </summary>
    public string userName { get { return Cache.user.param.nickName; } }

    /// <summary>
    /// - 漏れが無いように
    /// </summary>
    public MstAdvCharaPositionData mstCharaPos
    {
        get
        {
            // Missing position types return null after a warning.
            if (Cache.mst.advCharaPosition.ContainsKey(positionType))
            {
                var charaPosition = Cache.mst.advCharaPosition[positionType];
                return charaPosition;
            }
            else
            {
                AppDebug.LogWarning("Type " + positionType + " の位置データがありません", "Develop");
            }

            return null;
        }
    }

    /// <summary>
    /// - シーンパラメータの特殊変換(omg)
    /// </summary>
    public AppData parameterData
    {
        // Parsed once and cached; a null parse result is parsed again on the next access.
        get { return _parameterData != null ? _parameterData : (_parameterData = AppDataUtil.GetAppDataParameter(parameter)); }
    }

    private AppData _parameterData = null;

    /// <summary>
    /// - 入力wait取得
    /// </summary>
    public DEFINE_ADVENTURE.INPUT_WAIT_STATE inputWaitState
    {
        get
        {
            // Only EFFECT and PARALLEL are passed through; every other stored value, including 0,
            // becomes DEFAULT.
            switch (_inputWaitState)
            {
                //エフェクトモード(テキスト送らない)
                case (int)DEFINE_ADVENTURE.INPUT_WAIT_STATE.EFFECT: return DEFINE_ADVENTURE.INPUT_WAIT_STATE.EFFECT;

                // エフェクトが終わるまでは動作をブロックしない
                case (int)DEFINE_ADVENTURE.INPUT_WAIT_STATE.PARALLEL: return DEFINE_ADVENTURE.INPUT_WAIT_STATE.PARALLEL;
            }
            //設定なしです
            return DEFINE_ADVENTURE.INPUT_WAIT_STATE.DEFAULT;
        }
    }

} // end MstAdvSceneData
