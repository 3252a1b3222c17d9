/*
 * Settings asset for residents, holding the animator controller, the AI action tables and the list
 * of resident states. After Unity deserialises the asset, OnAfterDeserialize copies stateArray
 * into dicState keyed by keyword. Both GetStateData overloads read that dictionary, so they need
 * deserialisation to have run first.
 */
using System.Collections.Generic;
using UnityEngine;

// 居住者設定
namespace Syrobex
{
	[Settings("居住者設定", "説明", -90)]
	public class ResidentSetting : SyrobexScriptableObject<ResidentSetting>, ISerializationCallbackReceiver
	{
		[DisplayName("居住者用 AnimatorController")]
		public RuntimeAnimatorController animatorController;

		// AIの種類
		public const AppDefine.AIType START_AITYPE = AppDefine.AIType.NORMAL;
		public const AppDefine.AIType END_AITYPE = AppDefine.AIType.NEGATIVE;

		public Dictionary<string, Resident.StateData> dicState;

		/// <summary>
		/// AIの行動データ
		/// </summary>
		[System.Serializable]
		public class AIData
		{
			public AppDefine.AIType aiType;
			public string name = string.Empty;
			public AIAction[] actions = new AIAction[0];
			public Range sleepRange = new Range();
		}

		/// <summary>
		/// AIの行動データ
		/// </summary>
		[System.Serializable]
		public class AIAction
		{
			public int id;
			public string name;
			public string command;
			public string state;
			public int rate;
			public int ap;
			public int minAp;
			public int maxAp;
			public int minFriendship;
			public int minIntimacy;

			public AIAction()
			{
			}

			/// <summary>
			/// Copies every field into the new instance. All fields are value types or strings, so
			/// the copy shares nothing mutable with the source.
			/// </summary>
			public AIAction(AIAction data)
			{
				id = data.id;
				name = data.name;
				command = data.command;
				state = data.state;
				rate = data.rate;
				ap = data.ap;
				minAp = data.minAp;
				maxAp = data.maxAp;
				minFriendship = data.minFriendship;
				minIntimacy = data.minIntimacy;
			}
		}


		/// <summary>
		/// AIの行動データ
		/// </summary>
		public AIData[] dataArray = new AIData[0];
		public Resident.StateData[] stateArray = new Resident.StateData[0];
		public void OnBeforeSerialize()
		{

		}

		public void OnAfterDeserialize()
		{
			if (stateArray != null)
			{
				if (dicState == null) dicState = new Dictionary<string, Resident.StateData>(stateArray.Length);
				dicState.Clear();
				foreach (Resident.StateData data in stateArray)
				{
					// Dictionary.Add throws on a repeated keyword and on a null one, so every
					// state needs its own non-null keyword.
					dicState.Add(data.keyword, data);
				}
			}
		}

		public Resident.StateData GetStateData(string keyword)
		{
			// Returns null for an unknown keyword; a null keyword makes ContainsKey throw.
			return dicState.ContainsKey(keyword) ? dicState[keyword] : null;
		}

		public Resident.StateData GetStateData(int id)
		{
			// Linear scan over all states. If several states share an id, the one returned follows
			// the dictionary's enumeration order.
			foreach (var state in dicState)
			{
				if (state.Value.id == id) return state.Value;
			}

			return null;
		}
	}
}
