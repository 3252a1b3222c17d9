/*
 * Holds one story chapter row, copying its fields from AppData and keeping the row itself. It
 * builds the icon and background image names by placing resource into the DEFINE_FILE format for
 * each image type.
 */
using UnityEngine;

public class MstMainStoryChapterData
{
	public AppData	appData			{ get; protected set; }

	/// COMMON ///
	public int chapterId { get; private set; }
	public int workId { get; private set; }
	public int chapterNo { get; private set; }
	public string title { get; private set; }
	public string resource { get; private set; }
	public int orderNo { get; private set; }
	public bool isNotDispChapter
	{
		// Chapter numbers of 99999 and above count as not displayed, and
		// MstMainStoryData.fullTitleNo then shows only the bare title.
		get { return chapterNo >= 99999; }
	}


	/// <summary>
	/// アイコン画像リソース名の取得
	/// </summary>
	/// <value>The icon resource.</value>
	public string iconResource
	{
		get
		{ return string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.DRAMA_CHAPTER_ICON], resource); }
	}


	/// <summary>
	/// 背景画像リソース名の取得
	/// </summary>
	/// <value>The background resource.</value>
	public string bgResource
	{
		get
		{ return string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.DRAMA_CHAPTER_BG], resource); }
	}


	public MstMainStoryChapterData( AppData appData )
	{
		this.appData	= appData;

		chapterId	= ( int )appData[ "chapter_id" ];
		workId		= ( int )appData[ "work_id" ];
		chapterNo	= ( int )appData[ "chapter_no" ];
		title		= ( string )appData[ "chapter_title" ];
		resource	= ( string )appData[ "resource" ];
		orderNo		= ( int )appData[ "order_no" ];
	}
}
