/*
 * Feeds the shared experience gauge with player rank bands taken from the cached rank master data,
 * keyed by rank. The static setup shows the current rank and the one after it. GaugeMove collects
 * every rank that the gained experience reaches and animates across them.
 */
using System.Collections.Generic;
using System;


public class PlayerExpGaugeView : ExpGaugeView {
	private bool isInitedMaxLv = false;

	public PlayerExpGaugeView(){
	}

	public void InitPlayerExpgauge(UserParamData userParam){
		InitPlayerExpgauge (userParam.rank,userParam.exp);
	}

	public void InitPlayerExpgauge(int rank, int exp){
		List<LevelExpData> expValueList = new List<LevelExpData>();
		if(Cache.mst.userRank.ContainsKey(rank)){
			MstUserRankData now = Cache.mst.userRank[rank];
			expValueList.Add(now);
			AppDebug.Log ("SetExp:rank=" + now.level + ", need=" + now.needExpValue,"Develop");
			if(now.nextLvRankData != null){
				expValueList.Add(now.nextLvRankData);
			}
		}
		AppDebug.Log ("InitPlayerExpgauge:" + rank +", exp:"+exp,"Develop");
		// Runs once per instance and raises maxLevel to the highest rank in the master data, so
		// the bar reads full only at the real cap.
		InitMaxLevel ();
		InitExpRate(expValueList,exp);
	}

	private void InitMaxLevel(){
		if (isInitedMaxLv == false) {
			foreach (var rankData in Cache.mst.userRank.Values) {
				if (rankData.level > maxLevel) {
					maxLevel = rankData.level;
				}
			}
			isInitedMaxLv = true;
		}
	}

	public void GaugeMove(int startLv, int startExp, int addExp, Action levelUpAction = null, Action endAction = null){
		List<LevelExpData> valueList = new List<LevelExpData> ();
		if(Cache.mst.userRank.ContainsKey(startLv)){
			valueList.Add (Cache.mst.userRank [startLv]);
		}		
		// Follows consecutive rank keys and stops at the first missing key or unreached rank; e.g.
		// 500 plus 300 gives 800, so a next rank needing 700 is added and one needing 900 ends the
		// walk.
		while (true) {
			startLv++;
			if (Cache.mst.userRank.ContainsKey (startLv)) {
				MstUserRankData nextRank = Cache.mst.userRank [startLv];
				if (startExp + addExp >= nextRank.needExpValue) {
					valueList.Add (nextRank);
					AppDebug.Log ("SetExp:rank=" + nextRank.level + ", need=" + nextRank.needExpValue,"Develop");
				}else{
					break;
				}
			}else{
				break;
			}
		}
		InitExpRate (valueList,startExp,startExp+addExp,endAction,levelUpAction);
	}
}
