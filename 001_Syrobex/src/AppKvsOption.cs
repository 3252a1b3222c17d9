using UnityEngine;

/// <summary>
/// アプリケーション設定値KVSクラス
/// </summary>
/// <remarks>
/// アプリケーションが持つ設定値を扱うクラス
/// 設定画面、ゲーム内オプションで使われる
/// </remarks>
public sealed class AppKvsOption : AppKvsBase
{
	/// <summary>キー</summary>
	public static class KEY {
		/** BGMオン/オフキー */
		public const string BGM						= "BGM";
		/** SEオン/オフキー */
		public const string SE						= "SE";
		/** MUSICオン/オフキー */
		public const string MUSIC					= "MUSIC";
		/** VOICEオン/オフキー */
		public const string VOICE					= "VOICE";
		/** BGMボリュームキー */
		public const string BGM_VOLUME				= "BGM_VOLUME";
		/** SEボリュームキー */
		public const string SE_VOLUME				= "SE_VOLUME";
		/** VOICEボリュームキー */
		public const string VOICE_VOLUME			= "VOICE_VOLUME";
		/** ノーツの音設定 */
		public const string NOTES_SE_TYPE			= "NOTES_SE_TYPE";
		/** ジャンプノーツの音設定 */
		public const string JUMP_NOTE_SOUND			= "JUMP_NOTE_SOUND";
		/// <summary>SDキャラエッジライン描画</summary>
		public const string SD_EDGE_LINE_ON			= "SD_EDGE_LINE_ON";
		/// <summary>音楽ボリューム値</summary>
		public const string MUSIC_VOLUME			= "MUSIC_VOLUME";
		/// <summary>音楽の再生懸かるSE設定</summary>
		public const string MUSIC_SE_VOLUME			= "MUSIC_SE_VOLUME";
		/// <summary>音楽の再生懸かるVOICE設定</summary>
		public const string MUSIC_VOICE_VOLUME		= "MUSIC_VOICE_VOLUME";
		/** アドベンチャー時のボイスのON/OFF */
		public const string ADVENTURE_VOICE_FLG		= "ADVENTURE_VOICE_FLG";
		/** プッシュON/OFFキー */
		public const string PUSH_FLG				= "PUSH_FLG";
		/// <summary>テキスト送りの速さにキー</summary>
		public const string TEXT_SPEED				= "TEXT_SPEED";
		/// <summary>描画負荷設定変更</summary>
		public const string SPEC_FLG				= "SPEC_FLG";
		/// <summary>3D描画停止の有無</summary>
		public const string LOWEST_SPEC_FLG			= "LOWEST_SPEC_FLG";
		/// <summary>SDキャラの描画数を減らす</summary>
		public const string	LOW_SD_FLG				= "LOW_SD_FLG";
		/// <summary>ライブSDキャラPET表示の有無</summary>
		public const string	DISP_PET_FLG			= "DISP_PET_FLG";
		/// <summary>ムービーエフェクトのオンオフ</summary>
		public const string MOVIE_FLG				= "MOVIE_FLG";
		/// <summary>フレンド申請公開/非公開</summary>
		public const string FRIEND_FLG				= "FRIEND_FLG";
		/// <summary>バッテリーセーブの有無</summary>
		public const string BATTERY_FLG				= "BATTERY_FLG";
		/// <summary>ノーツ表示の速さ</summary>
		public const string MARKER_SPEED			= "MARKER_SPEED";
		public const string SKILL_EFFECT_ON			= "SKILL_EFFECT_ON";
		/// <summary>解像度</summary>
		public const string RESOLUTION_VALUE		= "RESOLUTION_VALUE";
		/// <summary>googleplay連携設定</summary>
		public const string GOOGLE_PLAY_GAME_SERVICE = "GOOGLE_PLAY_GAME_SERVICE";

		// Atraction
		/** アトラクションのBGMボリューム */
		public const string ATRACTION_BGM_VOLUME			= "ATRACTION_BGM_VOLUME";
		/** アトラクションのSEボリューム */
		public const string ATRACTION_SE_VOLUME				= "ATRACTION_SE_VOLUME";
		/** アトラクションのVOICEボリューム */
		public const string ATRACTION_VOICE_VOLUME			= "ATRACTION_VOICE_VOLUME";
		/** アトラクションのノーツ速度 */
		public const string ATRACTION_NOTE_SPEED			= "ATRACTION_NOTE_SPEED";
		/** アトラクションのSDキャララインオフのkey **/
		public const string ATRACTION_SDCHARA_LITEMODE_ON	= "ATRACTION_SDCHARA_LITEMODE_ON";
		/** アトラクションのFEVER演出Onの kay **/
		public const string ATRACTION_FEVER_DIRECTION_ON	= "ATRACTION_FEVER_DIRECTION_ON";
	};

