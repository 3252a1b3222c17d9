/// <summary>
/// 成長ボード(m_growth_board)の一行。API の応答(SetGrowthApiMasterData)から作られ、
/// 完成したかどうかはクライアント側でだけ持つ。
/// </summary>
public class MstGrowthBoardData
{
	public AppData appData { get; private set; }		// 親から受け取ったDictionaryデータ
	public int boardId			{ get { return (int)appData["growth_board_id"]; } }			// ボードID
	public int cardId			{ get { return (int)appData["card_id"]; } }					// カードID
	public int releaseOrderNum	{ get { return (int)appData["release_order_num"]; } }		// 解放の順番(1から)
	public int completeRewardGroupId	{ get { return (int)appData["complete_reward_group_id"]; } }	// 完成報酬のグループ(0は無し)

	// 完成したか(クライアント側のみで使用)
	public bool isComplete { get; private set; }
	/// <summary>
	/// isComplete is not read from the row: as an auto-property it starts false and changes only
	/// through this setter, so a new instance built from fresh master data reports incomplete until
	/// client code calls SetComp again.
	/// </summary>
	public void SetComp( bool isComp )
	{
		isComplete = isComp;
	}

	public MstGrowthBoardData( AppData appData )
	{
		this.appData = appData;
	}
}
