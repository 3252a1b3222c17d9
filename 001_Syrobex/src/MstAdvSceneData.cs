// MstAdvScene
public class MstAdvSceneData
{
	//コンストラクタ
	public MstAdvSceneData(AppData appData)
	{
		// GetData runs the setter only for fields that exist, so a missing column leaves the
		// default value, such as 0 or null.
		appData.GetData("scene_id", val => { sceneId = (int)val; });
		appData.GetData("scene_title", val => { sceneTitle = (string)val; });
		appData.GetData("bgm_id", val => { bgmId = (int)val; });
	}

    /// <summary>
    /// - シーンIDのゲッター
    /// </summary>
    public int sceneId { get; private set; }

    /// <summary>
    /// - 表示用シーン名のゲッター
    /// </summary>
    public string sceneTitle { get; private set; }

    /// <summary>
    /// -BGMのIDを取得する
    /// </summary>
    public int bgmId { get; private set; }
} // end MstAdvScene
