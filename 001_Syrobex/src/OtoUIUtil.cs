using UnityEngine;

/// <summary>
/// リズムゲームの UI 用の道具
/// </summary>
public static class OtoUIUtil
{
	/// <summary>
	/// child を parent の下に付け替える。ローカルの位置・回転・大きさはそのまま保つ。
	/// </summary>
	public static void SetParent(Transform child, Transform parent)
	{
		if (child == null)
		{
			return;
		}
		child.SetParent(parent, false);
	}
}
