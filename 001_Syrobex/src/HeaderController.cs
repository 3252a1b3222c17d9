/*
 * Abstract header that shows the current panel title and a back button, and drives an optional
 * Animator. Awake caches the Animator, the title Text and the back ButtonComponent, then hides the
 * header. PageController calls UpdateHeader for each page: it stores the header type, shows the
 * object and sets the animator's "headerType" integer and "isActive" bool. If the animator is not
 * yet initialized, Update applies these once it is. The back button runs BackAction when one is
 * set, and otherwise calls PageManager.Back.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Syrobex;

/// <summary>
/// ヘッダーコントローラー
/// 各ゲームコンテンツトップで表示されるベース画像と各画面ごとのタイトルの制御を担当する
/// </summary>
public abstract class HeaderController : PrefabBehaviour
{
	[SerializeField]
	[DisplayName("パネル名")]
	protected GameObject gmoPanelName;
	/// <summary>
	/// Found in Awake among the children of gmoPanelName; it stays null when gmoPanelName is
	/// unassigned, and the PanelName getter then returns an empty string.
	/// </summary>
	protected Text txtPanelName;

	[SerializeField]
	[DisplayName("戻るボタン")]
	[Tooltip("自身か子供にButtonComponentを追加すること")]
	protected GameObject gmoBack;
	protected ButtonComponent backButton;

	protected Animator animator;
	protected const string animVariableIntKey = "headerType";
	protected const string animActiveBoolKey = "isActive";
	protected AppDefine.HEADER_TYPE headerType;
    protected bool isUpdate = false;

	protected HeaderController()
	{
	}

	/// <summary>
	/// パネル名
	/// </summary>
	public string PanelName
	{
		get
		{
			return null != txtPanelName ? txtPanelName.text : string.Empty;
		}
		set
		{
			if (string.IsNullOrEmpty(value))
			{// nullか空なら非表示
				gmoPanelName.SetActive(false);
			}
			else
			{
				gmoPanelName.SetActive(true);
				uGUITextExtension.SetLabel(txtPanelName, value);
			}
		}
	}

	/// <summary>
	/// メニューアイコンを表示するかどうかプロパティ
	/// コンテンツ（フッターとヘッダー）ごとにメニューのデザインが違うため
	/// 独自メニューを持つ場合に利用される
	/// </summary>
	public virtual bool isShowMenu
	{
		get { return false; }
	}

    /// <summary>
    /// 戻るボタンのアクションを差し込む
    /// </summary>
	public System.Action BackAction {
		// Only this class can read the action; when it is null, OnBackButton falls back to the
		// page manager's back navigation.
		private get;
		set;
    }

	protected virtual void Awake()
	{
		if (animator == null)
		{
			animator = gameObject.GetComponent<Animator>();
		}


		if (gmoPanelName != null)
		{
			txtPanelName = gmoPanelName.GetComponentInChildren<Text>();
		}

		// The button is looked for on gmoBack itself first and then on its children; an already
		// assigned backButton is kept and not rebound.
		if (gmoBack != null && backButton == null)
		{
			backButton = gmoBack.GetComponent<ButtonComponent>();
			if (backButton == null)
			{
				backButton = gmoBack.GetComponentInChildren<ButtonComponent>();
			}

			if (backButton != null)
			{// 前のページへ戻る処理を割り当てる
				backButton.BtnInit(new BtnOption(string.Empty, AppDefine.BUTTON_USED.PAGE_BACK, OnBackButton ));
			}
		}

		// The header starts hidden. Start shows it again only if UpdateHeader has already set a
		// type other than NONE.
		gameObject.SafeActive(false);
	}

	void Start()
	{
		if (headerType != AppDefine.HEADER_TYPE.NONE)
		{
			gameObject.SafeActive(true);
		}
	}

    protected virtual void Update()
    {
		// isUpdate is cleared only after the animation is applied, so a request made before the
		// animator is initialized is retried on every frame until it succeeds.
		if (isUpdate && null != animator && animator.isInitialized)
		{
			SettingAnimation(headerType);
			isUpdate = false;
		}
    }

	/// <summary>
	/// 戻るボタンが押された時の処理
	/// </summary>
	protected virtual void OnBackButton()
	{
		if( BackAction == null ) {
			// With no custom action, the back press is dropped while IsProcess reports true, so a
			// navigation cannot start during another process.
			if (IsProcess(true, true, true)) return;
			PageManager.Back(true);
		} else {
			BackAction();
		}
	}

	/// <summary>
	/// メニューボタンが押された時の処理
	/// </summary>
	public virtual void OnMenuButton()
	{
	}

	/// <summary>
	/// ページ遷移したら通達が来る
	/// </summary>
	public virtual void ChangedScenePage()
	{
	}

	/// <summary>
	/// ヘッダーの情報を更新する
	/// PageController.InitialHeaderで呼ばれる
	/// </summary>
	/// <param name="title"></param>
	/// <param name="type"></param>
	/// <param name="isBack"></param>
	public virtual void UpdateHeader(string title, AppDefine.HEADER_TYPE type, bool isBack)
	{
		// 前のページとヘッダーが違う場合はヘッダーアニメーション
		if (type != AppDefine.HEADER_TYPE.KEEP_PREV)
		{
			// isUpdate is set even when the animation is applied at once below, so Update applies
			// the same values again on the next active frame.
			headerType = type;
            isUpdate = true;

			// For NONE the object is not activated; Update runs only on active objects, so the
			// pending animation waits until something shows the header.
			if (headerType != AppDefine.HEADER_TYPE.NONE)
			{
				if (!gameObject.activeInHierarchy)
				{
					gameObject.SafeActive(true);
				}
			}

			if (null != animator)
			{
				if (animator.isInitialized)
				{// 初期化されている場合はアニメーション
					SettingAnimation(headerType);
				}
                else
                {// 初期化されていない時は、Update後にアニメーションを実行する
                    isUpdate = true;
                }
			}
		}

		// For KEEP_PREV the type and animation stay as they were, but the title, the back button
		// and the user-parameter overload are still refreshed.
		SetHeaderInfo(title, isBack);
		UpdateHeader(Cache.user.param);
	}

	/// <summary>
	/// ヘッダーのアニメーション
	/// </summary>
	/// <param name="headerType"></param>
	private void SettingAnimation(AppDefine.HEADER_TYPE headerType)
	{
		// The enum is cast to int for the animator's integer parameter, and "isActive" is set to
		// true on every call.
		animator.SetInteger(animVariableIntKey, (int)headerType);
		animator.SetBool(animActiveBoolKey, true);
	}

	/// <summary>
	/// UserParamに変更があった時の更新処理
	/// </summary>
	/// <param name="userParamData">User parameter data.</param>
	public virtual void UpdateHeader(UserParamData userParamData)
	{
	}

	/// <summary>
	/// ページが開かれる時に呼ばれるページイベント（汎用）
	/// </summary>
	public virtual void UpdateViewActionWillApper()
	{
	}

	/// <summary>
	/// ヘッダーの設定
	/// </summary>
	/// <param name="title"></param>
	/// <param name="isBack"></param>
	protected virtual void SetHeaderInfo(string title, bool isBack)
	{
		ActivateBackButton(isBack);
		PanelName = title;
	}

	/// <summary>
	/// 戻るボタンの活性状態
	/// </summary>
	/// <param name="isActive"></param>
	public virtual void ActivateBackButton(bool isActive)
	{
		gmoBack.SafeActive(isActive);
	}

	/// <summary>
	/// ヘッダーをアクティブにする
	/// </summary>
	public virtual void ActivateHeader(bool isActive)
	{
		// With an Animator, visibility goes through the "isActive" parameter and the GameObject
		// stays active; without one, the GameObject itself is toggled.
		if ( animator != null ) {
			animator.SetBool( animActiveBoolKey, isActive );
		} else {
			gameObject.SetActive( isActive );
		}
	}

	/// <summary>
	/// ヘッダーのボタンをアクティブにする
	/// AccountFormの作成をヘッダーから出来る様処理するために必要になる
	/// </summary>
	/// <param name="isActive"></param>
	public virtual void ActivateHeaderButtons(bool isActive)
	{
	}

	/// <summary>
	/// フッターを表示しない画面では画面描画命令を受ける
	/// </summary>
	public virtual void ForceTargetButtonPush(int targetType)
	{
	}

	/// <summary>
	/// Animatorにトリガーを通知
	/// </summary>
	/// <param name="trigger">Trigger.</param>
	public void SetAnimatorTrigger(string trigger)
	{
		animator.SetTrigger(trigger);
	}
}
