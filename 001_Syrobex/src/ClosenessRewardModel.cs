/*
 * Turns a server array of closeness reward entries into per-character rewards, with items and side
 * stories kept in separate dictionaries keyed by character id. When several entries share a
 * character id in one map, they are merged into the first Reward stored there: its closeness list
 * grows by one value per extra entry, and its item or story list is extended. Two id lists record
 * characters in the order they first appeared. Callers read the head of a list and then drop it
 * with the Remove methods, while the has properties report whether any character is still waiting.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Groups reward entries per character, once for item rewards and once for side-story rewards; one
/// entry with both keys lands in both maps, each as its own Reward object.
/// </summary>
public class ClosenessRewardModel{

	public ClosenessRewardModel(AppData rewards){

		closenessItemRewards = new Dictionary<int, Reward>();
		closenessSideStoryRewards = new Dictionary<int, Reward>();
		itemCharaIds = new List<int>();
		sideStoryCharaIds = new List<int>();

		Reward reward;
		foreach (AppData data in rewards.getArray) {

			//reward を取ってくる
			reward = new Reward (data);

			//itemの設定
			if (data.ContainsKey ("items")) {

				if (closenessItemRewards.ContainsKey (reward.charaId)) {

					// Merging needs a closeness value in the new entry. If that entry had no
					// closeness key, its list is empty and First() throws
					// InvalidOperationException.
					closenessItemRewards [reward.charaId].AddCloseness (reward.closeness.First ());
					closenessItemRewards [reward.charaId].AddRangeItems (reward.items);

				} else {

					// The first entry for a character becomes the stored Reward itself, so later
					// merges change that object in place.
					closenessItemRewards.Add (reward.charaId, reward);
					itemCharaIds.Add (reward.charaId);			
				}
			}

			//サイドストーリーの設定
			if (data.ContainsKey ("side_story_ids")) {

				if (closenessSideStoryRewards.ContainsKey (reward.charaId)) {

					closenessSideStoryRewards [reward.charaId].AddCloseness (reward.closeness.First ());
					closenessSideStoryRewards [reward.charaId].AddRangeStories (reward.sideStoryIds);

				} else {

					// A Reward of its own, so that merges into either map leave the other map's object alone.
					closenessSideStoryRewards.Add (reward.charaId, new Reward (data));			
					sideStoryCharaIds.Add (reward.charaId);
				}
			}					
		}
	}
		
	public Dictionary<int, Reward> closenessItemRewards { get; private set; }
	public Dictionary<int, Reward> closenessSideStoryRewards { get; private set; }
	/// <summary>
	/// Ids stay in first-seen order. Removing an id from these lists never removes anything from
	/// the dictionaries.
	/// </summary>
	public List<int> itemCharaIds { get; private set; }
	public List<int> sideStoryCharaIds { get; private set; }

	/// <summary>
	/// item報酬があるかどうか
	/// </summary>
	public bool hasRewardItem{ 

		get{ 

			// Counts pending ids, not dictionary entries. It becomes false once every id has been
			// removed, even though the rewards can still be fetched.
			return itemCharaIds.Count > 0;
		}
	}

	/// <summary>
	/// サイドストーリー報酬があるかどうか
	/// </summary>
	public bool hasSideStory{ 

		get{ 

			return sideStoryCharaIds.Count > 0;
		}
	}
		
	//指定されたcharaIdのアイテムリストを返す
	public List<GetItemData> GetItemDatas(int charaId){

		// Returns the stored list itself, so a caller's changes alter the model. An unknown
		// character gives null, not an empty list.
		return closenessItemRewards.ContainsKey (charaId) ? closenessItemRewards[charaId].items : null;
	}

	//すべてのアイテムを返す
	public List<GetItemData> GetAllItemDatas(){

		List<GetItemData> list = new List<GetItemData> ();

		// Order follows dictionary enumeration, not itemCharaIds.
		foreach (var reward in closenessItemRewards.Values) {

			list.AddRange (reward.items);
		}

		return list;
	}

	//itemから獲得させられる最大のクローズ値を返す
	public int GetMaClosenessFromItem(int charaId){

		// Uses Max, not the last value: merged closeness 300 then 150 returns 300. A character
		// with no item reward gives 0.
		return	closenessItemRewards.ContainsKey (charaId) ? closenessItemRewards [charaId].closeness.Max () : 0;		
	}



	//指定されたcharaIdのサイドストーリーのリストを返す
	public List<int> GetSideStoryIds(int charaId){

		return closenessSideStoryRewards.ContainsKey (charaId) ? closenessSideStoryRewards[charaId].sideStoryIds : null;
	}

	//すべてのサイドストーリーを返す
	public List<int> GetAllSideStoryIds(){

		List<int> list = new List<int> ();

		foreach (var reward in closenessSideStoryRewards.Values) {

			list.AddRange (reward.sideStoryIds);
		}

		return list;
	}

	public int GetMaxClosenessFromSideStory(int charaId){

		return closenessSideStoryRewards.ContainsKey(charaId) ? closenessSideStoryRewards [charaId].closeness.Max () : 0;
	}



	//消化されたcharaのremove
	public void RemoveItemCharaId(){
		// Drops the head of the list and throws ArgumentOutOfRangeException when the list is
		// already empty.
		itemCharaIds.RemoveAt (0);
	}

	//消化されたcharaの削除
	public void RemoveSideStoryCharaId(){
		// Same head-first removal as for items, and it throws the same way on an empty list.
		sideStoryCharaIds.RemoveAt (0);
	}		




	/// <summary>
	/// 報酬用class
	/// </summary>
	public class Reward{
		
		public Reward(AppData appData){		

			items = new List<GetItemData>();
			sideStoryIds = new List<int>();
			closeness = new List<int> ();

			// Without chara_id, charaId stays 0 and charaData is never looked up.
			if (appData.ContainsKey ("chara_id")) {
			
				charaId = (int)appData ["chara_id"];
				charaData = Cache.mst.GetCharaData(charaId);
			}

			if (appData.ContainsKey ("closeness")) {
			
				closeness.Add ((int)appData ["closeness"]);
			}
		
			if (appData.ContainsKey ("items")) {

				foreach (AppData tempData in appData["items"].getArray) {

					items.Add (new GetItemData (tempData));
				}
			}

			if (appData.ContainsKey ("side_story_ids")) {
			
				foreach (AppData tempData in appData["side_story_ids"].getArray) {
					sideStoryIds.Add ((int)tempData);
				}
			}
		}
		
		public int charaId { get; private set; }
		public MstCharaData charaData { get; private set; }
		public List<int> closeness { get; private set; }
		public List<GetItemData> items { get; private set; }
		public List<int> sideStoryIds { get; private set; }
		/// <summary>
		/// Reads the last merged value, so 150 merged after 300 gives 2. With no closeness values
		/// at all, Last() throws.
		/// </summary>
		public int displayCloseness{ get { return closeness.Last () / 100 + 1; } } //表示するクローズ値は取得した値を100で割って整数に直して1足す		

		//クローズ値の追加
		public void AddCloseness(int closeness){
		
			this.closeness.Add (closeness);
		}

		//アイテムの追加
		public void AddRangeItems( List<GetItemData> items ){
			this.items.AddRange (items);
		}

		//サイドストーリーの追加
		public void AddRangeStories(List<int> ids ){

			sideStoryIds.AddRange (ids);
		}
	}
}
