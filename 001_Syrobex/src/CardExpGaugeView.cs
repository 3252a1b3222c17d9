/*
 * Drives the shared experience gauge for one card by turning the card's level and experience into
 * an ordered list of level bands for the base gauge to animate. Each public method stores the
 * card, builds that list, and passes it with a start and end value to InitExpRate. The static
 * setup snaps the gauge into place at once, while the two move methods animate it and fire
 * level-up and end callbacks.
 */
using System.Collections.Generic;
using UnityEngine;
using System;


public class CardExpGaugeView : ExpGaugeView {
	public UserCardData userCard{ get; private set; }

	public CardExpGaugeView(){
	}

	public void InitCardExpgauge(UserCardData _userCard){
		if (_userCard == null) {
			return;
		}
		userCard = _userCard;
		List<LevelExpData> expValueList = new List<LevelExpData>();
		LevelExpData nowExp = userCard.nowExpData;
		if(nowExp != null){
			expValueList.Add (nowExp);
		}
		if(userCard.nextExpData != null){
			expValueList.Add((LevelExpData)userCard.nextExpData);
		}
		// At the top level the value is pinned to the current band's upper bound, so the gauge
		// reads full rather than partway.
		if (userCard.lv == userCard.GetMaxLv()) {
			InitExpRate(expValueList,nowExp.nextExpValue);
		} else {
			InitExpRate(expValueList,userCard.exp);
		}
			
	}
		
	public void InitGaugeMove(UserCardData _userCard,int addExp, Action levelUpAction = null, Action endAction = null){
		if(_userCard == null){
			return;
		}
		userCard = _userCard;
		List<LevelExpData> valueList = new List<LevelExpData> ();
		int lv = userCard.lv;
		int exp = userCard.exp+addExp;
		if(userCard.nowExpData != null){
			valueList.Add ((LevelExpData)userCard.nowExpData);
			int nextExp = userCard.nowExpData.nextExpValue;
			// Walks upward while the total reaches the end of the last added band; e.g. level 5
			// ending at 100, with 50 plus 80 gained, gives 130, so level 6 is added, and if that
			// band ends at 200 the walk stops. Bands are added only up to one below GetMaxLv().
			while (nextExp <= exp) {
				if(lv >= userCard.GetMaxLv()-1){
					break;
				}
				lv++;
				LevelExpData expData = Cache.mst.GetCardExpData (lv, userCard.mstCard.growthExpType);
				valueList.Add (expData);
				nextExp = expData.nextExpValue;
			}
		}
		InitExpRate (valueList, userCard.exp, userCard.exp + addExp, endAction, levelUpAction);

	}

	public void GaugeMoveFrom(UserCardData _userCard,int addedExp, Action levelUpAction = null, Action endAction = null){
		if(_userCard == null || addedExp == 0){
			return;
		}
		userCard = _userCard;
		// Rebuilds the total before the gain, then walks down from the current level until it adds
		// a band whose start is at or below that total; e.g. 320 exp with 150 added gives 170, so
		// a level 6 band starting at 150 ends the walk.
		int beforeExp = userCard.exp - addedExp;
		MstCardExpData beforeExpData = userCard.nowExpData;
		if (beforeExpData == null) {
			return;
		}
		List<LevelExpData> expValueList = new List<LevelExpData>();		
		while (true) {
			expValueList.Add(beforeExpData);
			int nowLv = beforeExpData.level;
			beforeExpData = Cache.mst.GetCardExpData (nowLv - 1, userCard.mstCard.growthExpType);
			if (beforeExpData != null) {
				if (beforeExp >= beforeExpData.needExpValue) {
					expValueList.Add(beforeExpData);
					break;
				}
			} else {
				break;
			}
		}
		// The walk adds bands from high to low, so they are sorted by ascending level to match the
		// order in which the gauge steps through them.
		expValueList.Sort(delegate(LevelExpData x, LevelExpData y) {
			return x.level - y.level;
		});
		AppDebug.Log ("InitExpRate:" + expValueList.Count + ", from=" + beforeExp + ", to="  + userCard.exp +" , cardId=" + userCard.cardId,"Develop");
		if (userCard.lv == userCard.GetMaxLv()) {
			// The target is pinned to the current (max) band's upper bound so the gauge ends full.
			InitExpRate(expValueList,beforeExp,userCard.nowExpData.nextExpValue ,endAction,levelUpAction);
		} else {
			InitExpRate(expValueList,beforeExp,userCard.exp,endAction,levelUpAction);
		}
	}
}
