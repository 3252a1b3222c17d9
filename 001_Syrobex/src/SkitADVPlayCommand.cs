/*
 * Plays one side story's ADV scene, either in a dormitory room or for a closeness story, then
 * claims its rewards and shows them in a result panel. The first constructor builds from dormitory
 * data and a room. The second builds from side-story data and a background id, with no room. Both
 * set the background name and unlock input. Execute picks the ADV entry with GetPlayADVData,
 * parses its file id into sceneId, fades out, plays and waits for FinishAdv. It calls
 * RequestResultApi when an item was used or isFirst was given. It then closes the viewer, loads
 * ApartmentResultPanel if any reward came back, restores the header, runs the callback and fades
 * in.
 */
using System;
using System.Collections;
using System.Collections.Generic;

// 宿舎SkitCommand-ADV再生
public class SkitADVPlayCommand : ISkitCommand
{
    // ADV再生の情報
    private MstSideStoryDormitoryData data = null;
	// しがらみ新ストーリー用。サイドストーリー情報
	private MstSideStoryData sideStoryData = null;
    // 再生に使ったアイテムID
    private int useItemId = 0;
    // 現在の部屋
    private ApartmentRoomView roomView = null;
    // 処理が終わったか
    private bool isFinished = false;
    // ADVフレームで切り替えたいときにコールバック呼ぶように
    System.Action callback = null;
    // ADVシーンID
	private int sceneId = 0;

	// しがらみシナリオの表示判定はscenario/start APIで行うので、initdataを少し待つように修正
	private bool isClosenessStoryFirstRead = false;

	private string defaultBgImage = string.Empty;

	// コンストラクタ
	public SkitADVPlayCommand( MstSideStoryDormitoryData _data, int _useItemId, ApartmentRoomView _room, Action cb = null )
    {
        this.data = _data;
		// The side story is looked up from the dormitory entry's id, and Execute stops early when
		// none is found.
		this.sideStoryData = Cache.mst.GetSideStory(this.data.sideStoryId);
		this.useItemId = _useItemId;
        this.roomView = _room;
        this.callback = cb;

        var format = DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.INTERIOR_ADV];
        // Without a room with a positive interior id the background uses id 1. A share room adds
        // 1000, so interior 7 becomes 1007.
        var resourceId = 1;
        if (null != roomView && 0 < this.roomView.InteriorResourceId)
        {
            resourceId = this.roomView.InteriorResourceId;
            if (this.roomView is ApartmentShareRoomView)
            {
                resourceId += 1000;
            }
        }
        this.defaultBgImage = String.Format(format, resourceId);

