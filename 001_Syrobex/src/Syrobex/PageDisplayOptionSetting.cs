/*
 * Serializable data asset loaded through the generic settings base, which finds it by class name.
 * Both arrays start empty rather than null, so an asset with no groups can be iterated without a
 * null check.
 */
using System;

namespace Syrobex
{
	/// <summary>
	/// ページ・パネルの一覧. グループごとにメインページ 1 つとそのサブパネルを並べる.
	/// </summary>
	public class PageDisplayOptionSetting : SyrobexScriptableObject<PageDisplayOptionSetting>
	{
		[Serializable]
		public class PageOption
		{
			/// <summary>ページ名（PageNames）.</summary>
			public string name;
			public PageDisplayOption.PageType pageType;
			public string prefabPath;
			/// <summary>戻り先が無いときに戻るページ名（空なら無し）.</summary>
			public string backName;
		}

		[Serializable]
		public class GroupData
		{
			public PageOption[] options = new PageOption[0];
		}

		public GroupData[] groups = new GroupData[0];
	}
}
