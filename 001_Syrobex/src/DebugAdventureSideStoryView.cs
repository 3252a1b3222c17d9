/*
 * A list row for one adventure scenario, filled from either a side story or a main story record.
 * It shows a title and keeps the scenario's numeric file id. Its button is bound once in Awake and
 * forwards the row to the callback stored by the latest InitAdvScene call.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class DebugAdventureSideStoryView : PrefabBehaviour
{
	[SerializeField]
	Text txtTitle = null;

	[SerializeField]
	ButtonComponent btnComponent = null;

	Action<DebugAdventureSideStoryView> pushedAction;


	public int fileId	{ get; private set; }


	void Awake()
	{
		//ボタン挙動をセットする
		btnComponent.SetBtnInit( OnPushedScene);
	}

	public void InitAdvScene( MstSideStoryADVData _sceneData, Action<DebugAdventureSideStoryView> _pushedAction)
	{
		// The callback is stored before the null check, so a row given null data still reports
		// presses. In that case fileId keeps its previous value, which is 0 for a new row.
		pushedAction = _pushedAction;
		if( _sceneData == null)
		{
			return;
		}

		var sideStoryData = Cache.mst.GetSideStory( _sceneData.sideStoryId);
		var sideStoryName = sideStoryData == null ? string.Empty : sideStoryData.name;

		var charaData = GetCharaData( sideStoryData);
		var charaName = charaData == null ? string.Empty : charaData.charaName;


		txtTitle.SetLabel( _sceneData.advFileId + " : " + charaName + " : " + sideStoryName);
		// int.Parse throws if advFileId is not an integer, for example an empty string.
		fileId		= int.Parse( _sceneData.advFileId);
	}

	public void InitAdvScene( MstMainStoryData _story, Action<DebugAdventureSideStoryView> _pushedAction)
	{
		pushedAction = _pushedAction;
		if( _story == null)
		{
			return;
		}

		txtTitle.SetLabel( _story.advFileId + ":" + _story.fullTitle);
		fileId		= int.Parse( _story.advFileId);
	}

	/// <summary>
	/// Tries the dormitory entry first and falls back to the closeness entry. It returns null when
	/// neither exists, and the caller then shows an empty name.
	/// </summary>
	private MstCharaData GetCharaData( MstSideStoryData mst)
	{
		if( mst == null)
		{
			return null;
		}

		var dorm = Cache.mst.GetSideStoryDormitory( mst.sideStoryId);
		if( dorm != null)
		{
			return Cache.mst.GetCharaData( dorm.charaId);
		}

		var close = Cache.mst.GetStoryClosenessData( mst.sideStoryId);
		if( close != null)
		{
			return Cache.mst.GetCharaData( close.charaId);
		}
		return null;
	}

	void OnPushedScene()
	{
		if( pushedAction != null)
		{
			pushedAction( this);
		}
	}
}
