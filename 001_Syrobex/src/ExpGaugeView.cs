/*
 * Animates an experience bar across one or more level bands, each with a start value
 * (needExpValue) and an end value (nextExpValue). InitExpRate stores the band list, the start and
 * end values and the callbacks, finds the starting band and its fill rates, and sets isMoving so
 * that Update begins advancing the bar. Each frame the fill grows until it meets the target for
 * its band. A full target steps to the next band with a level-up effect, while a partial one ends
 * the run. EndExpMove writes the final value, stops the motion and calls the end callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;


public class ExpGaugeView : PrefabBehaviour {
	[SerializeField]
	[DisplayName("経験値ゲージ")]
	private Image expGauge;
	[SerializeField]
	[DisplayName("レベルアップ表示Animator")]
	private Animator gaugeAnimator;
	[SerializeField]
	[DisplayName("現在のレベル")]
	private Text txtNowLevel;
	[SerializeField]
	[DisplayName("現在の経験値")]
	private Text txtNowExp;
	[SerializeField]
	[DisplayName("次のレベルに必要な経験値")]
	private Text txtExpForNext;
	[SerializeField]
	[DisplayName("獲得した経験値の残り")]
	private Text txtExpRest;
	[SerializeField]
	[DisplayName("ゲージの移動速度")]
	private float moveSpeed = 1;
	public bool isMoving = false;
	[SerializeField]
	private string strLevelUpTrigger = "levelUp";
	/// <summary>
	/// Raised in InitExpRate to the highest level in a band list that exceeds it; bands at or above
	/// it report the gauge as full.
	/// </summary>
	protected int maxLevel = 99;


	private List<LevelExpData> expValueList;
	private int nowIndex;

	private int endExpValue;
	private int nowExpValue;
	private float nowRate;
	private float rateTo;
	private Action endAction;
	private Action levelUpAction;

	/// <summary>
	/// True once the index has passed the last band, or when the current band is at the level cap.
	/// </summary>
	public bool isMaxLevel{
		get {
			if(nowIndex > (expValueList.Count - 1)){
				return true;
			}
			return expValueList [nowIndex].level >= maxLevel;
		}
	}

	public ExpGaugeView(){
	}

	/// <summary>
	/// Start equals end, so the gauge is placed and then finished at once; no end callback is
	/// passed.
	/// </summary>
	protected void InitExpRate(List<LevelExpData> expValue,int value){
		InitExpRate (expValue, value, value);
		SkipGauge();
	}
		
	protected void InitExpRate(List<LevelExpData> expValueList,int startValue, int endValue, Action endAction = null, Action levelupAction = null)
	{
		nowExpValue = startValue;
		endExpValue = endValue;
		nowIndex = 0;
		this.endAction = endAction;
		this.levelUpAction = levelupAction;
		this.expValueList = expValueList;
		if(this.expValueList == null){
			this.expValueList = new List<LevelExpData>();
		}
		if (this.expValueList.Count > 0) {			
			if(expValueList[expValueList.Count - 1].level > maxLevel){
				maxLevel = expValueList[expValueList.Count - 1].level;
			}
			// nowIndex was reset to 0 just above, so the search covers the whole list.
			nowIndex = GetNowIndex (startValue);
			SetExpValue (nowIndex);
			isMoving = true;
		} else {
			// With no bands there is nothing to animate, so the run ends right away and the gauge
			// is shown full.
			isMoving = true;
			EndExpMove();
		}
	}

	/// <summary>
	/// Returns the first band from nowIndex whose start is at or below the value and whose end is
	/// above it, or the last band when none matches.
	/// </summary>
	private int GetNowIndex(int nowExp){
		for(int i = nowIndex; i < expValueList.Count;i++){
			LevelExpData t = expValueList [i];
			if (t.needExpValue <= nowExp && nowExp < t.nextExpValue) {
				return i;
			}
		}
		return expValueList.Count - 1;
	}

	private void SetExpValue(int index){
		nowRate = GetNowRate (nowExpValue,index);
		rateTo = GetNextRate (index);
	}


	private float GetNowRate(int nowValue,int index){
		if (index < 0 || index >= expValueList.Count) {
			return 1;
		}
		if (isMaxLevel) {	//最大レベルか判定
			return 1;
		}
		LevelExpData t = expValueList [index];
		if (t.nextExpValue == t.needExpValue) {
			return 1;
		}
		// Linear position within the band, clamped to 0..1; e.g. a band from 100 to 200 at a value
		// of 150 gives 0.5.
		float rate = (float)(nowValue - t.needExpValue) / (float)(t.nextExpValue - t.needExpValue);
		if (rate < 0) {
			rate = 0;
		} else if (rate > 1) {
			rate = 1;
		}
		return rate;
	}

	private float GetNextRate(int index){
		if (index < 0 || index >= expValueList.Count) {
			return 1;
		}
		LevelExpData t = expValueList [index];
		// If the end value reaches this band's end, the bar fills the band completely; otherwise
		// it stops at the end value's fraction of the band.
		if (endExpValue >= t.nextExpValue) {
			return 1;
		}
		return GetNowRate (endExpValue, index);
	}

	void Update () {
		if (isMoving) {
			UpdateRate ();
		}
	}

	private void UpdateRate(){
		if (nowRate >= rateTo) {
			SkipGauge();
			return;
		}
		// nowRate runs 0..1 per band, so at moveSpeed 1 a whole band fills in one second.
		nowRate += Time.deltaTime * moveSpeed;
		DisplayExpRate ();
		if (nowRate >= rateTo) {
			// A target below 1 means the end value lies inside this band, so the run ends here
			// instead of stepping to the next band.
			if (rateTo < 1) {
				EndExpMove ();
				return;
			}
			nowIndex++;
			if (nowIndex < expValueList.Count) {
				EmitLevelUpEffect (expValueList[nowIndex].level);
				SetExpValue (nowIndex);
			} else {
				EndExpMove ();
			}
		}
	}

	protected virtual void EmitLevelUpEffect(int level){
		if (gaugeAnimator != null) {
			gaugeAnimator.SetTrigger (strLevelUpTrigger);
		}
		if(levelUpAction != null){
			levelUpAction();
		}
	}

	protected virtual void EndExpMove (){
		DispLastValue ();
		isMoving = false;
		if (endAction != null) {
			endAction(); 
		}
	}

	private void DisplayExpRate(bool updateNowValue = true){
		if (nowIndex >= expValueList.Count) {
			DisplayGauge (1);
			DisplayLabel (null, endExpValue);
			return;
		}
		float rate = nowRate;
		if (rate > 1) {
			rate = 1;
		} else if(rate < 0){
			rate = 0;
		}
		DisplayGauge (rate);
		LevelExpData nowExp = expValueList [nowIndex];
		if (updateNowValue) {
			// The shown value is interpolated from the rate; e.g. a band from 100 to 200 at rate
			// 0.25 shows 125.
			nowExpValue =  (int)(nowExp.nextExpValue * rate + nowExp.needExpValue * (1 - rate));
		}
		DisplayLabel (nowExp, nowExpValue);
	}

	private void DisplayLabel(LevelExpData expValue,int nowExp){
		// Without a band, the remaining and to-next labels both show 0, and the level falls back
		// to the last band in the list.
		if (expValue == null) {
			txtNowExp.SetLabel(string.Format("{0:D}",nowExp));
			txtExpRest.SetLabel ("0");
			txtExpForNext.SetLabel("0");
			if (0 < expValueList.Count) {
				expValue = expValueList [expValueList.Count - 1];
				txtNowLevel.SetLabel (string.Format("{0:D}",expValue.level));
			}
			return;
		}
		txtNowExp.SetLabel (string.Format("{0:D}",nowExp));
		txtExpRest.SetLabel (string.Format("{0:D}",endExpValue - nowExp));
		txtExpForNext.SetLabel (string.Format("{0:D}",expValue.nextExpValue - nowExp));
		txtNowLevel.SetLabel (string.Format("{0:D}", expValue.level));
	}

	protected void DisplayGauge(float dispRate){
		if (expGauge != null) {
			expGauge.fillAmount = dispRate;
		}
	}

	private void DispLastValue(){
		if (nowIndex >= expValueList.Count) {
			nowIndex = expValueList.Count - 1;
		}
		LevelExpData nowExpData = null;
		// The final state comes from the band that contains the end value; if none does, the gauge
		// is shown full with zeroed remaining and to-next labels.
		for(int i = 0; i < expValueList.Count;i++){
			LevelExpData t = expValueList [i];
			if (t.needExpValue <= endExpValue && endExpValue < t.nextExpValue) {
				nowIndex = i;
				nowExpData = t;
				break;
			}
		}
		float rate = 1;
		if (nowExpData != null) {
			rate = GetNowRate (endExpValue,nowIndex);
		}
		DisplayGauge (rate);
		DisplayLabel (nowExpData, endExpValue);
	}

	public void SkipGauge()
	{
		EndExpMove ();
	}
}
