/*
 * Splits the score gauge across one Image per threshold segment and fills the segment nowIdx
 * points at. InitScoreGauge builds each threshold's rate and a per-segment factor, then clears all
 * images. UpdateGauge moves nowIdx by at most one segment per call and toggles the max objects and
 * tweens. DisplayGauge then fills the current segment.
 */
using UnityEngine;
using UnityEngine.UI;

public class OtoScoreSplitGauge : OtoScoreGaugeRoot {
	
	public Image[]		gauge;
	public GameObject[]	gaugeMaxObjexts;
	public UITweener[]	gaugeMaxTweener;

	private float[]	gaugeRateList;
	private float[] gaugeSlopeList;

	private int nowIdx = 0;

	public override void InitScoreGauge( int[] scoreList )
	{
		base.InitScoreGauge( scoreList );

		this.gaugeRateList = new float[scoreList.Length];
		for( int i=0; i<scoreList.Length; i++ )
			this.gaugeRateList[i] = GetGradeRate( scoreList[i] );
		gaugeSlopeList = new float[gaugeRateList.Length];
		float preRate = 0.0f;
		for( int i=0; i<gaugeRateList.Length; i++ )
		{
			float slope = gaugeRateList[i] - preRate;
			// Stores the inverse of the segment width so DisplayGauge multiplies instead of
			// divides; rates 0.25 then 0.75 give 4 and 2. A zero-width segment gets 0 and never
			// fills.
			gaugeSlopeList[i] = ( slope > 0f ) ? 1f/slope : 0f;
			preRate = gaugeRateList[i];
		}

		for( int i=0; i<gauge.Length; i++ )
		{
			if( gauge[i] != null )
			{
				gauge[i].fillAmount = 0f;
			}
		}

		for( int i=0; i<gaugeMaxObjexts.Length; ++i )
		{
			if( null != gaugeMaxObjexts[i] )
			{
					gaugeMaxObjexts[i].SetActive( false );
			}
		}

		nowIdx = 0;
	}

	public	override void UpdateGauge( int score )
	{
		float rate = GetGradeRate( score );

		if( rate >= gaugeRateList[nowIdx] )
		{
			if( gaugeMaxObjexts.Length > nowIdx && null != gaugeMaxObjexts[nowIdx] )
				gaugeMaxObjexts[nowIdx].SetActive( true );

			if( gaugeMaxTweener.Length > nowIdx && null != gaugeMaxTweener[nowIdx] )
				gaugeMaxTweener[nowIdx].PlayForward();

			// On the last segment nowIdx stays put, so that segment's image is set by DisplayGauge
			// instead of being forced to 1.
			if( nowIdx + 1 < gaugeRateList.Length )
			{
				if( gauge.Length > nowIdx && null != gauge[nowIdx] )
					gauge[nowIdx].fillAmount = 1f;
				nowIdx += 1;
			}
		}
		else
		{
			// Steps back only when rate falls to or below the previous threshold; the segment
			// being left is emptied first.
			if( nowIdx >= 1 && gaugeRateList[nowIdx - 1] >= rate )
			{
				if( gauge.Length > nowIdx && null != gauge[nowIdx] )
					gauge[nowIdx].fillAmount = 0f;
				nowIdx -= 1;

				if( gaugeMaxObjexts.Length > nowIdx && null != gaugeMaxObjexts[nowIdx] )
					gaugeMaxObjexts[nowIdx].SetActive( false );

				if( gaugeMaxTweener.Length > nowIdx && null != gaugeMaxTweener[nowIdx] )
					gaugeMaxTweener[nowIdx].PlayReverse();
			}
		}

		DisplayGauge( rate );
	}

	void DisplayGauge( float rate )
	{
		float befAmount = nowIdx >= 1 ? gaugeRateList[nowIdx - 1] : 0;
		float slope = gaugeSlopeList[nowIdx];
		// With a segment from 0.25 to 0.75 and rate 0.5: (0.5 - 0.25) * 2 gives a fill of 0.5.
		float gaugeAmount = (rate - befAmount) * slope;

		if( gauge.Length > nowIdx && null != gauge[nowIdx] )
		{
			gauge[nowIdx].fillAmount = gaugeAmount;
		}
	}
}
