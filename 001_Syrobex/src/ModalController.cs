/*
 * Base behaviour for a modal dialog. DisplaySetting fills the title, message formatting and open
 * sound from an AppData table, and ViewActionWillApper starts the open animation and sound.
 * HideModal hands the modal to ModalMonoManager to close. Closing runs ViewActionWillDisappear,
 * which sets the animator to its close state and waits for the animation to call
 * AnimExitCloseState; when no animator can play, it calls that at once. The ProcessIncrement there
 * is balanced by ProcessDecrement in AnimExited, and that pair also blocks a second close while
 * one is running.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class ModalController : PrefabBehaviour {

	[SerializeField]
	[DisplayName("アニメーター")]
	public Animator animatorModal;

	public GameObject gmoTitleRoot;

	[SerializeField]
	[DisplayName("タイトル")]
	protected Text txtTitle;

	[SerializeField]
	[DisplayName("内容")]
	protected Text txtMessage;

	[SerializeField]
	[DisplayName("決定ボタン")]
	protected ButtonComponent decideButton;

	[SerializeField]
	[DisplayName("キャンセルボタン")]
	protected ButtonComponent cancelButton;

	/// <summary>
	/// When true, the open trigger is set one frame later through CallbackWaitForFrame.
	/// </summary>
	public bool waitApearOneFrame = false;

	protected const string prefabPath = "";
	/// <summary>
	/// Every child Graphic, including inactive ones, collected in Awake so RaycastTarget can switch
	/// input for all of them.
	/// </summary>
	protected Graphic[] arrayGraphics;

	[SerializeField]
	private ButtonComponent[] arrayAnimButton;

	[SerializeField]
	private bool isAutoStreatch = true;

	private bool isSystemModal = false;

	public bool isIgnoreAndroidCallback {get;private set;}

	private bool isRaycastTarget = true;
	/// <summary>
	/// The setter changes raycastTarget on each collected Graphic. Before Awake the array is null,
	/// and only the flag changes.
	/// </summary>
	protected bool RaycastTarget {
		get {
			return isRaycastTarget;
		}

		set {
			if (arrayGraphics != null)
			{
				foreach (Graphic gate in arrayGraphics)
				{
					gate.raycastTarget = value;
				}
			}
			isRaycastTarget = value;
		}
	}

	public string title {
		get {
			return (null != txtTitle) ? txtTitle.text : string.Empty;
		}
		set {
			txtTitle.SetLabel(value);
			// The title root is hidden when the value is null or empty.
			gmoTitleRoot.SafeActive(!string.IsNullOrEmpty(value));
		}
	}

	public string message {
		get {
			return (null != txtMessage) ? txtMessage.text : string.Empty;
		}
		set {
			txtMessage.SetLabel(value);
		}
	}

	#region life cycle

	protected virtual void Awake()
	{
		// When the serialized list is empty, falls back to this modal's child buttons that are
		// active; inactive ones are left out.
		if (null == arrayAnimButton || (null != arrayAnimButton && arrayAnimButton.Length == 0))
		{
			arrayAnimButton = this.GetComponentsInChildren<ButtonComponent>(false);
		}

		arrayGraphics = this.GetComponentsInChildren<Graphic>(true);

		// Default labels and actions, which SetDecideButton and SetCancelButton can replace later.
		decideButton.SetBtnInit(new BtnOption("はい", 1, () => {
				OnDecideButton();
			}));

		cancelButton.SetBtnInit(new BtnOption("いいえ", 2, () => {
				OnCancelButton();
			}));

		isRaycastTarget = true;
	}

	public override void Initialize()
	{
		base.Initialize();
	}

	#endregion

	public virtual void DisplaySetting(AppData data)
	{
		if (null != data)
		{
			// title
			if (data.ContainsKey("title"))
			{
				title = (string)data["title"];
			}
			else
			{
				gmoTitleRoot.SafeActive(false);
			}

			// fontsize
			if (data.ContainsKey("fontSize"))
			{
				txtMessage.fontSize = (int)data["fontSize"];
			}

			// rich text
			if (data.ContainsKey("ritchText"))
			{
				txtMessage.supportRichText = (bool)data["ritchText"];
			}

			// text position
			if (data.ContainsKey("alignment"))
			{
				txtMessage.alignment = (TextAnchor)(int)data["alignment"];
			}

			// message
			if (data.ContainsKey("message"))
			{
				message = (string)data["message"];
			}

            // An explicit open_se wins. Otherwise a system modal, marked by MoveToFront, uses
            // sound 4 and any other modal uses 5. This runs only for non-null data, so calling
            // MoveToFront afterwards keeps the earlier choice.
            if (data.ContainsKey("open_se")){
                openSe = (int)data["open_se"];
            }else if( this.isSystemModal)
            {
                openSe = 4;
            }else{
            	openSe = 5;
            }
		}
	}
	[SerializeField]
	private bool playOpenSe = true;
    private int openSe = 5;	// "操作音3"

	protected override void ViewActionWillApper()
	{
		if (isAutoStreatch && null != rectTransform)
		{
			rectTransform.Stretched();
		}

		// The animator reads ModalFlg 1 as open.
		if (!waitApearOneFrame)
		{
			if (null != animatorModal)
			{
				animatorModal.SetInteger("ModalFlg", 1);
			}
		}
		else
		{
			CallbackWaitForFrame(() => {
				if (null != animatorModal)
				{
					animatorModal.SetInteger("ModalFlg", 1);
				}
			});
		}


		if (playOpenSe)
		{
//		看板だけ使用が無い デザイン要望により packパネル操作
			AppAudioManager.PlaySE(openSe,Cache.CACHE_TYPE.PANEL);
		}

		// An existing Canvas gets overrideSorting, but its sortingOrder is left unchanged.
		Canvas canvas = gameObject.GetComponent<Canvas>();
		if (null != canvas)
		{
			canvas.overrideSorting = true;
		}
		ViewDidApper();
	}

	protected override void ViewActionWillDisappear()
	{
		// isProcess is true while a close is in progress, so a repeated close request returns
		// here.
		if (isProcess)
		{
			return;
		}

		ProcessIncrement();

		// An inactive object cannot play its animator, so the exit path runs at once instead of
		// waiting for the close animation.
		if (null != animatorModal && gameObject.activeInHierarchy)
		{
			animatorModal.SetInteger("ModalFlg", 2);
		}
		else
		{
			AnimExitCloseState();
		}

		// ボタンアニメ終了
		if (null != arrayAnimButton)
		{
			foreach (ButtonComponent btn in arrayAnimButton)
			{
				ScaleAnimation scaleAnim = btn.gameObject.GetComponent<ScaleAnimation>();
				if (null != scaleAnim)
				{
					scaleAnim.ViewWillDisappear();
				}
			}
		}
	}

	// if you want to control your own animation system , you must use this callback.
	// AnimBug or Animation System complete callback / Animation が終わったら呼んでください
	// 任意のAnimation制御を行いたいときはこちらのメソッドを使ってください
	public void AnimOpenEvent()
	{
		AnimOpened();
	}
	/// <summary>
	/// Finishes the close begun in ViewActionWillDisappear.
	/// </summary>
	public void AnimExitCloseState()
	{
		AnimExited();
	}

	public virtual void AnimOpened()
	{
	}

	/// <summary>
	/// Overrides must call this base method, or the process counter stays raised and
	/// ViewDidDisappear never runs.
	/// </summary>
	public virtual void AnimExited()
	{
		ProcessDecrement();
		ViewDidDisappear();
	}

	public virtual void SetDecideButton(BtnOption option)
	{
		decideButton.SetBtnInit(option);
	}

	public virtual void SetCancelButton(BtnOption option)
	{
		if (null != option)
		{
			// The cancel action is stored so OnCancelButton can pass it to HideModal as the close
			// callback. A null option keeps the previous action.
			_cancelAct = option.action;
		}
		cancelButton.SetBtnInit(option);
	}
	private Action _cancelAct;
	public virtual void OnDecideButton()
	{
		// The decide path closes with no callback.
		HideModal();
	}

	public virtual void OnCancelButton()
	{
		HideModal(_cancelAct);
	}

	public void HideModal(Action cb=null)
	{
		// Raycasts are turned off first, so no more clicks land while the modal closes.
		RaycastTarget = false;
		if (isSystemModal)
		{
			ModalMonoManager.SetShadowFirstSibling();
		}
		ContentsBehaviour<ModalMonoManager>.Instance.HideModal(this, cb);
	}

	public void MoveToFront()
	{
		// Marks the modal as a system modal for later DisplaySetting calls. It then gives the
		// modal its own Canvas at sortingOrder 10000 in layer UI, with a GraphicRaycaster so it
		// still receives clicks.
		isSystemModal = true;
		ModalMonoManager.SetShadowLastSibling();
		Canvas canvas = gameObject.GetComponent<Canvas>();
		if (null == canvas)
		{
			canvas = gameObject.AddComponent<Canvas>();
		}
		canvas.overrideSorting = true;
		canvas.sortingOrder = 10000;
		canvas.sortingLayerName = "UI";

		GraphicRaycaster raycast = gameObject.GetComponent<GraphicRaycaster>();
		if (null == raycast)
		{
			raycast = gameObject.AddComponent<GraphicRaycaster>();
		}
	}

	public void AnimButtonScale(float duration)
	{
		if (null != arrayAnimButton)
		{
			foreach (ButtonComponent btn in arrayAnimButton)
			{
				// 表示されてない場合は、見えていない＝初回ロードなので、キャンセルの
				// アニメーションが入る方が不自然だから入れないことにした
				if (btn.gameObject.activeSelf)
				{
					ScaleAnimation scaleAnim = btn.gameObject.GetComponent<ScaleAnimation>();
					if (null == scaleAnim)
					{
						scaleAnim = btn.gameObject.AddComponent<ScaleAnimation>();
					}
					
					if (null != scaleAnim)
					{
						// Each visible button scales up from zero over the given duration; a
						// ScaleAnimation is added when missing.
						scaleAnim.Init(Vector3.zero, duration);
						scaleAnim.ViewWillApper();
					}
				}
			}
		}
	}
}
