/*
 * Plays the ADV scene of every dormitory side story a visitor brings, then spends one unit of the
 * used item on the server and restores the header. The constructor builds the default background
 * name and unlocks input. Execute is a coroutine. It takes one ADV entry per side story from
 * GetPlayADVList and parses each file id into a scene id. It then fades out, starts playback and
 * fades in once loading ends, then waits for FinishAdv to set isFinished. The same flag is then
 * reused to wait for the spend request, before the viewer is closed, the callback runs and the
 * screen fades back in.
 */
using System;
using System.Collections;
using System.Collections.Generic;

// 宿舎SkitCommand-ADV汎用(訪問者)
public class SkitADVGeneralVisitorCommand : ISkitCommand
{
    // ADV再生の情報
    List<MstSideStoryDormitoryData> dataList = null;
    // 現在の部屋
    ApartmentRoomView roomView = null;
    // 処理が終わったか
    bool isFinished = false;
    // ADVフレームで切り替えたいときにコールバック呼ぶように
    System.Action callback = null;
    // 背景
    string defaultBgImage = string.Empty;
    // 消費するアイテムID
    int useItemId = 0;

    // コンストラクタ
    public SkitADVGeneralVisitorCommand( List<MstSideStoryDormitoryData> _data, int _useItemId, ApartmentRoomView _room,Action cb = null )
    {
        this.dataList = _data;
        this.roomView = _room;
        this.callback = cb;
        this.useItemId = _useItemId;

        // A background is set only when a room is given with a positive interior resource id;
        // otherwise defaultBgImage stays empty.
        if (null != this.roomView && 0 < this.roomView.InteriorResourceId)
        {
            var format = DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.INTERIOR_ADV];
            var resourceId = this.roomView.InteriorResourceId;
            if(this.roomView is ApartmentShareRoomView)
            {
                // Share rooms use an offset id, so an interior resource id of 5 fills the format
                // as 1005.
                resourceId += 1000;
            }
            this.defaultBgImage = String.Format(format, resourceId);
        }
		// Execute calls LockInput(true) on each early exit and after creating the viewer, so the
		// two calls bracket the command.
		AppManager.LockInput (false);
    }
    
    // 汎用皆無パラメータ
    public void SetData(params object[] args)
    {

    }
    
	// 実行
	public IEnumerator Execute()
    {
		AppDebug.Log("SkitADVGeneralVisitorCommand.Execute","Develop");

		// 汎用訪問者はなし！
		if(dataList == null || dataList.Count == 0)
		{
			// With no visitor data, or no playable ADV, the command ends at once, with no fade and
			// no item spend.
			AppManager.LockInput(true);
			yield break;
		}

		// Only the first ADV entry of each side story is used, and stories without entries drop
		// out.
		List<MstSideStoryADVData> advList = GetPlayADVList(dataList);
		if(advList == null || advList.Count == 0)
		{
			AppManager.LockInput(true);
			yield break;
		}
		AppDebug.Log("advList:"+advList.Count,"Develop");

		List<int> sceneIds = new List<int>();
		foreach(MstSideStoryADVData advdata in advList)
		{
			int sceneId=0;
			AppDebug.Log("tryParse:" + advdata.advFileId,"Develop");

			// If any advFileId is not an integer, the whole command stops before any fade, even
			// when earlier ids parsed.
			if (!int.TryParse(advdata.advFileId, out sceneId))
			{
				AppManager.LockInput(true);
				yield break;
			}
			sceneIds.Add(sceneId);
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
		// isFinished starts true so that the wait below passes at once when playback is not
		// started; it becomes false only once Play is about to be called.
		isFinished = true;
		if (null != viewer && 0<sceneIds.Count)
		{
			isFinished = false;
			// タイトルはいらない！
			viewer.SkipTitle = true;
			
			bool isDownloadEnd = false;
			// The first callback only reports that loading ended, and FinishAdv reports the end of
			// playback. The fade-in therefore waits for loading, and the scene is visible while it
			// plays.
			viewer.Play(sceneIds, 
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
		
		while (isFinished == false)
		{
			yield return null;
		}
		// The flag is cleared and reused for the spend request; the response callback sets it true
		// whatever the result.
		isFinished = false;
		// ここでアイテム減らすAPI
		var request = new Dictionary<object, object> 
		{ 
			{ "item_id", this.useItemId },
			{ "num",     1 },
			{ "charaId", roomView.CurrentResident.charaId},
			{ "room_no",  roomView.RoomNumber},
		};
		// roomView and its CurrentResident are read for the request, so this step needs a room
		// with a resident.
		ApiAccessRapper api = new ApiAccessRapper();
		api.RequestApiAccess("item/commItem/spend", request, (access, adat) => {
			isFinished = true; 
		});
		while (isFinished == false)
		{
			yield return null;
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
			// The callback clears the local viewer, which releases the wait loop below.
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
		scene.headerCtrl.ActivateHeader(true);
		scene.headerCtrl.ActivateBackButton(true);
		
		if (this.callback != null)
        {
			// The callback runs while the screen is still faded out, before the final fade-in.
			this.callback();
		}

		fade.FadeIn();
		while (fade.IsFading) 
		{
			yield return null;
		}
	}
	
	// ADVが終わった
	private void FinishAdv(AdventureViewer viewer)
    {
		this.isFinished = true;
	}

	/// <summary>
	/// 再生できるADV情報を取り出す
	/// </summary>
	/// <returns>MstSideStoryADVDataのリスト</returns>
	/// <param name="sideStories">サイドストーリー情報</param>
	private List<MstSideStoryADVData> GetPlayADVList( List<MstSideStoryDormitoryData> sideStories)
	{
		// Keeps the order of sideStories and takes only index 0 of each ADV list. For example,
		// stories with 3 and 0 entries give a one-element result.
		List<MstSideStoryADVData> ret = new List<MstSideStoryADVData>();
		foreach(MstSideStoryDormitoryData data in sideStories)
		{
			List<MstSideStoryADVData> list = Cache.mst.GetSideStoryADVDataList(data.sideStoryId);
			// とりあえず0番だけ
			AppDebug.Log("GetPlayADVList:" + data.sideStoryId + "->" + list.Count,"Develop");
			if (0<list.Count)
			{
				ret.Add(list[0]);
			}
		}
		return ret;
	}
}
