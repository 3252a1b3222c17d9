/*
 * Holds the running results of one play: timing and outcome flags, score parts, combo, counts per
 * grade and item tallies. Most counters are CodeStage anti-cheat obscured values, which keep the
 * number encoded in memory. ResetContext must be called before a play, because getItemList has no
 * initializer and stays null until then.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
/**
 * Note any global vars like score and pair info here for quick updates.
 */
public class OtoGameContext
{
	public int Time;
	public bool IsFinished;
	public bool IsOver;
	public bool IsLost;
	public bool IsWon;

	public ObscuredInt Score;              // スコア
	public ObscuredInt flatScore;
	public ObscuredInt addScore;
	public ObscuredInt bonusScore;         // ステージボーナス

	public ObscuredInt ComboCount;          // コンボ数
	public ObscuredInt MaxComboCount;       // 最大コンボ数

	public ObscuredInt NumJustPerfectPerformance;  // Just Perfect数
	public ObscuredInt NumPerfectPerformance;      // Perfect数
	public ObscuredInt NumGreatPerformance;        // Great数
	public ObscuredInt NumGoodPerformance;         // Good数
	public ObscuredInt NumBadPerformance;          // Bad数
	public ObscuredInt NumMissed;                  // Miss数
	public ObscuredInt NumIgnored;                 // Ignore数

	public ObscuredBool IsFullCombo;

	/// <summary>
	/// A reset replaces this with a new list, so a reference kept from an earlier play still holds
	/// the old items.
	/// </summary>
	public List<ObscuredInt> getItemList;       // 獲得したアイテム
	public ObscuredInt itemCountRed = 0;                    //!<赤獲得数
	public ObscuredInt itemCountBlue = 0;                    //!<青獲得数
	public ObscuredInt itemCountGreen = 0;                    //!<緑獲得数
	public int getEventItemCount;   // 獲得したアイテム数

	/// <summary>
	/// Sets the counters to zero and the flags to false, except IsFullCombo, which starts true.
	/// Time is left as it is.
	/// </summary>
	public void ResetContext()
	{
		Score = ( ObscuredInt ) 0;

		flatScore		= ( ObscuredInt ) 0;
		addScore		= ( ObscuredInt ) 0;
		bonusScore		= ( ObscuredInt ) 0;
		ComboCount			= ( ObscuredInt ) 0;
		MaxComboCount		= ( ObscuredInt ) 0;

		NumJustPerfectPerformance   = ( ObscuredInt ) 0;
		NumPerfectPerformance   = ( ObscuredInt ) 0;
		NumGreatPerformance     = ( ObscuredInt ) 0;
		NumGoodPerformance      = ( ObscuredInt ) 0;
		NumBadPerformance       = ( ObscuredInt ) 0;
		NumMissed               = ( ObscuredInt ) 0;
		NumIgnored               = ( ObscuredInt ) 0;
		IsFullCombo             = (ObscuredBool) true;

		getItemList = new List<ObscuredInt>();
		itemCountRed = ( ObscuredInt ) 0;
		itemCountBlue = ( ObscuredInt ) 0;
		itemCountGreen = ( ObscuredInt ) 0;
		getEventItemCount = 0;

		IsFinished = false;
		IsOver = false;
		IsLost = false;
		IsWon = false;
	}
}
