/*
 * Holds one studio character set: the placed characters as CharaSet entries, plus a parallel list
 * of their character ids. Every method that changes one list changes the other in step. UpdateData
 * replaces both lists from the "assign" data, and CopyAssignCharaData copies another set's entries
 * as new objects. AddCharaSet adds one character or re-places one already present, and
 * RemoveAssginCharaData empties the set.
 */
using System.Collections.Generic;

public class UserStudioCharaSet
{
	public int charaSetNo;
	public string setName = string.Empty;
	public List<CharaSet> assingCharaList = new List<CharaSet>();
	public List<int> assingChraIdList = new List<int>();

	public UserStudioCharaSet()
	{
	}

	public void UpdateData(AppData appData)
	{
		// These keys are read through the indexer, so they must be present; "assign" is optional.
		this.charaSetNo = (int)appData ["chara_set_no"];
		this.setName = (string)appData ["name"];

		this.assingCharaList.Clear ();
		this.assingChraIdList.Clear ();
		if (appData.ContainsKey ("assign")) {
			foreach (AppData wk in appData["assign"]) {
				var newData = new CharaSet (wk);
				this.assingCharaList.Add (newData);
				this.assingChraIdList.Add (newData.charaId);
			}
		}
	}

	public void CopyAssignCharaData(UserStudioCharaSet charaSetData)
	{
		this.assingCharaList.Clear ();
		this.assingChraIdList.Clear ();

		// New CharaSet objects are made, so later edits to this set's entries leave the source set
		// untouched.
		foreach (var charaSet in charaSetData.assingCharaList) {
			CharaSet newData = new CharaSet (charaSet.assignNo, charaSet.charaId, charaSet.costumeId, charaSet.motionId);
			this.assingCharaList.Add (newData);
			this.assingChraIdList.Add (newData.charaId);
		}
	}

	public void RemoveAssginCharaData()
	{
		this.assingCharaList.Clear ();
		this.assingChraIdList.Clear ();
	}

	/// <summary>
	/// キャラセットを追加する(既存のキャラがいた場合は入れ替えるので現在配置しているIDを指定すると入れ替え、無い場合は配置キャラ数+1の位置に入る
	/// </summary>
	public void AddCharaSet(int charaId, int costumeId=0, int motionId=0)
	{
		// 現在の最大の配置数＋１置場所になるが、入れ替え場合は入れ替え場所の既存のキャラの位置に変更する
		int no = this.assingCharaList.Count + 1;

		// A character already placed keeps its assignNo but moves to the end of both lists. With
		// three characters placed, re-adding the one at assignNo 2 gives it assignNo 2 again,
		// while a new character gets assignNo 4.
		for (int i = 0; i < this.assingCharaList.Count; i++)
		{
			if (this.assingCharaList[i].charaId == charaId)
			{
				no = this.assingCharaList[i].assignNo;
				this.assingCharaList.RemoveAt(i);
				// List.Remove takes out only the first matching id, which keeps the id list the
				// same length as the entry list.
				this.assingChraIdList.Remove(charaId);
				break;
			}
		}

		CharaSet newCharaSet = new CharaSet(no, charaId, costumeId, motionId);

		this.assingCharaList.Add(newCharaSet);
		this.assingChraIdList.Add(charaId);
	}

	#region -- 内部データ

	public class CharaSet
	{
		public int assignNo;
		public int charaId;
		public int costumeId;
		public int motionId;

		public CharaSet(AppData appData)
		{
			this.assignNo = (int)appData["assign_no"];
			this.charaId = (int)appData ["chara_id"];
			this.costumeId = (int)appData ["costume_item_id"];
			this.motionId = (int)appData ["motion_id"];
		}

		public CharaSet(int _no, int _charaId, int _costumeId, int _motionId)
		{
			this.assignNo = _no;
			this.charaId = _charaId;
			this.costumeId = _costumeId;
			this.motionId = _motionId;
		}

		/// <summary>
		/// Looks up the costume master data in Cache.mst on each access.
		/// </summary>
		public MstCostumeData costume {
			get {
				return Cache.mst.GetCostumeData(this.costumeId);
			}
		}

	}

	#endregion -- 内部データ
}