	public AppKvsOption()
	: base(LocalSqlite.instance, "option", string.Empty, false)
	{
	}

	// 初期値(ユーザーに保存される)
	/// <summary>キーと初期値セット取得</summary>
	/// <returns>キーと初期値セット</returns>
	protected override TreeData GetDefaultData()
	{
		TreeData ret = base.GetDefaultData();
		ret[KEY.BGM] = true;
		ret[KEY.SE] = true;
		ret[KEY.VOICE] = true;			
		ret[KEY.BGM_VOLUME] = 1.0f;
		ret[KEY.SE_VOLUME] = 1.0f;
		ret[KEY.VOICE_VOLUME] = 1.0f;
		ret[KEY.TEXT_SPEED] = 3;
		ret[KEY.ADVENTURE_VOICE_FLG] = true;
		ret[KEY.PUSH_FLG] = true;
		ret[KEY.FRIEND_FLG] = true;
		ret[KEY.BATTERY_FLG] = false;
		ret[KEY.SD_EDGE_LINE_ON] = true;
		ret[KEY.MUSIC_VOLUME] = 1.0f;
		ret[KEY.MUSIC_SE_VOLUME] = 1.0f;
		ret[KEY.MUSIC_VOICE_VOLUME] = 1.0f;
		ret[KEY.NOTES_SE_TYPE] = 0; 
		ret[KEY.JUMP_NOTE_SOUND] = 1; 
		ret[KEY.SPEC_FLG] = 0;
		ret[KEY.LOWEST_SPEC_FLG] = 0;
		ret[KEY.LOW_SD_FLG] = 0;
		ret[KEY.DISP_PET_FLG] = 1;
		ret[KEY.RESOLUTION_VALUE] = 0;
		ret[KEY.MOVIE_FLG] = true;
		ret[KEY.SKILL_EFFECT_ON] = true;
		ret[KEY.MARKER_SPEED] = 1.0f;
		ret[KEY.GOOGLE_PLAY_GAME_SERVICE] = false;
		ret[KEY.ATRACTION_BGM_VOLUME] = 1.0f;
		ret[KEY.ATRACTION_SE_VOLUME] = 1.0f;
		ret[KEY.ATRACTION_VOICE_VOLUME] = 1.0f;
		ret[KEY.ATRACTION_NOTE_SPEED] = 0.55f;
		ret[KEY.ATRACTION_SDCHARA_LITEMODE_ON] = false;
		ret[KEY.ATRACTION_FEVER_DIRECTION_ON] = true;
		return ret;
	}

	public void ResetNormal()
	{
		string[] resetKeys = new string[]{
			KEY.FRIEND_FLG,
			KEY.BATTERY_FLG,
			KEY.TEXT_SPEED,
			KEY.PUSH_FLG,
			KEY.SD_EDGE_LINE_ON,
		};

		ResetValue(resetKeys, GetDefaultData());
	}

	public void ResetLive()
	{
		string[] resetKeys = new string[]{
			KEY.MUSIC_VOLUME,
			KEY.SPEC_FLG,
			KEY.LOWEST_SPEC_FLG,
			KEY.LOW_SD_FLG,
			KEY.DISP_PET_FLG,
			KEY.MUSIC_SE_VOLUME,
			KEY.MUSIC_VOICE_VOLUME,
			KEY.MARKER_SPEED,
			KEY.SKILL_EFFECT_ON,
			KEY.RESOLUTION_VALUE,
			KEY.NOTES_SE_TYPE,
			KEY.JUMP_NOTE_SOUND,
		};
		
		ResetValue(resetKeys, GetDefaultData());
	}
	
	public void ResetSound()
	{
		string[] resetKeys = new string[]{
			KEY.BGM_VOLUME,
			KEY.SE_VOLUME,
			KEY.VOICE_VOLUME
		};
		
		ResetValue(resetKeys, GetDefaultData());
	}
	
	public void ResetAdv()
	{
		string[] resetKeys = new string[]{
			KEY.BGM_VOLUME,
			KEY.VOICE_VOLUME,
			KEY.TEXT_SPEED
		};
		
		ResetValue(resetKeys, GetDefaultData());
	}

	/// <summary>
	/// アトラクションキー初期化
	/// </summary>
	public void ResetAtraction()
	{
		var resetKeys = new string[]{
			KEY.ATRACTION_BGM_VOLUME,
			KEY.ATRACTION_SE_VOLUME,
			KEY.ATRACTION_VOICE_VOLUME,
			KEY.ATRACTION_NOTE_SPEED,
			KEY.ATRACTION_SDCHARA_LITEMODE_ON,
			KEY.ATRACTION_FEVER_DIRECTION_ON,
		};

		ResetValue(resetKeys, GetDefaultData());
	}

