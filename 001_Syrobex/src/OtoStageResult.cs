/*
 * Records the outcome of one rhythm-game play and builds the total from four score parts, with
 * Score equal to ScoreBase plus AddScoreSum. At stage end, SetComboData and SetItemData copy
 * judgement counts and picked-up items from an OtoGameContext, while SetTutorialItemData fills the
 * item list directly. CheckCheatData compares a masked log of score additions against ScoreBase +
 * AddScore and zeroes both on a mismatch, so Score read afterwards reflects the check. GetAppData
 * and LoadAppData use the same keys, so a suspended result can be restored; StageGivenUp,
 * StageType and NumEssentialNotes are not among those keys.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// リズムゲーム1回の結果。判定ごとの数、最大コンボ、スコアの内訳、ランク、取ったアイテム。
/// </summary>
public class OtoStageResult
{
	public bool StageGivenUp;
	public OtoStageConf.STAGE_TYPE StageType;
	public bool isAutoPlayMode;
	public AppDefine.LIVE_RANK resultGrade;

	/// <summary>スコアの内訳：ノーツの素点、それに上乗せした分、終了時のボーナス、イベントスキルの分</summary>
	public int ScoreBase;
	public int AddScore;
	public int ResultAddScore;
	public int BonusScoreByEventSkill;

	public bool IsFullCombo;
	public int NumMaxCombo;
	/// <summary>GREAT 以上（PERFECT, JUST_PERFECT を含む）の数</summary>
	public int NumGreatPerformance;
	public int NumGoodPerformance;
	public int NumBadPerformance;
	public int NumMissed;
	/// <summary>判定の対象になるノーツの数（ロングは始点と終点で2）</summary>
	public int NumEssentialNotes;

	public List<ObscuredInt> getItemList = new List<ObscuredInt>();
	public int NumEventItem;

	public bool isTuning
	{
		get { return StageType == OtoStageConf.STAGE_TYPE.TUNING; }
	}

	public int AddScoreSum
	{
		get { return AddScore + ResultAddScore + BonusScoreByEventSkill; }
	}

	public int Score
	{
		// For example, ScoreBase 80000 with AddScore 1200, ResultAddScore 300 and
		// BonusScoreByEventSkill 50 gives 80000 + 1550 = 81550.
		get { return ScoreBase + AddScoreSum; }
	}

	/// <summary>
	/// フルコンボで、すべて GREAT 以上
	/// </summary>
	public bool IsPerfectCombo
	{
		// The counts must match exactly, so a full combo with NumMaxCombo 500 but only 498
		// GREAT-or-better hits gives false.
		get { return IsFullCombo && NumMaxCombo == NumGreatPerformance; }
	}

	/// <summary>
	/// プレイ中の加点の記録（1回ごとに key との XOR）を足し合わせ、素点と上乗せ分の合計と合わなければ
	/// 書き換えられたものとして、その2つを 0 にする。
	/// </summary>
	public void CheckCheatData(int key, List<ObscuredInt> values)
	{
		// The sum is a long so adding many int entries cannot overflow, and the comparison below
		// widens ScoreBase + AddScore the same way.
		long sum = 0;
		foreach (ObscuredInt value in values)
		{
			// Each entry is unmasked by XOR with key; for example, key 5 and a stored 105
			// contribute 108. An empty list sums to 0, which passes only when both parts are 0.
			sum += (int)value ^ key;
		}
		if (sum != (long)ScoreBase + AddScore)
		{
			AppDebug.LogError("score check failed: log=" + sum + ", score=" + ((long)ScoreBase + AddScore));
			ScoreBase = 0;
			AddScore = 0;
		}
	}

	public void SetComboData(OtoGameContext c)
	{
		NumMaxCombo = c.MaxComboCount;
		NumGreatPerformance = c.NumJustPerfectPerformance + c.NumPerfectPerformance + c.NumGreatPerformance;
		NumGoodPerformance = c.NumGoodPerformance;
		NumBadPerformance = c.NumBadPerformance;
		NumMissed = c.NumMissed;
	}

	public void SetItemData(OtoGameContext c)
	{
		// Copies the context's list, so later changes to that list do not alter this result.
		getItemList = new List<ObscuredInt>(c.getItemList);
		NumEventItem = c.getEventItemCount;
	}

	/// <summary>
	/// チュートリアルでは、落としたアイテムをすべて取ったことにする
	/// </summary>
	public void SetTutorialItemData(List<int> dropItemIndexs)
	{
		// Each int converts to ObscuredInt on Add; NumEventItem is left as it was.
		getItemList = new List<ObscuredInt>();
		foreach (int index in dropItemIndexs)
		{
			getItemList.Add(index);
		}
	}

	/// <summary>
	/// 中断データに保存する内容（リザルトが表示する値）。LoadAppData と同じキー
	/// </summary>
	public AppData GetAppData()
	{
		TreeData td = TreeData.Map;
		td["is_auto_play_mode"] = isAutoPlayMode;
		td["result_grade"] = (int)resultGrade;
		td["score_base"] = ScoreBase;
		td["add_score"] = AddScore;
		td["result_add_score"] = ResultAddScore;
		td["bonus_score_by_event_skill"] = BonusScoreByEventSkill;
		td["is_full_combo"] = IsFullCombo;
		td["num_max_combo"] = NumMaxCombo;
		td["num_great_performance"] = NumGreatPerformance;
		td["num_good_performance"] = NumGoodPerformance;
		td["num_bad_performance"] = NumBadPerformance;
		td["num_missed"] = NumMissed;
		TreeData items = TreeData.Array;
		foreach (ObscuredInt item in getItemList)
		{
			items.AddArray((int)item);
		}
		td["get_item_list"] = items;
		td["num_event_item"] = NumEventItem;
		return td;
	}

	/// <summary>
	/// 中断データに保存した内容から戻す
	/// </summary>
	public void LoadAppData(AppData data)
	{
		isAutoPlayMode = (bool)data["is_auto_play_mode"];
		resultGrade = (AppDefine.LIVE_RANK)(int)data["result_grade"];
		ScoreBase = (int)data["score_base"];
		AddScore = (int)data["add_score"];
		ResultAddScore = (int)data["result_add_score"];
		BonusScoreByEventSkill = (int)data["bonus_score_by_event_skill"];
		IsFullCombo = (bool)data["is_full_combo"];
		NumMaxCombo = (int)data["num_max_combo"];
		NumGreatPerformance = (int)data["num_great_performance"];
		NumGoodPerformance = (int)data["num_good_performance"];
		NumBadPerformance = (int)data["num_bad_performance"];
		NumMissed = (int)data["num_missed"];
		// The list is rebuilt, so earlier items are dropped; each cast expects the key written by
		// GetAppData to be present.
		getItemList = new List<ObscuredInt>();
		foreach (AppData item in data["get_item_list"])
		{
			getItemList.Add((int)item);
		}
		NumEventItem = (int)data["num_event_item"];
	}
}
