/*
 * Base for effects that move a parameter from 0 to 1 and then run a one-shot callback.
 * SetTransition stores the callback and starts the fade by setting changeRate to 0. When
 * changeSpeed is 0 or less, it applies rate 1 and ends at once. Update advances changeRate by
 * deltaTime × changeSpeed and passes it to the overridable ChangeParamator.
 */
using UnityEngine;
using System;

public class TransitionParamatorBase : MonoBehaviour {

	/// <summary>
	/// フェード速度
	/// </summary>
	public float changeSpeed = 1f;
	
	/// <summary>
	/// フェード進行度
	/// </summary>
	public float changeRate = 1f;

	/// <summary>
	/// 遷移終了時のイベント
	/// </summary>
	protected Action<TransitionParamatorBase> endCalBack;

	public bool nowFading {
		get;
		private set;
	}

	public void SetTransition( Action<TransitionParamatorBase> endCallBack ) {
		endCalBack = endCallBack;
		
		//フェード開始
		if( changeSpeed > 0.0f ) {
			changeRate = 0f;
			nowFading = true;
		}
		//フェード時間０なら即時遷移
		else {
			nowFading = false;
			//フェード率更新
			changeRate = 1f;
			ChangeParamator(1f);
			EndTransition();
		}
	}

	virtual protected void ChangeParamator( float rate ) {
		
	}
	
	public virtual void Update () {
		
		//フェード更新
		if( changeRate < 1.0f ) {
			// Example: with speed 2 the fade takes 0.5 s. At 0.98, a 0.05 s frame gives 1.08,
			// which ends the fade and passes exactly 1. Here the callback runs before the final
			// value is applied.
			changeRate += Time.deltaTime * changeSpeed;
			if( changeRate >= 1.0f ) {
				EndTransition();
				ChangeParamator(1f);
			} else {
				ChangeParamator(changeRate);
			}
		}
	}
	
	/// <summary>
	/// 遷移を終了
	/// </summary>
	virtual protected void EndTransition () {
		nowFading = false;
		
		if( endCalBack != null ) {
			endCalBack ( this );
			// Cleared after the call so the callback fires only once.
			endCalBack = null;
		}
	}
}
