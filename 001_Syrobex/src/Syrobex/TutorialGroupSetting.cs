/*
 * Settings asset of tutorial group options. Each option names a music id, a leader, group members,
 * a partner for the dormitory and a sub-scenario to play there. OnAfterDeserialize indexes the
 * options by id into the public dicOption.
 */
using System.Collections.Generic;
using UnityEngine;

// チュートリアルで設定したグループ設定
namespace Syrobex
{
	[Settings("チュートリアルで設定したグループ設定", "説明", -100)]
	public class TutorialGroupSetting : SyrobexScriptableObject<TutorialGroupSetting>, ISerializationCallbackReceiver
	{
		[System.Serializable]
		public class Option
		{
			public int id;
			[DisplayName("プレイ楽曲ID")]
			public int playMusicId;
			[DisplayName("リーダーキャラID")]
			public int leaderCharaId;
			[DisplayName("グループのキャラID")]
			public int[] groupCharaIds;
			[DisplayName("寮に呼ぶキャラID")]
			public int partnerCharaId;
			[DisplayName("寮で再生するシナリオID")]
			public int playSubScenarioId;
			[DisplayName("説明")]
			public string text = string.Empty;			// 説明
		}

		public Option[] options = new Option[0];
		public Dictionary<int, Option> dicOption;

		public void OnBeforeSerialize()
		{

		}

		public void OnAfterDeserialize ()
		{
			if (options != null)
			{
				if (dicOption == null) dicOption = new Dictionary<int, Option> (options.Length);

				dicOption.Clear();

				foreach (Option data in options)
				{
					// A repeated id makes Dictionary.Add throw, so ids must be unique.
					dicOption.Add(data.id, data);
				}
			}
		}
	}
}