	private void ResetValue(string[] keys, AppData defData)
	{
		foreach(string key in keys)
		{
			SetValue(key, defData[key], false);
		}
		SaveKvs();
	}
	
	public TreeData GetDefaultKvsData()
	{
		return GetDefaultData();
	}

	/// <summary>BGMボリュームプロパティ</summary>
	public float bgmVolume
	{
		get {
			return GetFloat(KEY.BGM_VOLUME, float.MinValue);
		}
		set {
			SetVolume(KEY.BGM_VOLUME, value);
		}
	}

	/// <summary>SEボリュームプロパティ</summary>
	public float seVolume
	{
		get {
			return GetFloat(KEY.SE_VOLUME, float.MinValue);
		}
		set {
			SetVolume(KEY.SE_VOLUME, value);
		}
	}

	/// <summary>MUSICのSEボリューム設定プロパティ</summary>
	public float musicSeVolume
	{
		get {
			return GetFloat(KEY.MUSIC_SE_VOLUME, float.MinValue);
		}
		set {
			SetVolume(KEY.MUSIC_SE_VOLUME, value);
		}
	}

	/// <summary>MUSICボリュームプロパティ</summary>
	public float musicVolume
	{
		get {
			return GetFloat(KEY.MUSIC_VOLUME, 1.0f);
		}
		set {
			SetVolume(KEY.MUSIC_VOLUME, value);
		}
	}

	/// <summary>VOICEボリュームプロパティ</summary>
	public float voiceVolume
	{
		get {
			return GetFloat(KEY.VOICE_VOLUME, float.MinValue);
		}
		set {
			SetVolume(KEY.VOICE_VOLUME, value);
		}
	}

	/// <summary>MUSICのVOICEボリューム設定プロパティ</summary>
	public float musicVoiceVolume
	{
		get {
			return GetFloat(KEY.MUSIC_VOICE_VOLUME, float.MinValue);
		}
		set {
			SetVolume(KEY.MUSIC_VOICE_VOLUME, value);
		}
	}

	/// <summary>アドベンチャーの時ボイスを再生する</summary>
	public bool isAdventurePlayVoice
	{
		get {
			if(voiceVolume <= 0.0f) return false;
			return GetBool(KEY.ADVENTURE_VOICE_FLG, false);
		}
		set {
			SetBool(KEY.ADVENTURE_VOICE_FLG, value);
		}
	}

	/// <summary>テキスト速度プロパティ</summary>
	public int textSpeed
	{
		get {
			return GetInt(KEY.TEXT_SPEED, int.MinValue);
		}
		set {
			SetInt(KEY.TEXT_SPEED, value);
		}
	}

	/** テキスト速度から1秒あたりの表示文字数を作ります */
	public int GetCharasPerSeconds()
	{
		return textSpeed * 7;
	}
	/// <summary>プッシュプロパティ</summary>
	public bool isPushOn
	{
		get {
			return GetBool(KEY.PUSH_FLG, false);
		}
		set {
			SetBool(KEY.PUSH_FLG, value);
		}
	}

	/// <summary>アドベンチャーキャラクター表示時エッジラインを表示するプロパティ</summary>
	public bool isSDEdgeLineOn
	{
		get {
			return GetBool(KEY.SD_EDGE_LINE_ON, false);
		}
		set {
			SetBool(KEY.SD_EDGE_LINE_ON, value);
		}
	}

	/// <summary>描画負荷設定プロパティ</summary>
	public bool isLowSpeckMode
	{
		get {
			return GetBool(KEY.SPEC_FLG, false);
		}
		set {
			SetBool(KEY.SPEC_FLG, value);
		}
	}

	/// <summary>描画負荷設定プロパティ</summary>
	public bool isLowestSpeckMode
	{
		get {
			return GetBool(KEY.LOWEST_SPEC_FLG, false);
		}
		set {
			SetBool(KEY.LOWEST_SPEC_FLG, value);
		}
	}

	public bool isLowSDMode
	{
		get {
			return GetBool(KEY.LOW_SD_FLG, false);
		}
		set {
			SetBool(KEY.LOW_SD_FLG, value);
		}
	}

	public bool isDispPet
	{
		get {
			return GetBool(KEY.DISP_PET_FLG, false);
		}
		set {
			SetBool(KEY.DISP_PET_FLG, value);
		}
	}
	
