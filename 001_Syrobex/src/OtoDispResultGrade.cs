/*
 * Activates only the gradeObjects entry whose index equals the rank's integer value; a rank
 * outside the array shows none.
 */
using UnityEngine;

/// <summary>
/// 終了時にランクを出す。gradeObjects はランク（AppDefine.LIVE_RANK の値）の順。
/// </summary>
public class OtoDispResultGrade : OtoBehavior
{
	public GameObject[] gradeObjects = new GameObject[0];

	public void InitResult(AppDefine.LIVE_RANK grade)
	{
		for (int i = 0; i < gradeObjects.Length; i++)
		{
			SetActive(gradeObjects[i], i == (int)grade);
		}
	}
}
