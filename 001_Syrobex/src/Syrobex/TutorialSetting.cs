/*
 * Settings asset of tutorial steps, each with an id, step index, step name and start page name.
 * OnAfterDeserialize indexes them by id into the public dicOption.
 */
using System.Collections.Generic;
using UnityEngine;

// チュートリアル設定
namespace Syrobex
{
	[Settings("チュートリアル設定", "説明", -100)]
	public class TutorialSetting : SyrobexScriptableObject<TutorialSetting>, ISerializationCallbackReceiver
	{
		[System.Serializable]
		public class Option
		{
			public int id;
			public int index;						// ステップ番号
			public string stepName = string.Empty;	// ステップ名
			public string startPageName = string.Empty;	// 開始シーン名
		}

		public Option[] options = new Option[0];
		public Dictionary<int, Option> dicOption;

		public void OnBeforeSerialize()
		{

		}

		public void OnAfterDeserialize ()
		{
			if(options != null)
			{
				if(dicOption == null) dicOption = new Dictionary<int, Option> (options.Length);

				dicOption.Clear();

				foreach(Option data in options)
				{
					// Repeated ids make Dictionary.Add throw, so each step needs its own id.
					dicOption.Add(data.id, data);
				}
			}
		}
	}
}