	/// <summary>フレンド申請を受け付けるか</summary>
	public bool isAllowFriendRequest
	{
		get {
			return GetBool(KEY.FRIEND_FLG, false);
		}
		set {
			SetBool(KEY.FRIEND_FLG, value);
		}
	}
	
	/// <summary>バッテリーセーブか</summary>
	public bool isLowBatteryMode
	{
		get {
			return GetBool(KEY.BATTERY_FLG, false);
		}
		set {
			SetBool(KEY.BATTERY_FLG, value);
		}
	}

	/// <summary>マーカースピード</summary>
	public float markerSpeed
	{
		get {
			return GetFloat(KEY.MARKER_SPEED, float.MinValue);
		}
		set {
			SetFloat(KEY.MARKER_SPEED, value);
		}
	}
	
	/// <summary>スキルエフェクト表示</summary>
	public bool isSkillEffectOn
	{
		get {
			return GetBool(KEY.SKILL_EFFECT_ON, false);
		}
		set {
			SetBool(KEY.SKILL_EFFECT_ON, value);
		}
	}

	/// <summary>解像度</summary>
	public int resolutionValue
	{
		get {
			#if UNITY_IPHONE
			return 0;
			#else
			return GetInt(KEY.RESOLUTION_VALUE, int.MinValue);
			#endif
		}
		set {
			#if UNITY_IPHONE == false
			SetInt(KEY.RESOLUTION_VALUE, value);
			#endif
		}
	}

	/// <summary>googleplaygameサービスのログインフラグ</summary>
	public bool isGooglePlayLogin
	{
		get{
			return GetBool(KEY.GOOGLE_PLAY_GAME_SERVICE, false);
		}
		set{
			SetBool( KEY.GOOGLE_PLAY_GAME_SERVICE, value);
		}
	}

	/// <summary>ノーツの音</summary>
	public int notesSeType
	{
		get {
			return GetInt(KEY.NOTES_SE_TYPE, int.MinValue);
		}
		set {
			SetInt(KEY.NOTES_SE_TYPE, value);
		}
	}

	/// <summary>ジャンプノーツ音</summary>
	public bool playJumpNotesSe
	{
		get {
			return GetBool(KEY.JUMP_NOTE_SOUND, false);
		}
		set {
			SetBool(KEY.JUMP_NOTE_SOUND, value);
		}
	}

	// Atraction
		
	/// <summary>アトラクションBGMボリュームプロパティ</summary>
	public float atractionBgmVolume
	{
		get {
			return GetFloat(KEY.ATRACTION_BGM_VOLUME, float.MinValue);
		}
		set {
			SetVolume(KEY.ATRACTION_BGM_VOLUME, value);
		}
	}

	/// <summary>アトラクションSEボリュームプロパティ</summary>
	public float atractionSeVolume
	{
		get {
			return GetFloat(KEY.ATRACTION_SE_VOLUME, 1.0f);
		}
		set {
			SetVolume(KEY.ATRACTION_SE_VOLUME, value);
		}
	}

	/// <summary>アトラクションVOICEボリュームプロパティ</summary>
	public float atractionVoiceVolume
	{
		get {
			return GetFloat(KEY.ATRACTION_VOICE_VOLUME, float.MinValue);
		}
		set {
			SetVolume(KEY.ATRACTION_VOICE_VOLUME, value);
		}
	}

	/// <summary>アトラクションのノーツ速度プロパティ</summary>
	public float atractionNoteSpeed
	{
		get {
			return GetFloat(KEY.ATRACTION_NOTE_SPEED, float.MinValue);
		}
		set {
			SetFloat(KEY.ATRACTION_NOTE_SPEED, value);
		}
	}
	
	/// <summary>アトラクションのSDキャラライン表示</summary>
	public bool isAtractionSDCharaLiteModeOn
	{
		get {
			return GetBool(KEY.ATRACTION_SDCHARA_LITEMODE_ON, false);
		}
		set {
			SetBool(KEY.ATRACTION_SDCHARA_LITEMODE_ON, value);
		}
	}

	/// <summary>
	/// アトラクションのFEVER演出Onフラグ
	/// </summary>
	public bool isAtractionFeverDirectionOn {
		get{
			return GetBool(KEY.ATRACTION_FEVER_DIRECTION_ON, false);
		}
		set{
			SetBool(KEY.ATRACTION_FEVER_DIRECTION_ON, value);
		}
	}
	
	#region private member
	/// <summary>ボリューム限界調整</summary>
	private void SetVolume(string key, float val, bool isAutoSave = true)
	{
		if(val < 0.0f) val = 0.0f;
		if(val > 1.0f) val = 1.0f;
		
		SetFloat(key , val, isAutoSave);
	}
	#endregion
}
