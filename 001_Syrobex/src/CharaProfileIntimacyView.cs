/*
 * Extends the intimacy gauge with a fade on a CanvasGroup, animator flags for flare and flash
 * motions, and a button that opens the closeness reward list. The view starts transparent, fades
 * in when it appears and fades out when it disappears. It keeps the charaId from SetData for the
 * reward button.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DISPLAYNAME = DisplayNameAttribute;	// プロパティに表示名を付けるAttribute

public class CharaProfileIntimacyView : IntimacyView
{
#region VariableSerializ
	/// <summary>フェードに掛かるスピードの倍率</summary>
	public float fadingSpeed = 1f;

	[SerializeField]
	private CanvasGroup canvasGroup;

	[SerializeField]
	private ButtonComponent button;
#endregion

#region Variable
	private int charaId;

	private Coroutine fadeCoroutine;
#endregion

	protected override void Awake()
	{
		base.Awake();
		if ( null != this.canvasGroup )
		{
			// Starting at zero alpha keeps the gauge invisible until the first fade-in.
			this.canvasGroup.alpha = 0f;
		}
		button.SetBtnInit(this.OnButton);

	}

	protected override void ViewActionWillApper()
	{
		if ( null != this.canvasGroup )
		{
			this.canvasGroup.blocksRaycasts = true;
		}
		// Coroutines cannot start on an inactive object, so the fade is skipped there. A running
		// fade is stopped before a new one starts.
		if ( null != this.canvasGroup && base.gameObject.activeInHierarchy )
		{
			if ( null != this.fadeCoroutine ) base.StopCoroutine(this.fadeCoroutine);
			this.fadeCoroutine = base.StartCoroutine(this.Fading(1f));
		}
		base.ViewActionWillApper();
	}

	protected override void ViewActionWillDisappear()
	{
		if ( null != this.canvasGroup )
		{
			// Input is blocked as soon as disappearing starts, before the fade-out finishes.
			this.canvasGroup.blocksRaycasts = false;
		}
		if ( null != this.canvasGroup  && base.gameObject.activeInHierarchy)
		{
			if ( null != this.fadeCoroutine ) base.StopCoroutine(this.fadeCoroutine);
			this.fadeCoroutine = base.StartCoroutine(this.Fading(0f));
		}
		base.ViewActionWillDisappear();
	}

	/// <summary>フェードさせる</summary>
	private IEnumerator Fading(float to)
	{
		float from = this.canvasGroup.alpha;
		float t = 0f;
		// t rises by deltaTime times fadingSpeed each frame. With fadingSpeed 1 a fade takes about
		// one second, and with 2 it takes about half a second.
		while ( t < 1f )
		{
			// Starting a new fade from ViewActionWillApper or ViewActionWillDisappear stops the
			// previous one, so only one fade writes the alpha at a time.
			this.canvasGroup.alpha = Mathf.Lerp(from, to, t);
			t += Time.deltaTime * fadingSpeed;
			yield return null;
		}
		// The loop ends once t reaches 1, so the target alpha is set exactly here.
		this.canvasGroup.alpha = to;
	}

	/// <summary>フレアモーションを再生する</summary>
	public void PlayFlare()
	{
		if ( this.animator != null )
		{
			this.animator.SetBool("flare", true);
		}
	}

	/// <summary>フレアモーションを停止する</summary>
	public void StopFlare()
	{
		if ( this.animator != null )
		{
			this.animator.SetBool("flare", false);
		}
	}

	/// <summary>フラッシュモーションを再生する</summary>
	public void PlayFlash()
	{
		if ( this.animator != null )
		{
			this.animator.SetBool("flash", true);
		}
	}

	/// <summary>フラッシュモーションを停止する</summary>
	public void StopFlash()
	{
		if ( this.animator != null )
		{
			this.animator.SetBool("flash", false);
		}
	}

	public void SetData(UserCharaData charaData)
	{
		base.SetData( charaData.intimacy, charaData.maxIntimacy);
		charaId = charaData.charaId;
	}

	public void SetData(MstCharaData charaData)
	{
		// Characters the user does not own show an empty gauge, and a null argument keeps the
		// previous charaId.
		base.SetData( 0, 0);
		if( null != charaData )
		{
			charaId = charaData.charaId;
		}
	}

	// 表示ボタン
	void OnButton()
	{
		List<MstCharaClosenessRewardData> list = Cache.mst.GetClosenessRewardDatas(charaId);
		// The modal opens only when the character has reward entries.
		if (list != null && list.Count > 0)
		{
			ModalMonoManager.Open("Prefabs/Modal/Apartment/ClosenessRewardListModal", true, ctrl =>
			{
				var view = ctrl as ClosenessRewardListModalController;
				view.SetData(charaId);
			});
		}
	}
}
