/*
 * Settings asset of sub-tutorial panels. Each Option names a panel with its images, texts and
 * per-version data. OnAfterDeserialize indexes options by panelName into dicOption, and the static
 * GetOptionData looks a panel up through the shared Instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// サブチュートリアル設定
namespace Syrobex
{
	[Settings("サブチュートリアル設定", "説明", -101)]
	public class SubTutorialSetting : SyrobexScriptableObject<SubTutorialSetting>, ISerializationCallbackReceiver
	{
		[Serializable]
		public class Navi
		{
			[Multiline]
			public string text;					// テキスト

			[Header("複数バージョンの表示がある時にskipする")]
			public bool dispOnlyFirst;			// 先頭指定の場合はskip

			public Vector2 anchorPos = new Vector2(0.35f, 0.5f);	// 中心位置
		}

		[Serializable]
		public class VersionSubtutorialData{
			[Header("対象バージョン")]
			public AppDefine.VersionInfo targetVersion;
			[Header("ナビうさを出すなら設定")]
			public Navi[] naviInfo;
			[Header("表示する画像一覧")]
			public List<string> imageList = new List<string>();
			[Header("表示する文言一覧")]
			public List<string> descriptionList = new List<string>();
		};

        [Serializable]
		public class Option
		{
			public string panelName = string.Empty;

			[Header("表示する画像名のリスト")]
			public List<string> imageList = new List<string>(); // 表示する画像リスト
			[Header("表示する文言一覧")]
			public List<string> descriptionList = new List<string>();

			[Header("新しいバージョンではここからSubTutorial出したい")]
			public List<VersionSubtutorialData> versionSubTutorialList = new List<VersionSubtutorialData>(); // バージョンごとのサブチュートリアルデータ
				
		}

		public Option[] options = new Option[0];
		public Dictionary<string, Option> dicOption;

		public void OnBeforeSerialize()
		{

		}

		public void OnAfterDeserialize ()
		{
			if(options != null)
			{
				if(dicOption == null) dicOption = new Dictionary<string, Option> (options.Length);

				dicOption.Clear();

				foreach(Option data in options)
				{
					// Dictionary.Add throws on two options with the same panelName or on a null
					// one, so each option needs a distinct name.
					dicOption.Add(data.panelName, data);
				}
			}
		}

		/// <summary>
		/// パネル名でデータ取得
		/// </summary>
		public static Option GetOptionData(string panelName)
		{
			// Returns null when there is no instance, the dictionary is not built or the name is
			// unknown. A null panelName makes ContainsKey throw.
			if(Instance != null && Instance.dicOption != null && Instance.dicOption.ContainsKey(panelName))
			{
				return Instance.dicOption[panelName];
			}
			return null;
		}
    }
}
