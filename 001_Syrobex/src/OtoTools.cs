using UnityEngine;

/// <summary>
/// リズムゲームの小さな道具
/// </summary>
public static class OtoTools
{
	/// <summary>
	/// child を parent の下に付け替える。child が null なら何もしない。
	/// </summary>
	public static void SetParent(Transform child, Transform parent, bool worldPositionStays)
	{
		if (child == null)
		{
			return;
		}
		child.SetParent(parent, worldPositionStays);
	}
}
