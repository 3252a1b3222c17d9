/*
 * Holds one slot of a unit formation: the unit it belongs to, its 1-based position number and the
 * user card placed there. A cardId of 0 means the slot is empty. The card and unit records are
 * looked up from the cache on each access rather than stored.
 */
using UnityEngine;


/// <summary>
/// User編成枠データ管理
/// 編成枠3つ一つ一つを管理
/// </summary>
public class UserUnitPositionData : BaseUserData
{
	/// <summary>
	/// 保存データのキー
	/// </summary>
	public static class KEY {
		public const string UNIT_ID = "unit_id";
		public const string POSITION_NO = "position_no";
	}

	public UserUnitPositionData( int unitNo, int positionNo , int userCardId= 0)
	{
		unitId         = unitNo;
		this.positionNo = positionNo;
		cardId         = userCardId;
	}
	public UserUnitPositionData( int unitNo, AppData appData)
	{
		unitId = unitNo;
		UpdateData( appData);
	}
	public int unitId        { get; private set; }
	public int positionNo    { get; private set; }
	/// <summary>
	/// Position 1 maps to index 0.
	/// </summary>
	public int positionNoIdx { get { return positionNo -1; } }
	public int cardId        { get; private set; }
	public bool isEmpty      { get { return cardId == 0; } }
	public UserCardData userCard
	{
		get
		{
			//cardIdからUserUnitCardの情報を流用する
			if (Cache.user.card.ContainsKey(cardId))
			{
				UserCardData userUnitCard = Cache.user.card[cardId];
				return userUnitCard;
			}
			return null;
		}
	}

	public MstCardData mstCard
	{
		get
		{
			// The master card is looked up with the same cardId that keys the user card cache.
			if (Cache.mst.card.ContainsKey(cardId))
			{
				return Cache.mst.card[cardId];
			}
			return null;
		}
	}

	public UserUnitData GetUnitData()
	{
		return Cache.user.unit[unitId];
	}


	public override void UpdateData( AppData appData)
	{
		// Only the position and the card id are read from the data; unitId stays as given to the
		// constructor.
		positionNo	= (int)appData[ "position_no"];
		cardId		= (int)appData[ "item_id"];
	}
}
