/*
 * Shows the event bonus effects of the player's cards one at a time, switching every MAX_DISP_TIME
 * seconds with a fade. InitEvnetSpesificList sums each effect over all cards and adds a luck-based
 * boost per card. It shows the first entry and keeps Update enabled only when there are two or
 * more entries. Update counts dispTime down, sets the fade alpha and moves to the next entry. The
 * park methods show a single total instead and stop Update from disabling the component.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;


public class SpecificListSwitcingView : ContentsBehaviour
{
	[SerializeField] private GameObject gmoDispRoot = null;
	[SerializeField] private GameObject gmoSpesificText = null;
	[SerializeField] private Text txtSpesificText = null;
	[SerializeField] private Text txtSpesificValue = null;
	[SerializeField] private Text txtSpesificNodata = null;

	[SerializeField] private CanvasGroup fadeCanvas = null;

	/// <summary>
	/// Counts down from MAX_DISP_TIME seconds for the entry currently shown.
	/// </summary>
	private float dispTime = MAX_DISP_TIME;
	private const int MAX_DISP_TIME = 3;

	private List<MstEventSpecificCardGroup.BoostParam> boostParamList = null;
	private int nowIdx = 0;
	private float nowAlpha = 0;
	private float nowTime = 0;

	private bool isParkSpecific = false;

	void Update()
	{
		if( fadeCanvas == null || boostParamList == null || boostParamList.Count == 0)
		{
			// With nothing to cycle, the component turns itself off unless park mode has been set.
			if(isParkSpecific == false) this.enabled = false;
			return;
		}

		dispTime -= Time.deltaTime;				

		float alpha = 1f;
		// With MAX_DISP_TIME 3, the first second fades in: at dispTime 2.5 the value is 2.5 − 2 =
		// 0.5, giving alpha 0.5.
		if (dispTime > MAX_DISP_TIME-1f)
		{
			alpha = Mathf.Lerp(1f, 0f, dispTime - (MAX_DISP_TIME-1f));
		}
		// The last second fades out: at dispTime 0.25 the value is 1 − 0.25 = 0.75, giving alpha
		// 0.25.
		if (dispTime < 1f)
		{
			alpha = Mathf.Lerp(1f, 0f, 1f - dispTime);
		}
			
		fadeCanvas.alpha = alpha;

		// Once the time runs out, the timer restarts and the index wraps to 0 after the last
		// entry.
		if (dispTime < 0f)
		{
			dispTime = MAX_DISP_TIME;
			nowIdx++;
			if(nowIdx >= boostParamList.Count)
			{
				nowIdx = 0;
			}
			UpdateSpecific(boostParamList[nowIdx]);
		}
	}



	public void InitEvnetSpesificList(List<MstEventSpecificCard> eventCardList, IDictionary<int, UserCardData> dicUserData, int eventType)
	{
		
		// Keyed by effect index, so the same effect from several cards becomes a single entry.
		Dictionary<MstEventSpecificCardGroup.ValueIndex, MstEventSpecificCardGroup.BoostParam> dicWork 
		= new Dictionary<MstEventSpecificCardGroup.ValueIndex, MstEventSpecificCardGroup.BoostParam>();

		// Holds the summed luck boost per effect index, added to dicWork after the loop.
		Dictionary<int, int> dicEffectValueWork = new Dictionary<int, int>();


		MstEventSpecificEffectBoost effectBoost = null;

		//特効配布オブジェクトの中のカードデータから、特効効果を集計
		foreach(MstEventSpecificCard card in eventCardList)
		{
			//カード配布物に含まれる特効効果を走査
			foreach(MstEventSpecificCardGroup.BoostParam param in card.mGroupData.boostList)
			{
				//同じ効果がすでに存在していたら
				if(dicWork.ContainsKey(param.index) == true)
				{
					//値だけ加える
					dicWork[param.index].AddValue(param.value);
												
					// Each card id must be present in dicUserData, or the indexer throws.
					effectBoost = Cache.mst.GetEventSpecificEffectBoost(eventType, dicUserData[card.cardId].luckParam);
					if(param.value > 0 && effectBoost != null)
					{						
						// The boost adds up only for positive values with a master entry; the key
						// already exists because the first sighting of an effect always adds one.
						dicEffectValueWork[(int)param.index] += effectBoost.GetEffectBoost((int)param.index);
					}					
				}
				else
				{
					//ワークに無い場合は新規作成して追加する
					dicWork.Add(param.index, new MstEventSpecificCardGroup.BoostParam(
						param,
						card.eventId)
					);
					
					int effectValue = 0;
					if(param.value > 0)
					{
						effectBoost = Cache.mst.GetEventSpecificEffectBoost(eventType, dicUserData[card.cardId].luckParam);													
						
						effectValue = effectBoost != null ? effectBoost.GetEffectBoost((int)param.index) : 0;
					}
					// An entry is added even when its value is 0, so the += for later cards has a
					// key to update.
					dicEffectValueWork.Add((int)param.index, effectValue);
					
				}
			}
		}
		
		// Adds each effect's summed boost once. For example, boosts of 2 and 3 from two cards pass
		// 5 to AddValue for that effect.
		foreach(KeyValuePair<MstEventSpecificCardGroup.ValueIndex, MstEventSpecificCardGroup.BoostParam> param in dicWork)
		{
			if(dicEffectValueWork.ContainsKey((int)param.Key))
			{
				dicWork[param.Key].AddValue(dicEffectValueWork[(int)param.Key]);	
			}
		}
		
		
		
        boostParamList = new List<MstEventSpecificCardGroup.BoostParam>(dicWork.Values);

		// Starts fully visible, whether the list is empty or not.
		nowAlpha = 1f;
		fadeCanvas.alpha = nowAlpha;

		// With no effects, only the no-data text is shown and cycling is never started.
		if(boostParamList.Count == 0)
		{
			gmoSpesificText.SafeActive(false);
			txtSpesificText.SafeActive(false);
			txtSpesificValue.SafeActive(false);
			txtSpesificNodata.SafeActive(true);
			return;
		}
		nowIdx = 0;
		nowTime = 0f;
		gmoSpesificText.SafeActive(true);
		txtSpesificText.SafeActive(true);
		txtSpesificValue.SafeActive(true);
		txtSpesificNodata.SafeActive(false);

		UpdateSpecific(boostParamList[0]);

		// A single entry stays fixed on screen, so Update is only needed for two or more.
		if(boostParamList.Count >= 2)
		{
			this.enabled = true;
			dispTime = MAX_DISP_TIME;
		}
		else
		{
			this.enabled = false;
		}
		
	}

	private void UpdateSpecific(MstEventSpecificCardGroup.BoostParam param)
	{		
		txtSpesificText.SetLabel( param.title );
		txtSpesificValue.SetLabel( param.valueText );
	}



	/// <summary>
	/// Park mode sticks: isParkSpecific is never cleared, so Update keeps the component enabled
	/// from then on.
	/// </summary>
	public void SetMeltaniaLandSpecificData(int totalNum)
	{
		isParkSpecific = true;

		if(totalNum > 0)
		{
			gmoSpesificText.SafeActive(true);
			txtSpesificText.SafeActive(true);
			txtSpesificValue.SafeActive(true);
			txtSpesificNodata.SafeActive(false);

			// A total of 15, for example, shows "15%UP".
			txtSpesificValue.SetLabel(string.Format("{0}%UP", totalNum));
		}
		else
		{
			gmoSpesificText.SafeActive(false);
			txtSpesificText.SafeActive(false);
			txtSpesificValue.SafeActive(false);
			txtSpesificNodata.SafeActive(true);

			// Sets a fixed no-bonus message.
			txtSpesificNodata.SetLabel("特効はありません");
		}
	}
    public void SetMeltaniaLandSpecificNameData(int totalNum, string name)
    {
        // The name replaces the effect title only when a positive total made the title visible.
        SetMeltaniaLandSpecificData(totalNum);
        if (totalNum > 0)
        {
            txtSpesificText.SetLabel(name);
        }
    }
}
