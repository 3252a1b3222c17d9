using UnityEngine;
using Syrobex;

/// <summary>
/// フッターのコントローラ
/// ページコントローラはInitFooterを呼ぶ事でフッターの閉じ開きを制御する
/// </summary>
public abstract class FooterController : PrefabBehaviour
{
	/// <summary>
	/// 各コンテンツを呼び出すインスタンス
	/// </summary>
	public ButtonComponent homeBtn;

	/// <summary>
	/// 各コンテンツを呼び出すインスタンス
	/// </summary>
	public ButtonComponent menuBtn;

	/// <summary>
	/// フッター本体の開閉制御
	/// </summary>
	public Animator footerAnimator;

	[SerializeField]
	protected GameObject footerActivator;

	/// <summary>
	/// フッターアニメーションをコントロールするアニメーターのキー
	/// </summary>
	public string boolKeyActivate = "isFooter";

	/// <summary>
	/// メニュー用アニメーションをコントロールするアニメーターのキー
	/// </summary>
	public string boolKeyMenuOpen = "isOpenMenu";

	/// <summary>
	/// フッター更新処理
	/// </summary>
	public virtual void UpdateFooter( PanelDisplayOption pnlOpt )
	{
	}

	/// <summary>
	/// メニューオープン処理
	/// </summary>
	public virtual void OnPushFooterOpen()
	{
		// Without an Animator, opening and closing does nothing; boolKeyMenuOpen must match the
		// bool parameter name in the Animator controller.
		if (footerAnimator != null)
		{
			footerAnimator.SetBool(boolKeyMenuOpen, true);
		}
	}

	/// <summary>
	/// メニュークローズ処理
	/// </summary>
	public virtual void OnPushFooterClose()
	{
		if (footerAnimator != null)
		{
			footerAnimator.SetBool(boolKeyMenuOpen, false);
		}
	}

	/// <summary>
	/// メニューからページ移動
	/// メニュークローズまで閉じる
	/// </summary>
	public virtual void OnPushMoveMenu( int pageId )
	{
		// Overrides should still call this base so the menu closes when moving to another page.
		OnPushFooterClose();
	}
}
