/*
 * Holds the app's major, minor and patch numbers in a singleton settings asset and derives from
 * them a display string and an integer for comparing versions.
 */
using UnityEngine;

namespace Syrobex
{
	/// <summary>
	/// アプリのバージョン設定.
	/// </summary>
	public class ApplicationSetting : SyrobexScriptableObject<ApplicationSetting>
	{
		public int majorVersion;
		public int minorVersion;
		public int patchVersion;

		/// <summary>"メジャー.マイナー.パッチ"</summary>
		public static string Version
		{
			get { return string.Format("{0}.{1}.{2}", Instance.majorVersion, Instance.minorVersion, Instance.patchVersion); }
		}

		/// <summary>
		/// 比較用の数値. 各桁 999 まで、"1.2.3" は 1002003（サーバの force_update と同じ計算）.
		/// </summary>
		public static int VersionValue
		{
			// Comparing two values orders versions correctly only while minor and patch stay
			// within 0 to 999, e.g. 1.10.0 gives 1010000, above 1.9.5's 1009005.
			get { return Instance.majorVersion * 1000 * 1000 + Instance.minorVersion * 1000 + Instance.patchVersion; }
		}

		/// <summary>開発用の表示. バージョンとプレイヤーのビルドバージョン.</summary>
		public static string DevelopmentVersion
		{
			get { return Version + " (" + Application.version + ")"; }
		}
	}
}
