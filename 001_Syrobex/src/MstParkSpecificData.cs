/*
 * Wraps one park special row and points from it into three master cache tables. type decides which
 * target table applies: charaGroupData answers only for CHARA and cardGroupData only for CARD, and
 * each returns null for the other type or for a group ID absent from its dictionary.
 * effectGroupData is looked up by effectGroupId whatever the type.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// ツキノデートのスペシャル(m_park_specific)の一行。type がキャラなら target_group_id は
/// キャラグループ、カードならカードグループを指す。
/// </summary>
public class MstParkSpecificData
{
	/// <summary>
	/// スペシャルの種類
	/// </summary>
	public enum PARK_SPECIFIC_TYPE
	{
		/// <summary>
		/// The numbers mirror the raw type column converted by the type property, so CARD follows
		/// as 2.
		/// </summary>
		CHARA = 1,	// 日付別のキャラ
		CARD,		// 期間中のカード
	}

	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	public string name			{ get { return (string)appData["name"]; } }			// スペシャル名
	public string description	{ get { return (string)appData["description"]; } }	// 説明文
	public int targetGroupId	{ get { return (int)appData["target_group_id"]; } }	// 対象のグループ
	public int effectGroupId	{ get { return (int)appData["effect_group_id"]; } }	// 効果のグループ
	public int orderNo			{ get { return (int)appData["order_no"]; } }		// 表示順
	public bool isShowImage		{ get { return (bool)appData["is_show_image"]; } }	// カード画像を並べて出すか
	// スペシャルの種類
	public PARK_SPECIFIC_TYPE type { get { return SystemUtility.ConvertEnumVaule<PARK_SPECIFIC_TYPE>( (int)appData["type"] ); } }
	// 期間中か
	public bool isTerm { get { return AppDateTime.IsWithIn( (DateTime)appData["valid_from"], (DateTime)appData["valid_to"] ); } }

	/// <summary>
	/// 対象のキャラ。キャラのスペシャルでなければnull。
	/// </summary>
	public List<MstParkSpecificCharaGroupData> charaGroupData
	{
		get
		{
			if ( type != PARK_SPECIFIC_TYPE.CHARA ) return null;
			// ContainsKey guards the indexer, which would otherwise throw for a targetGroupId
			// missing from the cache.
			return Cache.mst.parkSpecificCharaGroupData.ContainsKey( targetGroupId ) ? Cache.mst.parkSpecificCharaGroupData[targetGroupId] : null;
		}
	}

	/// <summary>
	/// 対象のカード(カードID毎)。カードのスペシャルでなければnull。
	/// </summary>
	public IDictionary<int, List<MstParkSpecificCardGroupData>> cardGroupData
	{
		get
		{
			// A CHARA special gets null here even when its targetGroupId exists in the card
			// dictionary, since one ID field serves both types.
			if ( type != PARK_SPECIFIC_TYPE.CARD ) return null;
			return Cache.mst.parkSpecificCardGroupData.ContainsKey( targetGroupId ) ? Cache.mst.parkSpecificCardGroupData[targetGroupId] : null;
		}
	}

	/// <summary>
	/// 施設ID毎の効果。
	/// </summary>
	public IDictionary<int, MstParkSpecificEffectGroupData> effectGroupData
	{
		get { return Cache.mst.parkSpecificEffectGroupData.ContainsKey( effectGroupId ) ? Cache.mst.parkSpecificEffectGroupData[effectGroupId] : null; }
	}

	public MstParkSpecificData( AppData appData )
	{
		this.appData = appData;
	}
}
