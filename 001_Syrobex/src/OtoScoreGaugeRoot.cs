/*
 * Base class for score gauges. InitScoreGauge takes the first and last entries of the threshold
 * list as min and max. GetGradeRate maps a score onto that span, and UpdateGradeAnimation fades
 * the CanvasGroup toward the state set by Activate.
 */
using UnityEngine;

public abstract class OtoScoreGaugeRoot : MonoBehaviour {

	[SerializeField] CanvasGroup	canvasGroup;
	
	public int maxScore { get; protected set; }
	public int minScore { get; protected set; }

	public virtual void InitScoreGauge( int[] scoreList )
	{
		this.maxScore = scoreList[scoreList.Length - 1];
		this.minScore = scoreList[0];
	}
	
	public abstract void UpdateGauge( int score );

	bool		isActiveGauge	= true;
	[SerializeField] float		fadeSpeed		= 2;

	public virtual void UpdateGradeAnimation()
	{
		if( canvasGroup != null )
		{
			if( isActiveGauge && canvasGroup.alpha < 1f )
			{
				canvasGroup.alpha += Time.deltaTime * fadeSpeed;
			}
			else if( isActiveGauge == false && canvasGroup.alpha > 0f )
			{
				canvasGroup.alpha -= Time.deltaTime * fadeSpeed;
			}
		}
	}

	public void Activate( bool isActive )
	{
		isActiveGauge = isActive;
		// Without a CanvasGroup there is nothing to fade, so the object is switched on or off at
		// once.
		if( canvasGroup == null )
		{
			gameObject.SetActive( isActive );
		}
	}

	protected float GetGradeRate( int score )
	{
		if( score >= this.maxScore ) return 1f;
		// Example: min 100, max 500 and score 300 give 0.5; scores below min give negative rates.
		float rate = (float)(score - minScore) / (float)(maxScore - minScore);
		return rate;
	}
	
}
