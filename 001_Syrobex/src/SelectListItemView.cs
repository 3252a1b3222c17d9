/*
 * Base class for selectable list items, built from a selection frame, a NEW badge, a button and a
 * slide that offsets the item along one axis while it is selected. Awake binds OnButtonDown and
 * OnClickButton to the button's down and click triggers, clears the label under the frame, hides
 * the frame and the badge, and sets isDrag. Selected stores the new state, shows or hides the
 * frame and stops any slide in progress. It then animates toward the offset or back to 0, or sets
 * the position directly when the object is inactive. MoveAnimation interpolates along the axis
 * that moveDirection names.
 */
#region Namespace

using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

#endregion // Namespace

/// <summary>
/// リストアイテム基底クラス
/// </summary>
public abstract class	SelectListItemView : PrefabBehaviour
{
#region Attribute

	/// <summary>
	/// 選択の枠のゲームオブジェクト
	/// </summary>
	[SerializeField, DisplayNameAttribute("選択中")]
	protected	GameObject  gmoSelected;

	/// <summary>
	/// NEWのゲームオブジェクト
	/// </summary>
	[SerializeField, DisplayNameAttribute("NEW")]
	protected GameObject gmoNew;

	/// <summary>
	/// 選択ボタン
	/// </summary>
	[SerializeField]
	protected	ButtonComponent		selectButton;

	/// <summary>
	/// 移動アニメーションのコルーチン
	/// </summary>
	protected Coroutine				moveAnimation;
	
	/// <summary>
	/// 移動アニメーションの移動速度
	/// </summary>
	protected const	float			MOVE_ANIM_SPEED		= 5.0f;

	/// <summary>
	/// 移動アニメーションの値
	/// </summary>
	protected const	float			MOVE_VALUE			= 20.0f;

	/// <summary>
	/// 選択の下にある文字
	/// </summary>
	protected Text selectText;
	
	/// <summary>
	/// 移動アニメーションの方向
	/// </summary>
	protected	AppDefine.DIRECTION	moveDirection		= AppDefine.DIRECTION.RIGHT;

#endregion // Attribute
	
#region Property

	/// <summary>
	/// ドラッグ可能か
	/// </summary>
	public	bool	isDrag		{ get; protected set; }

	/// <summary>
	/// 選択中か
	/// </summary>
	public	bool	isSelect	{ get; protected set; }

#endregion // Property
	
#region Function
        
	/// <summary>
	/// 生成時の初期化
	/// </summary>
	protected virtual void Awake()
	{
		//ボタンの初期化
		if(this.selectButton != null){
			// Two handlers are registered on the same button, one for each trigger.
			this.selectButton.BtnInit( OnButtonDown,			0, ButtonComponent.Trigger.OnButtonDown	);
			this.selectButton.BtnInit( OnClickButton,			1, ButtonComponent.Trigger.OnClick		);
		}

		//選択の下の文字の初期化
		selectText = gmoSelected.SafeGetComponentInChildren<Text>();
		selectText.SetLabel(string.Empty);

		gmoSelected.SafeActive(false);
		gmoNew.SafeActive(false);

		isDrag		= true;
	}
	
	/// <summary>
	/// 長押し開始時
	/// </summary>
	public virtual	void	OnButtonDown(){

	}

	/// <summary>
	/// ボタンを押したとき
	/// </summary>
	public virtual	void	OnClickButton(){

	}
	
	/// <summary>
	/// 選択状態の変更
	/// </summary>
	/// <param name="flag">true=選択, false=選択解除</param>
	public virtual	void	Selected(bool flag){

		//選択状態を保存
		isSelect				= flag;

		gmoSelected.SafeActive(flag);

		// Stopping the previous slide keeps only one coroutine writing the position. The new slide
		// starts from wherever the old one left off.
		if(moveAnimation != null){
			StopCoroutine(moveAnimation);
			moveAnimation = null;
		}
		
		if(isSelect == true){

			// Coroutines cannot be started on an inactive object, so the inactive branch applies
			// the final offset at once instead.
			if(this.gameObject.activeInHierarchy == true)
			{
				//移動開始
				moveAnimation	= StartCoroutine( MoveAnimation( (moveDirection == AppDefine.DIRECTION.DOWN || moveDirection == AppDefine.DIRECTION.LEFT) ? -MOVE_VALUE : MOVE_VALUE ) );
			}else{

				// For example, RIGHT sets x to 20 and DOWN sets y to -20.
				switch(moveDirection)
				{
				case AppDefine.DIRECTION.UP:
					cacheTransform.SetLocalPositionY(MOVE_VALUE);
					break;
				case AppDefine.DIRECTION.DOWN:
					cacheTransform.SetLocalPositionY(-MOVE_VALUE);
					break;
				case AppDefine.DIRECTION.RIGHT:
					cacheTransform.SetLocalPositionX(MOVE_VALUE);
					break;
				case AppDefine.DIRECTION.LEFT:
					cacheTransform.SetLocalPositionX(-MOVE_VALUE);
					break;
				}
			}
		}
		else	{

			if(this.gameObject.activeInHierarchy == true)
			{
				moveAnimation	= StartCoroutine( MoveAnimation( 0 ) );
			}
			else
			{
				// Deselecting resets only the axis that moveDirection uses.
				switch(moveDirection)
				{
				case AppDefine.DIRECTION.UP:
				case AppDefine.DIRECTION.DOWN:
					cacheTransform.SetLocalPositionY(0f);
					break;
				case AppDefine.DIRECTION.RIGHT:
				case AppDefine.DIRECTION.LEFT:
					cacheTransform.SetLocalPositionX(0f);
					break;
				}
			}
		}
	}

	/// <summary>
	/// 移動アニメーション
	/// </summary>
	/// <param name="end">最後の位置</param>
	public	virtual IEnumerator	MoveAnimation(float end)
	{
		// The start is read from the axis that matches the move direction.
		float	start				= (moveDirection == AppDefine.DIRECTION.UP || moveDirection == AppDefine.DIRECTION.DOWN) ? cacheTransform.localPosition.y : cacheTransform.localPosition.x;
		// This holds normalized progress from 0 to 1, not elapsed seconds.
		float	deltaTime			= 0f;

		while(1f > deltaTime)
		{
			// At speed 5 the slide takes about 0.2 s, roughly 12 frames at 60 fps. The last step
			// can push progress past 1, but Mathf.Lerp clamps it, so the item ends exactly at the
			// target.
			deltaTime += Time.deltaTime * MOVE_ANIM_SPEED;

			switch(moveDirection)
			{
			case AppDefine.DIRECTION.UP:
			case AppDefine.DIRECTION.DOWN:
				cacheTransform.SetLocalPositionY(Mathf.Lerp(start, end, deltaTime));
				break;
			case AppDefine.DIRECTION.RIGHT:
			case AppDefine.DIRECTION.LEFT:
				cacheTransform.SetLocalPositionX(Mathf.Lerp(start, end, deltaTime));
				break;
			}


			yield return null;
		}

		// Cleared so that a later Selected call sees no slide running.
		moveAnimation	= null;
	}
	/// <summary>
	/// UIに配置された時の処理
	/// </summary>
	public virtual	void	OnAfterInstantiate(){}
#endregion // Function
}
