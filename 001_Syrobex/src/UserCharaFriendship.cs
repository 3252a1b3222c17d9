/// <summary>
/// Holds the friendship points between one chara and a partner chara, together with the previous
/// value so that a change can be shown. Constructors set the cap to a fixed 10000 and start
/// previous equal to current. UpdateData takes the cap and both point values from a server map.
/// UpdateFriendPt and UpdateBeforePt let callers set the current and previous values by hand.
/// </summary>
public class UserCharaFriendship : BaseUserData
{
	/// <summary>
	/// Used only by the constructors. UpdateData takes the cap from friendship_point_max instead.
	/// </summary>
	private const int MAX_FRIENDSHIP_POINT = 10000;


	public UserCharaFriendship()
	{
	}

	public UserCharaFriendship(AppData appData)
	{
		UpdateData(appData);
	}

	public UserCharaFriendship(int charaId, int partnerCharaId, int friendshipPoint = 0)
	{
		this.charaId = charaId;
		this.partnerCharaId = partnerCharaId;
		this.friendshipPoint = friendshipPoint;
		// Previous starts equal to current, so no change is shown at first.
		this.preFriendshipPoint = friendshipPoint;
		this.maxFriendshipPoint = MAX_FRIENDSHIP_POINT;
	}

	public UserCharaFriendship(MstCharaFriendshipDefaultData master)
	{
		this.charaId = master.charaId;
		this.partnerCharaId = master.partnerCharaId;
		this.friendshipPoint = master.friendshipPoint;
		this.preFriendshipPoint = friendshipPoint;
		this.maxFriendshipPoint = MAX_FRIENDSHIP_POINT;
	}


	public int charaId { get; private set; }

	public int partnerCharaId { get; private set; }

	public int friendshipPoint { get; set; }

	public int preFriendshipPoint { get; set; }

	public int maxFriendshipPoint { get; private set; }

	public void UpdateFriendPt(int point)
	{
		// Setting both values leaves no change to show. UpdateBeforePt moves only the previous
		// value, so 200 before and 350 now shows a gain of 150.
		this.friendshipPoint = point;
		this.preFriendshipPoint = point;
	}

	public void UpdateBeforePt(int point)
	{
		this.preFriendshipPoint = point;
	}

	public override void UpdateData(AppData appData)
	{
		appData.GetData("chara_id", delegate (AppData val) { charaId = (int)val; });
		appData.GetData("partner_chara_id", delegate (AppData val) { partnerCharaId = (int)val; });
		// The old current value becomes previous unless friendship_point_before is sent. It has to
		// run before friendship_point is read.
		preFriendshipPoint = friendshipPoint;
		appData.GetData("friendship_point_before", delegate (AppData val) { preFriendshipPoint = (int)val; });
		appData.GetData("friendship_point", delegate (AppData val) { friendshipPoint = (int)val; });
		appData.GetData("friendship_point_max", delegate (AppData val) { maxFriendshipPoint = (int)val; });
	}

	public override AppData appData
	{
		get
		{
			// friendship_point_before is not written back.
			AppData appData = TreeData.Map;
			appData["chara_id"] = (TreeData)charaId;
			appData["partner_chara_id"] = (TreeData)partnerCharaId;
			appData["friendship_point"] = (TreeData)friendshipPoint;
			appData["friendship_point_max"] = (TreeData)maxFriendshipPoint;
			return appData;
		}
	}
}
