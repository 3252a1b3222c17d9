using UnityEngine;

/// <summary>
/// 成長ボード系の定数
/// </summary>
public class DEFINE_GROWTH_BOARD
{
	//プロパティ.
	public float	FLT_EPSILON			= 1.192092896E-07F; ///< SO3暫定、FLT_EPSILONが手に入らないので

	/// <summary>
	/// ROW_COUNT and START_PANEL_INDEX are plain ints with no link between them, so the start index
	/// 2 is only in range while there are at least 3 rows.
	/// </summary>
	public const int		ROW_COUNT		= 5;		///< パネルの行数
	public const int		START_PANEL_INDEX = 2;		///< 　開始パネルのインデックス
	
	/// <summary>
	/// These strings are lookup keys, so a renamed value stops matching wherever the same key is
	/// written or read.
	/// </summary>
	public const string		PANEL_IMG_NAME = "PanelImgName";					///< パネル画像名
	public const string		ITEM_IMG_NAME = "ItemImageName";					///< アイテム画像名
	public const string		PANEL_EFFECT_DESCRIPTION = "PanelEffectDescription";///< パネル効果説明
	public const string		ITEM_COUNT = "ItemCount";							///< アイテム数
	public const string		PANEL_DATA = "PanelData";							///< パネルデータ
	public const string		PANEL_TOP_CTRL = "PanelTopController";				///< パネルトップコントローラー
	public const string		NOW_PARAM = "NowParam";		///< 現在パラメータ
	public const string		NEW_PARAM = "NewParam";		///< 新パラメータ
	
	public const string		USER_ITEM_DIC = "ItemDictionary";					///< ユーザー所持アイテム辞書

	//列挙型.
	//---------------------
	/// 開放条件種別
	public enum PANEL_CONDITION_TYPE {
		NONE = 0,	///< なし
		LEVEL = 301,
		MATURE_PARAM = 302,
		CHARA_RANK = 201,
		LACK = 303, // アイテム不足
		INTIMACY = 202,	///< 絆レベル
		EXTRA_RARITY = 304, ///< レアリティ限界突破
	}
	/// 開放状態種別
	public enum PANEL_STATUS {
		RELEASED = 0,		///< 開放済み
		CAN_RELEASE,		///< 開放可能
		NOT_RELEASE_PRE_PANEL, ///< 開放不可
		CANNOT_RELEASE,		///< 開放できない
		NOT_RELEASE_BOARD,	///< ボードで開放できない（限界突破以外）
	}	
}
