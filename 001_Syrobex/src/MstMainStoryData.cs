/*
 * Holds one main story episode row and derives display titles, the scene number and the release
 * checks from it. It reads chapter, work, team and user data from Cache.mst and Cache.user on each
 * access. The release key date is normalized once, in the constructor.
 */
using UnityEngine;
using System;

public class MstMainStoryData
{
	public AppData	appData			{ get; protected set; }

	public int mainStoryId { get; private set; }
	public int chapterId { get; private set; }
	public string title { get; private set; }
	public int orderNo { get; private set; }
	public string advFileId { get; private set; }
	public string resource { get; private set; }
	public int conditionUserRank { get; private set; }
	public int conditionMainStoryId { get; private set; }
	public bool isOtherCondition { get; private set; }
	public string conditionDescription { get; private set; }
	public int rewardId { get; private set; }
	public DateTime? releaseKeyFrom { get; private set; }

	public int sceneId
	{
		// int.Parse throws when advFileId is not an integer string, and because nothing is cached
		// the string is parsed again on every read.
		get { return int.Parse( advFileId ); }
	}

	/// <summary>
	/// アイコン画像リソース名の取得
	/// </summary>
	public string iconResource
	{
		get
		{ return string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.DRAMA_EPISODE_ICON], resource); }
	}

	public MstMainStoryChapterData chapterData
	{
		get { return Cache.mst.GetMainStoryChapterData( chapterId ); }
	}

	public bool isRankReleased
	{
		// The check is inclusive: a condition rank of 10 is met by a user rank of 10.
		get { return conditionUserRank <= Cache.user.param.rank; }
	}

	public string fullTitle
	{
		get
		{
			MstMainStoryChapterData chapter = chapterData;
			MstCharaTeamData team = null;
			// The team is keyed by the chapter's workId, and when no team is found the first
			// format argument becomes "x".
			if ( Cache.mst.charaTeam.ContainsKey( chapter.workId ) )
			{
				team = Cache.mst.charaTeam[ chapter.workId ];
			}
			return AppTextData.GetText( "Drama", 1101, new object[]{ team != null ? team.teamName : "x", chapter.chapterNo, orderNo, title } );
		}
	}

	public string fullTitleNo
	{
		get
		{
			MstMainStoryChapterData chapter = chapterData;
			MstMainStoryWorkData work = Cache.mst.GetMainStoryWorkData( chapter.workId );
			// Chapters flagged isNotDispChapter and stories of the event work show only the title,
			// without chapter and order numbers.
			if ( chapter.isNotDispChapter || work.isEvent )
			{
				return title;
			}
			return AppTextData.GetText( "Drama", 1201, new object[]{ chapter.chapterNo, orderNo, title } );
		}
	}

	public string TitleNo
	{
		get
		{
			MstMainStoryChapterData chapter = chapterData;
			// Uses the same text entry as fullTitleNo but with an empty title, so only the
			// numbering is produced.
			return AppTextData.GetText( "Drama", 1201, new object[]{ chapter.chapterNo, orderNo, string.Empty } );
		}
	}

	public MstMainStoryData( AppData appData )
	{
		this.appData	= appData;

		mainStoryId				= ( int )appData[ "main_story_id" ];
		chapterId				= ( int )appData[ "chapter_id" ];
		title					= ( string )appData[ "title" ];
		orderNo					= ( int )appData[ "order_no" ];
		advFileId				= ( string )appData[ "adv_file_id" ];
		resource				= ( string )appData[ "resource" ];
		conditionUserRank		= ( int )appData[ "condition_user_rank" ];
		conditionMainStoryId	= ( int )appData[ "condition_main_story_id" ];
		isOtherCondition		= ( bool )appData[ "is_other_condition" ];
		conditionDescription	= ( string )appData[ "condition_description" ];
		rewardId				= ( int )appData[ "reward_id" ];

		// The zero-date placeholder string is tested before the value is treated as a DateTime,
		// and it gives null.
		if ( ( string )appData[ "release_key_from" ] == "0000-00-00 00:00:00" )
		{
			releaseKeyFrom = null;
		}
		else
		{
			DateTime releaseFrom = ( DateTime )appData[ "release_key_from" ];
			// Dates at or after indefinitePeriodTo, or before indefinitePeriodFrom, also become
			// null, so only dates from indefinitePeriodFrom up to but not including
			// indefinitePeriodTo are kept.
			if ( releaseFrom.CompareTo( AppDefine.indefinitePeriodTo ) >= 0 )
			{
				releaseKeyFrom = null;
			}
			else if ( releaseFrom.CompareTo( AppDefine.indefinitePeriodFrom ) < 0 )
			{
				releaseKeyFrom = null;
			}
			else
			{
				releaseKeyFrom = ( DateTime )appData[ "release_key_from" ];
			}
		}
	}
}
