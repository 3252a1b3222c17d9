/*
 * Holds per-character theme colors, edited as a serialized array and served by charaId through a
 * dictionary built from that array. Deserialize fills the dictionary, either from
 * OnAfterDeserialize or on the first GetColorDefine call. Callers get null for an id with no
 * entry.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CharaProfileColorContainer : PrefabBehaviour
{
	[System.Serializable]
	public class ColorDefine
	{
		public int charaId;
		public Color shadow = new Color(1, 1, 1, 1);
		public Color A = new Color(1, 1, 1, 1);
		public Color B = new Color(1, 1, 1, 1);
		public Color C = new Color(1, 1, 1, 1);
		public Color D = new Color(1, 1, 1, 1);
	}

	[SerializeField]
	ColorDefine[] dataArray;

	public Dictionary<int, ColorDefine> dicColorDefine;

	// シリアライズ前イベント
	public void OnBeforeSerialize()
	{
	}

	// デシリアライズ後イベント
	public void OnAfterDeserialize()
	{
		Deserialize();
	}

	private void Deserialize()
	{
		if(dataArray != null)
		{
			if(dicColorDefine == null)
			{
				dicColorDefine = new Dictionary<int, ColorDefine>(dataArray.Length);
			}
			// Clearing before refilling lets a repeat call rebuild from the current array. A
			// duplicate charaId in the array makes Add throw.
			dicColorDefine.Clear();
			foreach ( ColorDefine colorDefine in dataArray )
			{
				dicColorDefine.Add(colorDefine.charaId, colorDefine);
			}
		}
	}

	public ColorDefine GetColorDefine(int charaId)
	{
		if(dicColorDefine == null)
		{
			Deserialize();
		}
		return dicColorDefine.ContainsKey(charaId) ? dicColorDefine[charaId] : null;
	}
}
