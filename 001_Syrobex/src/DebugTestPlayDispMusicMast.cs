/*
 * Debug music picker: DisplayMusicList shows this object and stores the callback, and
 * OnSelectMusic records the chosen music and passes it to the callback if one was given.
 */
using System;
using UnityEngine;

/// <summary>
/// デバッグ用の曲リスト。表示して、選ばれた曲を selectedStage に持ち、呼び出し元へ知らせる。
/// </summary>
public class DebugTestPlayDispMusicMast : MonoBehaviour
{
	public MstLiveMusicData selectedStage { get; private set; }

	private Action<MstLiveMusicData> onSelected;

	public void DisplayMusicList(Action<MstLiveMusicData> onSelected)
	{
		this.onSelected = onSelected;
		gameObject.SetActive(true);
	}

	/// <summary>
	/// リストの各曲のボタンから呼ぶ
	/// </summary>
	public void OnSelectMusic(MstLiveMusicData music)
	{
		selectedStage = music;
		if (onSelected != null)
		{
			onSelected(music);
		}
	}
}
