/*
 * Settings asset listing studio motions. After deserialisation, OnAfterDeserialize sorts dataArray
 * by id in place and copies each keyword into its motion. It then rebuilds lookups by id, by
 * keyword and by group id, and registers an asset-bundle effect for motions flagged to use one.
 * GetMotion and GetMotionGroup read those lookups and return null for unknown keys.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// スタジオ用モーション設定
namespace Syrobex
{
	[Settings("スタジオ用モーション設定", "説明", -101)]
	public class StudioMotionSetting : SyrobexScriptableObject<StudioMotionSetting>, ISerializationCallbackReceiver
	{
		public const int NO_MOTION_ID = -9999;

		[System.Serializable]
		public class Data
		{
			public int id;												// ID
			public int groupId;											// グループID
			public string keyword;										// キーワード
			public bool isCheckAIType;									// AIタイプをチェックするか
			public AppDefine.AIType aiType = AppDefine.AIType.POSITIVE;	// 対象のAIタイプ
			public bool isFaceToFace = true;							// 向かい合う必要があるか
			public MotionSetting.Data motion = new MotionSetting.Data();	// モーション

			public Data()
			{
			}

			/// <summary>
			/// Maps POSITIVE and NEGATIVE to the matching personality. Every other AI type gives
			/// NORMAL.
			/// </summary>
			public AppDefine.CHARA_PERSONALITY personarity
			{
				get
				{
					switch (aiType)
					{
						case AppDefine.AIType.POSITIVE: return AppDefine.CHARA_PERSONALITY.POSITIVE;
						case AppDefine.AIType.NEGATIVE: return AppDefine.CHARA_PERSONALITY.NEGATIVE;
						default:
							{
								return AppDefine.CHARA_PERSONALITY.NORMAL;
							}
					}
				}
			}
		}

		public List<Data> dataArray;


		public void OnBeforeSerialize()
		{

		}

		// IDで辞書作成
		public Dictionary<int, Data> dicMotionData;
		private Dictionary<string, Data> dicStrMotionData;
		private Dictionary<int, List<Data>> dicMotionGroupList;

		public void OnAfterDeserialize()
		{
			if (dataArray != null)
			{
				// Subtraction orders ascending: ids 7 and 3 give 4, so 3 comes first. List.Sort is
				// not stable, so entries with equal ids may end in any order.
				dataArray.Sort((StudioMotionSetting.Data x, StudioMotionSetting.Data y) =>
				{
					return x.id - y.id;
				});

				if (dicMotionData == null)
				{
					dicMotionData = new Dictionary<int, Data>();
				}
				dicMotionData.Clear();

				if (dicStrMotionData == null)
				{
					dicStrMotionData = new Dictionary<string, Data>();
				}
				dicStrMotionData.Clear();

				if (dicMotionGroupList == null)
				{
					// Like the other two dictionaries, this one is cleared, so a repeated
					// deserialisation rebuilds every group from scratch.
					dicMotionGroupList = new Dictionary<int, List<Data>>();
				}
				dicMotionGroupList.Clear();

				foreach (Data data in dataArray)
				{
					data.motion.keyword = data.keyword;

					// A repeated id or keyword overwrites the earlier entry, so the one later in
					// sorted order wins. The group lists instead keep every entry, in id order.
					if (!dicMotionData.ContainsKey(data.id))
					{
						dicMotionData.Add(data.id, data);
					}
					else
					{
						dicMotionData[data.id] = data;
					}

					// A null keyword makes ContainsKey throw ArgumentNullException.
					if (!dicStrMotionData.ContainsKey(data.keyword))
					{
						dicStrMotionData.Add(data.keyword, data);
					}
					else
					{
						dicStrMotionData[data.keyword] = data;
					}

					if (!dicMotionGroupList.ContainsKey(data.groupId))
					{
						dicMotionGroupList.Add(data.groupId, new List<Data>());
					}
					dicMotionGroupList[data.groupId].Add(data);

					// Studioで使うエフェクトの登録
					if (data.motion.useAssetBundleEffect)
					{
						string effectFileName = string.Format(DEFINE_FILE.ASSET_BUNDLE.MOTION_EFFECT_PATH, data.keyword.ToLower());

						// Registration is skipped when the file name is already known, so repeated
						// deserialisation, or two keywords that lowercase alike, register it once.
						if (!AssetBundleManager.instance.IsRegistAssetData(effectFileName))
						{
							AssetData new_effect_data = new AssetData(Cache.ASSETBUNDLE_CACHE_TYPE.OTHER, false);
							new_effect_data.fileName = effectFileName;
							// The bundle name is the same formatted path as the file name, and the
							// contents are the motion's prefab names.
							new_effect_data.bundleName = effectFileName;

							foreach (String name in data.motion.bundlePrefabList)
							{
								new_effect_data.AddContents (name);
							}

							AssetBundleManager.instance.RegistAssetData(new_effect_data);
						}
					}
				}
			}
		}

		public Data GetMotion(int motionId)
		{
			if (dicMotionData.ContainsKey(motionId))
			{
				return dicMotionData[motionId];
			}
			return null;
		}

		public Data GetMotion(string keyword)
		{
			if (dicStrMotionData.ContainsKey(keyword))
			{
				return dicStrMotionData[keyword];
			}
			return null;
		}

		public List<Data> GetMotionGroup(int motionGroupId)
		{
			if (dicMotionGroupList.ContainsKey(motionGroupId))
			{
				// Returns the stored list itself, so a caller that changes it changes the group
				// for every later lookup.
				return dicMotionGroupList[motionGroupId];
			}
			return null;
		}
	}
}
