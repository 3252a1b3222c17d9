/*
 * Draws a score gauge as a filled Image and/or a RawImage that is resized and UV-cropped to the
 * score rate. It also lights the grade marker for the highest threshold passed. InitScoreGauge
 * must run first: it reads the gauge width and places each grade marker along it. UpdateGauge
 * swaps markers when the grade changes and starts a short pulse, which UpdateGradeAnimation plays
 * frame by frame.
 */
using UnityEngine;
using UnityEngine.UI;


public class OtoScoreGauge : OtoScoreGaugeRoot {

	public	Transform[]		 gradeObjects;
	public	Transform[]		 gradeOn;
	public	GameObject[]	 gradeOff;

	public	Image			gauge;
	public	RawImage		rawImage;
	TweenAlpha				rawImageAlpha;

	Vector2					baseRawSize;
	Rect					baseRawRect;

	int						preGrade;
	int						gradeNow;
	float[]					rateList;
	float					gaugeLength = 946f;

	public	override void InitScoreGauge( int[] scoreList )
	{
		base.InitScoreGauge( scoreList );

		if( gauge != null ) gaugeLength = gauge.rectTransform.sizeDelta.x;
		if( rawImage != null )
		{
			baseRawSize 	= rawImage.rectTransform.sizeDelta;
			baseRawRect		= rawImage.uvRect;
			rawImageAlpha	= rawImage.GetComponent<TweenAlpha>();
		}

		rateList = new float[scoreList.Length];
		for( int i=0; i<scoreList.Length; i++ )
		{
			if( gradeObjects.Length > i )
			{
				float rate 						= GetGradeRate( scoreList[i] );
				// Markers sit at rate times the gauge width; with width 946 and rate 0.5, a marker
				// lands at x 473.
				gradeObjects[i].localPosition 	= Vector3.right * gaugeLength * rate;
				rateList[i]						= rate;
			}
		}
	}

	public	override void UpdateGauge( int score )
	{
		float rate = GetGradeRate( score );

		if( gauge != null )
		{
			gauge.fillAmount = rate;
		}

		if( rawImage != null )
		{
			// Width and uvRect.width both follow rate, so the texture is cropped rather than
			// squashed.
			baseRawSize.x = gaugeLength * rate;
			rawImage.rectTransform.sizeDelta = baseRawSize;

			baseRawRect = rawImage.uvRect;
			baseRawRect.width = rate;
			rawImage.uvRect = baseRawRect;

			if( rawImageAlpha != null )
			{
				// The alpha range has a floor at rate 0.5: rate 0.3 gives 0.45 to 0.35, and rate
				// 0.8 gives 0.72 to 0.56.
				float alphaRate = ( rate > 0.5f )? rate : 0.5f;
				rawImageAlpha.from 	= alphaRate * 0.9f;
				rawImageAlpha.to	= alphaRate * 0.7f;
			}
		}

		if( rateList != null )
		{
			// Ends on the highest threshold index not above rate; if no threshold is reached,
			// gradeNow keeps its previous value.
			for( int i=0; i<rateList.Length && i<gradeObjects.Length; i++ )
			{
				if( rate >= rateList[i] ) gradeNow = i;
			}
		}

		if( preGrade != gradeNow )
		{
			if( gradeOn.Length > gradeNow && null != gradeOn[gradeNow] )
				gradeOn[gradeNow].gameObject.SafeActive( true );

			if( gradeOff.Length > gradeNow && null != gradeOff[gradeNow] )
				gradeOff[gradeNow].gameObject.SafeActive( false );

			if( gradeOn.Length > preGrade && null != gradeOn[preGrade] )
			{
				gradeOn[preGrade].gameObject.SafeActive( false );
				gradeOn[preGrade].SetLocalScale( 1.0f, 1.0f, 1.0f );
			}

			if( gradeOff.Length > preGrade && null != gradeOff[preGrade] )
			{
				gradeOff[preGrade].gameObject.SafeActive( true );
			}

			preGrade = gradeNow;

			PlayAnimation();
		}
	}

	bool 			playAnimation 	= false;
	float			tweenSec		= 0.3f;
	float			diffScale		= 0.4f;
	float			timer			= 0f;

	void PlayAnimation( float _diffScale = 0.4f, float _tweenTime = 0.3f )
	{
		playAnimation = true;
		timer = 0.0f;
		diffScale = _diffScale;
		tweenSec = _tweenTime;
	}

	public	override void UpdateGradeAnimation()
	{
		base.UpdateGradeAnimation();
		if( playAnimation == false ) return;

		if( gradeOn.Length > gradeNow && null != gradeOn[gradeNow] )
		{
			if( timer < tweenSec )
			{
				timer += Time.deltaTime;
				// スケーリング
				float rate = Mathf.PingPong( ( timer / tweenSec) * diffScale * 2, diffScale );
				gradeOn[gradeNow].SetLocalScale( 1.0f + rate, 1.0f + rate, 1.0f + rate );
			}else
			{
				gradeOn[gradeNow].SetLocalScale( 1.0f, 1.0f, 1.0f );
				playAnimation = false;
				timer = 0.0f;
			}
		}else
		{
			playAnimation = false;
		}
	}


}