		AppManager.LockInput (false);
	}
	
	// コンストラクタ
	public SkitADVPlayCommand( MstSideStoryData _data, int _useItemId, int id, bool isFirst, Action cb = null )
	{
		// This path leaves data null, so Convert changes nothing and no side story is removed
		// after the result. id goes straight into the background format.
		this.sideStoryData = _data;
		this.useItemId = _useItemId;
		this.roomView = null;
		this.callback = cb;
		this.isClosenessStoryFirstRead = isFirst;

		var format = DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.INTERIOR_ADV];
		this.defaultBgImage = String.Format(format, id);

		AppManager.LockInput (false);
	}
	
    // 汎用皆無パラメータ
    public void SetData(params object[] args)
    {

    }
    
	// 実行
	public IEnumerator Execute()
    {
		if(this.sideStoryData == null)
		{
			AppManager.LockInput(true);
			yield break;
		}
		
		MstSideStoryADVData advData = GetPlayADVData(this.sideStoryData);
		if(advData == null)
		{
			AppManager.LockInput(true);
			yield break;
		}

		// sceneId is kept in a field because Convert hands it back to the viewer.
		if (!int.TryParse(advData.advFileId, out this.sceneId))
		{
			AppManager.LockInput(true);
			yield break;
		}
		
		// シーン切替
		Syrobex.FadeBase fade = ContentsBehaviour<Syrobex.PageManager>.Instance.CreateFade(2);
		fade.FadeOut ();
		while (fade.IsFading) 
		{
			yield return null;
		}
		
		// 開発再生
		AdventureViewer viewer = ADVManager.CreateADVView (true);
		viewer.Init (AppTextData.GetText ("Common", 5002)); // テキストデータはとりあえず、冒険再生で
		AppManager.LockInput (true);
		// A scene id of 0 or less skips playback. isFinished then stays true so the wait passes at
		// once, but the result request may still run.
		this.isFinished = true;
		if (null != viewer && 0<sceneId)
		{
			this.isFinished = false;
            if (this.useItemId == 0)
            {
                // 利用アイテムが存在しない場合は、初期化データにエピソードのキャラクターが存在しない場合があるため、指定のものに置換する
                viewer.advFileMgr.convertAction = this.Convert;
            }
            // タイトルはいらない！
			viewer.SkipTitle = true;
			
			bool isDownloadEnd = false;
			viewer.Play(this.sceneId, 
			            () => 
			            {
							isDownloadEnd = true;
						}, 
			            FinishAdv, 
						null, 
						null,
                        this.defaultBgImage);

			while(isDownloadEnd == false)
			{
				yield return null;
			}
			
			fade.FadeIn();
			while (fade.IsFading)
			{
				yield return null;
			}
		}
		
		while (this.isFinished == false)
		{
			yield return null;
		}

		// Both are filled only by the API callback and stay null when the request is skipped or
		// the response has no action.
		AppData reward = null;
		ClosenessRewardModalManager closenessManager = null;
		// 報酬が0でも感謝の気持ち及びしがらみ報酬は表示するので、reward中身確認必須
		// useItemId==0のときはAPI通信、リトライせずスキップ
		if (0 != this.useItemId || isClosenessStoryFirstRead )
		{
			// The request also runs for a first read of a closeness story with item id 0; in all
			// other id-0 cases no rewards are shown.
			this.isFinished = false;
			// API通信して報酬受け取るよ
			this.RequestResultApi(this.sideStoryData, advData, this.useItemId, (access, adat) =>
			{
				// A response without action leaves both reward holders null, yet isFinished is
				// still set so the wait ends.
				if (adat != null && adat.ContainsKey("action"))
				{
					AppData action = adat["action"];
					if (action.ContainsKey("reward"))
					{
						reward = action["reward"];
					}
					if (action.ContainsKey("closeness_rewards"))
					{
						closenessManager = new ClosenessRewardModalManager(action["closeness_rewards"]);
					}

					// ループしないストーリーは削除する
					if (data != null && !data.isLoop)
					{
						// Only the dormitory constructor sets data, so only that path can remove a
						// story, and only a non-looping one.
						ContentsBehaviour<ApartmentManager>.Instance.RemoveSideStory(this.data.charaId, this.data.sideStoryId);
					}
				}


				this.isFinished = true;
			});

			while (this.isFinished == false)
			{
				yield return null;
			}
		}

		// シーン切替
		fade.FadeOut();
		while (fade.IsFading)
		{
			yield return null;
		}

		// 開発再生
		if (viewer != null)
		{
			viewer.EndAdventureView(() => 
			{
				viewer = null;
			});
		}
		
		while (null != viewer)
		{
			yield return null;
		}
		
		// ヘッダーバックボタン復活しゅうううう
		AppScene scene = AppSceneManager.CurrentScene<AppScene>();

		// rewardList gets at most one entry, the first element of reward.sidestory.
		// rankUpRewardList gets one entry per element of dormitory_rank_up.
		List<GetItemListApiData> rewardList = new List<GetItemListApiData>();
		List<GetItemListApiData> rankUpRewardList = new List<GetItemListApiData>();

		// sideStory取得行動報酬
		if (null != reward && reward.ContainsKey("sidestory"))
		{
			AppData sidestory = reward["sidestory"];
			rewardList.Add (new GetItemListApiData (sidestory[0], rewardList));
		}
		// 宿舎ランクアップによる報酬
		if (reward != null && reward.ContainsKey("dormitory_rank_up"))
		{
			AppData dormitoryRankUpReward = reward["dormitory_rank_up"];
			foreach(AppData convReward in dormitoryRankUpReward.getArray)
			{
				rankUpRewardList.Add(new GetItemListApiData(convReward, rankUpRewardList));
			}
		}

		// 報酬が何かあればモーダル表示して待つゾ
		if(0<rewardList.Count || 0<rankUpRewardList.Count || closenessManager!=null)
		{
			// A reward with neither key and no closeness data skips the panel entirely and goes
			// straight to the header restore.
			bool isLoad = false;
			ApartmentResultPanelController ctrl = null;
			PrefabBehaviour.Load<ApartmentResultPanelController>("Prefabs/Apartment/Pages/ApartmentResultPanel",scene.mainCanvas.transform,(_ctrl) =>
			                                                     {
				isLoad = true;
				ctrl = _ctrl;
				// The panel gets the raw reward data and the room, which is null on the closeness
				// path.
				ctrl.SetData(new ApartmentResultPanelController.ReciveData(sideStoryData, advData, roomView, reward, closenessManager));
				ctrl.ViewWillApper();
			}, Cache.CACHE_TYPE.PANEL);
			while(isLoad==false)
			{
				yield return null;
			}

			// The panel is filled before the fade-in so it is ready when it appears; NextStep then
			// drives it until IsFinish.
			fade.FadeIn();
			while (fade.IsFading)
			{
				yield return null;
			}
			if(null != ctrl)
			{
				ctrl.NextStep();
				while (ctrl.IsFinish == false)
				{
					yield return null;
				}
			}

			fade.FadeOut();
			while (fade.IsFading)
			{
				yield return null;
			}

			// The panel is destroyed behind the fade-out, and the wait ensures it is gone before
			// the header returns.
			bool isDestroy = false;
			ctrl.ViewWillDestroy((behaviour)=>{
				isDestroy = true;
			});
			while(isDestroy==false)
			{
				yield return null;
			}
		}
		scene.headerCtrl.ActivateHeader(true);
		scene.headerCtrl.ActivateBackButton(true);

		if (this.callback != null)
        {
			this.callback();
		}
		fade.FadeIn();
		while (fade.IsFading) 
		{
			yield return null;
		}
	}

	// 報酬取得&二段階解放情報の送信
	protected virtual void RequestResultApi(MstSideStoryData story, MstSideStoryADVData advData, int itemId, Action<ServerAccess, AppData> successedAction)
	{
		// しがらみ新ストーリー用には、対応テーブルが存在しないので、アイテムIDは0
		MstSideStoryDormitoryData dormitoryAdvData =  Cache.mst.GetSideStoryDormitory(story.sideStoryId);
		// The item id sent is looked up from the dormitory table by side story id, 0 when no entry
		// exists, and always with a count of 1.
		int sideStoryItemId = (dormitoryAdvData!=null?dormitoryAdvData.useItemId:0);
		Dictionary<object, object> request =  new Dictionary<object, object> {
			{ "side_story_id", sideStoryData.sideStoryId},
			{ "adv_no", advData.advNo},
			{ "item_id", sideStoryItemId },
			{ "num", 1 }
		};

		ApiAccessRapper api = new ApiAccessRapper();
		// Execute reads action.reward and action.closeness_rewards from the response passed to
		// successedAction.
		api.RequestApiAccess("sideStory/result", request, successedAction);
	}
	
	// ADVが終わった
	private void FinishAdv(AdventureViewer viewer)
    {
		this.isFinished = true;
	}

	/// <summary>
	/// 再生できるADV情報を取り出す
	/// しがらみシナリオ用に作成
	/// 再生条件を満たしていない場合は、最初のシナリオでよい。
	/// </summary>
	/// <returns>MstSideStoryADVData</returns>
	/// <param name="data">サイドストーリー情報</param>
	private MstSideStoryADVData GetPlayADVData(MstSideStoryData data)
	{
		// Starts from entry 0. With two or more entries it scans the rest in order and keeps the
		// last one whose paramValue is below the character's intimacy. For example, paramValues 0,
		// 10, 20 with intimacy 15 give entry 1, while intimacy 10 keeps entry 0 because the
		// comparison is strict.
		List<MstSideStoryADVData> list = Cache.mst.GetSideStoryADVDataList(data.sideStoryId);
		if(0<list.Count)
		{
			//とりあえず0番でぬっておく
			MstSideStoryADVData advData = list[0];
			// 2つ以上、切り替わるケースが出来た場合は功績値の条件+キャラごと出現の確認する

			// MEMO:絆は重複しないと明言されている
			if(2<=list.Count)
			{
				int charaId = GetCharaId(data);
				UserCharaData userChara = Cache.user.GetUserChara(charaId);
				// 0番の次の番号からスタート（取り出し逆にするスマート！）
				for (int i = 1, imax = list.Count; i < imax; i++)
				{
					// 絆値によるフラグが必要
					if(userChara.intimacy > list[i].paramValue)
					{
						advData = list[i];
					}
				}
			}

			return advData;
		}

		// 見つからないことあるので、[LogWarning]
		AppDebug.LogWarning("再生可能なシナリオがありません ADVGroupId=" + data.sideStoryId, "Develop");
		// Null makes Execute stop after LockInput(true).
		return null;
	}

	// SideStoryの情報からCharaIdを取得する。対象がいない場合は-1を返却
	private int GetCharaId(MstSideStoryData data)
	{
		// 宿舎
		MstSideStoryDormitoryData dormitoryData = Cache.mst.GetSideStoryDormitory(data.sideStoryId);
		if (dormitoryData != null)
		{
			// The dormitory table wins when both tables hold the id; -1 means neither does.
			return dormitoryData.charaId;
		}
		
		// しがらみ
		MstSideStoryClosenessData closenessData = Cache.mst.GetStoryClosenessData(data.sideStoryId);
		if (closenessData != null)
		{
			return closenessData.charaId;
		}
		
		// 見つからないことは基本的にないので[LogWarning]
		AppDebug.LogWarning("m_side_sotry.side_story_id : " + data.sideStoryId + "に対応するchara_idがありません。", "Develop");
		return -1;
	}

    /// <summary>
    /// ADV再生情報はリソースIDのみなので、それで値を置換する
    /// </summary>
    /// <returns>再生するシーンIDを返却する</returns>
    /// <param name="dic">ADVシーケンス情報</param>
    private int Convert(IDictionary<int, MstAdvSequenceData> dic)
    {
        // userのcharaからnounのに入れ替える
        if (null != this.data)
        {
            // Every sequence entry whose character matches the dormitory character gets the
            // costume item's resource id; other characters keep theirs.
            MstItemData itemData = Cache.mst.GetItemData(this.data.costumeId);
            if (null != itemData)
            {
                foreach (var kv in dic)
                {
                    if (this.data.charaId == kv.Value.charaId)
                    {
                        kv.Value.costumeResourceId = itemData.resourceId;
                    }
                }
            }
        }
        // The scene id is returned whether or not anything was changed.
        return this.sceneId;
    }
}
