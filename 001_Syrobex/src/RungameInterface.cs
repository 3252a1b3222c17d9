/*
 * Holds the setup data for one run of the running-game attraction in a lazily created singleton
 * and drives its startup. ExecRungame resets the game, opens the loading scene and starts a
 * coroutine that waits, then builds the stage and object configs and calls InitRungameData. That
 * step saves break data, builds per-slot character stats and fever voices, and picks the SE sheet.
 * It then chains callbacks in order: resource download, BGM ACB load, score JSON load, the two
 * centre SD character prefabs, and finally the RunGameLauncher scene. LoadRungameInfoFromBreakData
 * refills the same properties from saved break data when a game is resumed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using OtoEventData;

/// <summary>
/// アトラクションの挿入イベントっぽい何かのインターフェース
/// </summary>
public class RungameInterface
{
	/// <summary>
	/// Voice added only to the two centre characters in GetLoadVoice.
	/// </summary>
	private const int FEVER_VOICE_ID = 210102; // フィーバー発動ボイスID

	/// <summary>
	/// {0:D6} pads the attraction id to six digits, so id 42 gives Stage_000042;
	/// RegisterStageAssetBundle uses it as the bundle's content name.
	/// </summary>
	private const string ATRACTION_STAGE_NAME = "Atraction/Stages/Stage_{0:D6}";

	/// <summary>
	/// インスタンス
	/// </summary>
	private static RungameInterface _instance = null;

	/// <summary>
	/// Callback handed to GetMusicData; the score loader's completion handler reads this field when
	/// the score arrives, and each GetMusicData call overwrites it.
	/// </summary>
	private Action endCallBack = null;

	/// <summary>
	/// ライブ情報
	/// </summary>
	public MstLiveData LiveData
	{
		get;
		private set;
	}

	/// <summary>
	/// 展開された演奏情報
	/// </summary>
	public EventSequence ExpandedMusicalScore
	{
		get;
		private set;
	}

	/// <summary>
	/// ステージ固有コンフィグ
	/// </summary>
	public OtoStageConf RungameStageConf
	{
		get;
		private set;
	}

	/// <summary>
	/// 障害物の出現情報
	/// </summary>
	public RungameObjectConf RungameObjectConf
	{
		get;
		private set;
	}

	/// <summary>
	/// 編成したユニットの情報
	/// </summary>
	public UserUnitData UserUnitData
	{
		get;
		private set;
	}

	/// <summary>
	/// リザルト用のトークン
	/// </summary>
	public string LiveToken
	{
		get;
		private set;
	}

	/// <summary>
	/// ライブした場所のスポットID
	/// </summary>
	public int SpotId
	{
		get;
		private set;
	}

	/// <summary>
	/// ライブの結果データ
	/// </summary>
	public RungameContext ResultData
	{
		get;
		private set;
	}

	/// <summary>
	/// フィーバー発動必要数
	/// </summary>
	public ObscuredInt SpecificNum {
		get;
		private set;
	}

	/// <summary>
	/// オートプレイ
	/// </summary>
	public ObscuredBool IsAutoPlay {
		get;
		set;
	}

	/// <summary>
	/// アトラクション
	/// </summary>
	public int AtractionId {
		get;
		set;
	}

	/// <summary>
	/// インスタンスの取得
	/// </summary>
	public static RungameInterface Instance
	{
		get
		{
			// Created on first access; ResetRungameInstance sets it back to null, so the next
			// access gets a fresh instance with every property unset.
			if (_instance == null) {
				_instance = new RungameInterface ();
			}

			return _instance;
		}
	}

	/// <summary>
	/// 最大コンボ数の取得
	/// </summary>
	public int MaxCombo
	{
		get
		{
			// -1 means no live has been set yet; otherwise the live's maxNoteNum is returned.
			if (LiveData == null) {
				return -1;
			}

			return LiveData.maxNoteNum;
		}
	}

    /// <summary>
    /// False after SetRungameInfo, true after LoadRungameInfoFromBreakData.
    /// </summary>
    public bool IsRestoreGame { get; private set; }

	/// <summary>
	/// リズムゲームのリセット
	/// </summary>
	public static void ResetRungameInstance()
	{
		if (_instance != null) {
            // ResetRungameInterface clears only three values; dropping the instance is what
            // discards the rest, including the cached stage and object configs.
            _instance.ResetRungameInterface ();
			_instance = null;
		}
	}

	/// <summary>
	/// リズムゲームのリセット
	/// </summary>
	public void ResetRungameInterface()
	{
		// Other properties keep their values, so on this same instance InitStageConf and
		// InitObjectConf will reuse the existing configs.
		LiveToken = string.Empty;

		IsAutoPlay = false;
		AtractionId = 0;
	}

	/// <summary>
	/// リズムゲーム情報の設定
	/// </summary>
	/// <param name="targetLive">選択したライブ情報</param>
	/// <param name="unitData">編成したユニット</param>
	/// <param name="liveToken">ライブトークン</param>
	/// <param name="spotId">ロケーション</param>
	/// <param name="specificNum">フィーバータイム発動数</param>
	public void SetRungameInfo(MstLiveData targetLive, UserUnitData unitData, string liveToken, int spotId, int specificNum)
	{
		// Must run before ExecRungame: InitRungameData dereferences LiveData and UserUnitData.
		// AtractionId is not set here and goes through its own property.
		LiveData = targetLive;
		UserUnitData = unitData;
		LiveToken = liveToken;
		SpotId = spotId;
		SpecificNum = specificNum;
        IsRestoreGame = false;
	}

	/// <summary>
	/// アトラクションの開始
	/// </summary>
	public void ExecRungame(int atractionId)
	{
        RunGame.ResetRungame();

		// ロードフロア開始
		AppSceneManager.LoadLevel ("LoadingMusic");

		// リズムゲー開始の準備
		AppMgrs.scene.StartCoroutine(RungameStart(atractionId));
	}

	/// <summary>
	/// ゲーム開始準備
	/// </summary>
	private IEnumerator RungameStart(int atractionId)
	{
		AppSceneManager manager = ContentsBehaviour<AppSceneManager>.Instance;

		// Loops until at least one second of frame time has passed and the scene manager is no
		// longer processing; if loading ends after 0.4 s, it still waits out the full second.
		float waitTime = 1f;
		while(waitTime > 0f || manager.isProcess == true) {
			waitTime -= Time.deltaTime;
			AppDebug.Log("waiting..." + manager.isProcess, "Develop");
			yield return null;
		}

		// The stage config must exist before InitRungameData, which writes character, SE and rank
		// data into RungameStageConf.
		InitStageConf ();
		InitObjectConf ();
		InitRungameData ();
	}

	/// <summary>
	/// 設定内容の保存
	/// </summary>
	private void InitRungameData()
	{
		// generateBreakDataをしないとダメなので先に呼ぶ
		SaveRungameData ();

		// GetDeckData fills CharPlayer, which GetLoadVoice then walks; SetCriSeSheetName must set
		// criSeSheetName before ResourceDonwload formats the SE ACB path from it.
		GetDeckData ();
		GetLoadVoice ();
        SetCriSeSheetName();

		// リソース
		ResourceDonwload(() => {
			// Runs after the download completes: GetMusicData starts the BGM load, whose
			// completion loads the score JSON, whose completion invokes this callback and starts
			// the SD prefab loads.
			GetMusicData (() => {
				LoadSDCharaPrefab();
			});
		});
	}

	/// <summary>
	/// リソース
	/// </summary>
	/// <param name="callback">コールバック</param>
	private void ResourceDonwload(Action callback)
	{
		// The completion action is given up front so the queue can be filled before
		// AccessKeeperSet starts it.
		ResourceDownLoad access = new ResourceDownLoad((AccessKeeper _keeper)=>{
			if (callback != null){ 
				callback ();
			}
		});

		// Null cards are skipped; in lite mode each card queues two costume images, normal and
		// reversed, instead of its SD costume asset bundle.
		if(UserUnitData!=null){
			foreach (UserCardData cardData in UserUnitData.unitCardData.Values) {
				if (cardData != null) {
					var charaData = Cache.mst.chara[cardData.mstCard.charactorId];

					if (Cache.kvsOption.isAtractionSDCharaLiteModeOn) {
						access.AddImage (
							string.Format (
								DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.COSTUME_IMAGE],
								charaData.resourcePrefix,
								cardData.mstCard.resourceId
							),
							false, false,
							Cache.CACHE_TYPE.PANEL
						);

						access.AddImage (
							string.Format (
								DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.COSTUME_IMAGE_REV],
								charaData.resourcePrefix,
								cardData.mstCard.resourceId
							),
							false, false,
							Cache.CACHE_TYPE.PANEL
						);
					} else {
						access.AddAssetBundle (
							cardData.sdCostumeResource,
							Cache.ASSETBUNDLE_CACHE_TYPE.COSTUME,
							true,
							Cache.CACHE_TYPE.PANEL
						);
					}
				}
			}
		}

		// The SE ACB is queued even when UserUnitData is null.
		string criSePath = string.Format(DEFINE_FILE.FORMAT.CRI_LIVE_SE_ACB_PATH, RungameStageConf.criSeSheetName);
		access.AddAcb (criSePath, AppCriAtom.BIND_TYPE.NONE);

		AppMgrs.access.AccessKeeperSet (access, 
			Access.LOADER_TYPE.DownloadMusic, 
			Access.LOADER_TYPE.DownloadProgress);
	}

	private void LoadSDCharaPrefab()
	{
		LoadRungameSDCharaPath (() => {
			// 譜面データの取得完了
			AppSceneManager.LoadLevel ("RunGameLauncher");
		});
	}

	/// <summary>
	/// ステージ固有のコンフィグを設定する
	/// </summary>
	private void InitStageConf()
	{
		// ステージコンフィグがあるなら取得しない
		if (RungameStageConf != null) {
			return;
		}
		// The loaded template goes through InstantiateStageConf, and the result is what later
		// steps write into.
		OtoStageConf stageConf = Resources.Load<OtoStageConf> (Path.Combine("OtoItems/Bpms", "stageconf_exec_rungame"));
		RungameStageConf = MusicInterfaceUtil.InstantiateStageConf (stageConf);
	}

	/// <summary>
	/// オブジェクトコンフィグのセット
	/// </summary>
	private void InitObjectConf()
	{
		// オブジェクトコンフィグがあるなら取得しない
		if (RungameObjectConf != null) {
			return;
		}

		RungameObjectConf confInst = Resources.Load<RungameObjectConf> (Path.Combine("Conf", "RungameObjectConf"));
		// The six references are copied into a new instance, so later writes to RungameObjectConf
		// do not touch the loaded asset; other fields of the new instance keep their defaults.
		RungameObjectConf newConf = ScriptableObject.CreateInstance<RungameObjectConf> ();
		newConf.normalTopObject = confInst.normalTopObject;		//!< 通常（上）
		newConf.normalBotObject = confInst.normalBotObject;		//!< 通常（下）
		newConf.longObject = confInst.longObject;				//!< ノートロング
		newConf.attackBotObject = confInst.attackBotObject;		//!< 障害物 下
		newConf.attackTopObject = confInst.attackTopObject;		//!< 障害物 上
		newConf.itemObject = confInst.itemObject;				//!< アイテムオブジェクト
		RungameObjectConf = newConf;
	}
		
	/// <summary>
	/// アトラクション用ステージバンドルの登録
	/// </summary>
	private string RegisterStageAssetBundle(int atractionId)
	{
		string assetbundleName = string.Format (ATRACTION_STAGE_NAME, atractionId);
		string assetPath = string.Empty;
		// With no AssetBundleManager instance, nothing is registered and an empty path is
		// returned.
		if (Syrobex.AssetBundleManager.instance != null) {
			assetPath = string.Format (DEFINE_FILE.ASSET_BUNDLE.ATRACTION_STAGE_PATH, atractionId);
			// Registration happens once per path; repeat calls for the same id return the same
			// path without adding it again.
			if (Syrobex.AssetBundleManager.instance.IsRegistAssetData (assetPath) == false) {
				var assetData = new Syrobex.AssetData (Cache.ASSETBUNDLE_CACHE_TYPE.OTHER, false);
				assetData.fileName = assetPath;
				assetData.bundleName = assetPath;
				assetData.AddContents (assetbundleName);
				Syrobex.AssetBundleManager.instance.RegistAssetData (assetData);
			}
		}

		return assetPath;
	}

	/// <summary>
	/// 設定された楽曲情報から独自のコンフィグを作成する
	/// </summary>
	private void GetMusicData(Action endCallback)
	{
		// Needs LiveData and RungameStageConf set beforehand; the rank thresholds are copied from
		// the live's table keyed by rank.
		MstLiveMusicData musicData = LiveData.music;

		// ライブ情報からランクの情報を抽出
		RungameStageConf.needScoreSSS = LiveData.needGradeScoreData[AppDefine.LIVE_RANK.SSS];
		RungameStageConf.needScoreSS = LiveData.needGradeScoreData[AppDefine.LIVE_RANK.SS];
		RungameStageConf.needScoreS = LiveData.needGradeScoreData[AppDefine.LIVE_RANK.S];
		RungameStageConf.needScoreA = LiveData.needGradeScoreData[AppDefine.LIVE_RANK.A];
		RungameStageConf.needScoreB = LiveData.needGradeScoreData[AppDefine.LIVE_RANK.B];
		RungameStageConf.needScoreC = LiveData.needGradeScoreData[AppDefine.LIVE_RANK.C];
		RungameStageConf.scoreRate = LiveData.attrScoreRateData;
		// Autoplay is copied at this point, so changing IsAutoPlay later does not reach the stage
		// config.
		RungameStageConf.isAutoPlayMode = IsAutoPlay;

		// 楽曲情報の設定
		string criBgmPath = string.Format(DEFINE_FILE.FORMAT.CRI_LIVE_BGM_ACB_PATH, musicData.audioFileName);
		// The score JSON is requested only from this BGM completion, so it is fetched after the
		// audio load finishes.
		var access = new CriAcbAccess(criBgmPath, (ResourceAccess _acc, byte[] _byte)=>{
			GetJsonFile(LiveData);
		});

		AppMgrs.access.AccessSet (access, Access.LOADER_TYPE.DownloadMusic);

		endCallBack = endCallback;
	}

	/// <summary>
	/// 編成したデッキ情報から個々のキャラのステータスを作成する
	/// </summary>
	private void GetDeckData()
	{
		// Always builds UNIT_CARD_MAX_COUNT entries. Slot keys are 1-based, so list index i reads
		// key i+1; an empty slot gets souls 50/50/50 and keeps its default card and character ids.
		RungameStageConf.CharPlayer = new List<OtoChar>(AppDefine.UNIT_CARD_MAX_COUNT);
		for(int i = 0; i < AppDefine.UNIT_CARD_MAX_COUNT; ++i){
			var otoChar = ScriptableObject.CreateInstance<OtoChar>();
			var index = i + 1;
			if (UserUnitData.unitCardData.ContainsKey (index)) {
				// キャラの取得
				otoChar.SetSouls(UserUnitData.unitCardData[index].redParam, UserUnitData.unitCardData[index].blueParam, UserUnitData.unitCardData[index].yellowParam);
				otoChar.cardId = UserUnitData.unitCardData [index].cardId;
				otoChar.charaId = UserUnitData.unitCardData [index].mstCard.charactorId;
			}
			else {
				// デフォルトステータス
				otoChar.SetSouls(50, 50, 50);
			}
			RungameStageConf.CharPlayer.Add(otoChar);
		}
	}

	/// <summary>
	/// フィーバー発動ボイスを再生させるためにボイスデータを追加する
	/// </summary>
	private void GetLoadVoice()
	{
		var num = RungameStageConf.CharPlayer.Count;
		for (var idx = 0; idx < num; ++idx) {
			// Index idx stands for position idx+1, so only the entries at UNIT_CENTER_LEFT and
			// UNIT_CENTER_RIGHT get the voice.
			var isCenterChara = (idx + 1 == AppDefine.UNIT_CENTER_LEFT || idx + 1 == AppDefine.UNIT_CENTER_RIGHT);
			if (!isCenterChara) continue;

			var otoChar = RungameStageConf.CharPlayer[idx];
			var cardData = Cache.mst.card;
			// Empty slots keep the default cardId, so they get the voice only if that id is in the
			// master card table.
			if (cardData.ContainsKey(otoChar.cardId))
			{
				otoChar.normalSkillVoices.Add(Cache.mst.GetVoiceData(FEVER_VOICE_ID));
			}
		}
	}

	/// <summary>
	/// JSONファイルを取得する
	/// </summary>
	private void GetJsonFile(MstLiveData live)
	{
		string fileName = live.jsonFileName;
		var loader = new JsonAccess (fileName, (JsonAccess _access, EventSequence _sequence) => {
			// Stored before the callback runs, so the launcher chain that follows can read the
			// score.
			ExpandedMusicalScore = _sequence;
			// コールバックが設定されていたら呼び出す
			if (endCallBack != null) {
				// 準備が完了したら必要になりそうなリソースを先に取得して置く
				endCallBack ();
			}
		});
		AppMgrs.access.AccessSet (loader, Access.LOADER_TYPE.DownloadMusic);
	}

	/// <summary>
	/// センターキャラのSDプレハブを読み込む
	/// </summary>
	private void LoadRungameSDCharaPath(Action endCallBack = null) {
		RungameStageConf.charaAnimCtrl = Resources.Load<RuntimeAnimatorController>("Animator/SD/Rungame/chara_run");
		// Slot 0 is the left centre and slot 1 the right centre, matching the path order below.
		RungameStageConf.charactorAnimators = new SDCharaView[2];
		var path = new string [2] {
			UserUnitData.positionData [AppDefine.UNIT_CENTER_LEFT].userCard.costumeData.sdCharaPrefabPath,
			UserUnitData.positionData [AppDefine.UNIT_CENTER_RIGHT].userCard.costumeData.sdCharaPrefabPath
		};
		LoadSDChara (path, 0, endCallBack);
	}

	/// <summary>
	/// センターキャラのSDプレハブを読み込む(実処理)
	/// </summary>
	private void LoadSDChara(string[] paths, int idx, Action endCall)
	{
		// Each load's callback starts the next index, so loads run one after another; once idx
		// reaches paths.Length, endCall runs. A null result leaves its slot null, but the chain
		// continues.
		if (paths.Length > idx) {
			if (Cache.kvsOption.isAtractionSDCharaLiteModeOn) {
				// Lite mode swaps in the one-image animator and loads the same one-image prefab
				// for both slots, without using the path.
				RungameStageConf.charaAnimCtrl = Resources.Load<RuntimeAnimatorController>("Animator/SD/OneImg/charaOneImg");

				AppUtility.Load<SDCharaViewOneImage> ("Prefabs/Characters/SD/sd_one_image",
					(SDCharaViewOneImage _view) => {
						if (_view != null) {
							RungameStageConf.charactorAnimators[idx] = _view;
						}

						LoadSDChara(paths, idx + 1, endCall);
					}, Cache.CACHE_TYPE.PANEL);
			} else {
				AppUtility.Load<GameObject> (paths [idx],
					(GameObject prefab) => {
						if (prefab != null) {
							RungameStageConf.charactorAnimators [idx] = prefab.GetComponent<SDCharaView> ();
						}
						LoadSDChara (paths, idx + 1, endCall);
					}, Cache.CACHE_TYPE.PANEL);
			}
		} else {
			if (endCall != null) {
				endCall();
			}
		}
	}

	/// <summary>
	/// アトラクションのデータをBreakDataに書き込む
	/// </summary>
	public void SaveRungameData()
	{
		// Copies the current properties into the break data singleton and saves it; UserUnitData
		// must be set, and SpecificNum is stored as a plain int.
		RungameBreakData.instance.isAutoPlay = IsAutoPlay;
		RungameBreakData.instance.playedLive = LiveData;
		RungameBreakData.instance.userUnitId = UserUnitData.unitId;
		RungameBreakData.instance.saveToken = LiveToken;
		RungameBreakData.instance.spotId = SpotId;
		RungameBreakData.instance.atractionId = AtractionId;
		RungameBreakData.instance.specificNum = (int)SpecificNum;
		RungameBreakData.instance.Save();
	}

	/// <summary>
	/// ブレイクデータからアトラクション情報を復元する
	/// </summary>
	public bool LoadRungameInfoFromBreakData(RungameBreakData breakData)
	{
        // Set before any check, so it stays true even when this returns false; LiveData is also
        // already replaced in that case.
        IsRestoreGame = true;

		InitStageConf ();

		LiveData = breakData.playedLive;

		if (!Cache.user.unit.ContainsKey (breakData.userUnitId)) {
			return false;
		}

		UserUnitData = Cache.user.unit [breakData.userUnitId];
		// Unit and live come from the breakData argument, while the remaining values come from
		// RungameBreakData.instance.
		LiveToken = RungameBreakData.instance.saveToken;
		SpotId = RungameBreakData.instance.spotId;
		IsAutoPlay = RungameBreakData.instance.isAutoPlay;
		AtractionId = RungameBreakData.instance.atractionId;
		SpecificNum = RungameBreakData.instance.specificNum;

		// ResultData is only restored for the GAME_END state; otherwise it keeps its previous
		// value.
		if (breakData.breakState == RungameBreakData.BREAK_STATE.GAME_END) {
			// リザルト済みならデータを取得しておく
			ResultData = RungameBreakData.instance.stageResultInfo;
		}

		return true;
	}

	/// <summary>
	/// リソースのダウンロード
	/// </summary>
	public void ResourcesDownload(Action endCallback)
	{
		// Runs only the BGM and score part of the chain, skipping the resource download and SD
		// prefab loads; endCallback fires after the score JSON is loaded.
		GetMusicData (endCallback);
	}

	/// <summary>
	/// リズムゲームのリザルトデータを設定する
	/// </summary>
	public void SetRungameResultData(RungameContext result)
	{
		ResultData = result;
	}

    public void SetCriSeSheetName()
    {
        // The live's seResource is used when the master has an entry for the live and it is
        // non-empty; otherwise the default comes from GetLiveSeFileName(AtractionId).
        string seSheetName = string.Empty;
        var liveResourceData = Cache.mst.GetLiveResourceData(LiveData.liveId);
        if(liveResourceData == null)
        {
            seSheetName = DEFINE_FILE.MELTANIALAND.MUSIC.GetLiveSeFileName(AtractionId);
        }
        else
        {
            AppDebug.Log("LoadFrom.SeResource:" + liveResourceData.seResource, "Develop");
            if (string.IsNullOrEmpty(liveResourceData.seResource))
            {
                seSheetName = DEFINE_FILE.MELTANIALAND.MUSIC.GetLiveSeFileName(AtractionId);
            }
            else
            {
                seSheetName = liveResourceData.seResource;
            }
        }

        RungameStageConf.criSeSheetName = seSheetName;
    }
}
