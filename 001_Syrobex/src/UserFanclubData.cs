/*
 * Builds fan club membership data locally, with a random membership number and at most one
 * randomly chosen tier that lasts 20 days from now. Each isActive check needs that tier's limit to
 * be later than AppDefine.indefinitePeriodFrom and not yet passed.
 */
using System;

public class UserFanclubData {

	public MstFanClubData mstFanClub{ private set; get; }
	public int memberShipNo{private set; get;}

	public DateTime limitDatePlatinum{ private set; get;}
	public DateTime limitDateGold{ private set; get;}
	public DateTime limitDateSilver{ private set; get;}

	public bool isActivePlatinum{ get{ return (AppDefine.indefinitePeriodFrom < limitDatePlatinum && AppDateTime.Now <= limitDatePlatinum); } }
	public bool isActiveGold{ get{ return (AppDefine.indefinitePeriodFrom < limitDateGold && AppDateTime.Now <= limitDateGold); } }
	public bool isActiveSilver{ get{ return (AppDefine.indefinitePeriodFrom < limitDateSilver && AppDateTime.Now <= limitDateSilver); } }

	public UserFanclubData( MstFanClubData mst )
	{
		this.mstFanClub = mst;
		// The upper bound of the int Range is exclusive, so the number runs from 10000000 to
		// 99999998.
		this.memberShipNo = UnityEngine.Random.Range(10000000, 99999999);

		// DateTime.MinValue is never later than indefinitePeriodFrom, so a tier left at MinValue
		// always reads as inactive.
		this.limitDatePlatinum = DateTime.MinValue;
		this.limitDateGold     = DateTime.MinValue;
		this.limitDateSilver   = DateTime.MinValue;

		// ２０日間有効なデータをランダムで
		int rand = UnityEngine.Random.Range(0, 10);
		if (rand <= 2) {
			this.limitDatePlatinum = AppDateTime.Now.AddDays (20);
		} else if (rand <= 4) {
			this.limitDateGold = AppDateTime.Now.AddDays (20);
		} else if (rand <= 6) {
			this.limitDateSilver = AppDateTime.Now.AddDays (20);
		}
	}
}
