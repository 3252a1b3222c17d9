/*
 * Runs one tap effect instance, which ScreenTouchManager drives. TouchStart moves the effect to
 * the touch's world position and shows the tap object. DragStart makes the particle loop,
 * UpdatePosition moves the particle and TouchEnd stops the loop. isAlive tells the manager when
 * the effect has finished, so it can be pooled again.
 */
using UnityEngine;

using Syrobex;


public class ScreenTouchComponent : PrefabBehaviour
{
	[SerializeField]
	[DisplayName("タップエフェクト")]
	protected GameObject gmoTap;

	[SerializeField]
	[DisplayName("ドラッグエフェクト")]
	public ParticleSystem particle;

	protected Camera targetCamera;

	/// <summary>
	/// TouchStart sets it; the manager's RemoveScreenTouch clears it, and the manager's follow loop
	/// runs only while it is true.
	/// </summary>
	public bool isUpdate;
	protected bool isDrag;

	// サイクル用アニメーション
	protected Animator animator;

	/// <summary>
	/// 表示中か
	/// </summary>
	public virtual bool isAlive
	{
		get
		{
			if( null == animator )
			{
				return false;
			}

			// The effect counts as alive while animator layer 0 is in the state named "tap" or the
			// particle system still reports IsAlive.
			var isAlive = animator.GetCurrentAnimatorStateInfo(0).IsName("tap");
			if( null != particle )
			{
				isAlive |= particle.IsAlive();
			}
			return isAlive;
		}
	}

	public virtual void Init(Camera targetCamera)
	{
		this.targetCamera = targetCamera;
	}

	/// <summary>
	/// タップ中の処理
	/// </summary>
	/// <param name="inputPosition">Input position.</param>
	public virtual void TouchStart( Vector3 inputPosition )
	{
		isDrag = false;
		isUpdate = true;
		transform.position = targetCamera.ScreenToWorldPoint( inputPosition );
		gmoTap.SafeActive(true);
		if( null == animator )
		{
			// The animator is fetched from gmoTap on the first touch only; until then isAlive
			// returns false.
			animator = gmoTap.GetComponent<Animator>();
		}
	}

	/// <summary>
	/// マウスドラッグ中の開始処理
	/// </summary>
	public virtual void DragStart()
	{
		// The guard makes Play run once per touch; TouchStart resets isDrag for the next touch.
		if( isDrag )
		{
			return;
		}

		if( particle != null )
		{
			// ループを開始
			var mainModule = particle.main;
			mainModule.loop = true;

			// エフェクトの再開
			particle.Play();
		}

		isDrag = true;
	}

	/// <summary>
	/// マウスドラッグ中の位置更新処理
	/// </summary>
	/// <param name="inputPosition">Input position.</param>
	public virtual void UpdatePosition( Vector3 inputPosition )
	{
		if( null != targetCamera && null != particle )
		{
			particle.transform.position = targetCamera.ScreenToWorldPoint( inputPosition );
		}
	}

	/// <summary>
	/// マウスドラッグ終了処理
	/// </summary>
	public virtual void TouchEnd()
	{
		if (particle != null)
		{
			// エフェクトのループを終了
			var mainModule = particle.main;
			// Turning off the loop lets the particles already emitted play out, so isAlive stays
			// true until they finish.
			mainModule.loop = false;
		}
	}
}
