using UnityEngine;

namespace Syrobex
{
	/// <summary>
	/// デバッグメニューコンテンツ基底クラス
	/// </summary>
	public abstract class DebugMenuContents
	{
		/// <summary>
		/// コンテンツ名
		/// </summary>
		public abstract string Name { get; }

		/// <summary>
		/// メニュー表示優先度
		/// </summary>
        public virtual int Priority { get; protected set; }

		/// <summary>
		/// コンテンツ表示フラグ
		/// </summary>
		public virtual bool Visible
		{
			// Returning false hides the tab. If that tab was selected, the menu falls back to the
			// first entry.
			get { return true; }
		}

		/// <summary>
		/// 初期化時に呼ばれます
		/// </summary>　
		public virtual void Initialize()
		{
		}

		/// <summary>
		/// コンテンツ選択時に呼ばれます
		/// </summary>
		public virtual void Select()
		{
		}

		/// <summary>
		/// ヘッダー部へ描画
		/// </summary>
		public virtual void DrawHeader()
		{
		}

		/// <summary>
		/// コンテンツ描画
		/// </summary>
		public virtual void DrawContents(Rect area)
		{
		}
	}
}
