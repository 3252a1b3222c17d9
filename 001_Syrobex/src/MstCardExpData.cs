/// <summary>
/// カードレベル/経験値データ
/// </summary>
public class MstCardExpData : LevelExpData
{
	/// <summary>
	/// レベル
	/// </summary>
	private int _lv;
	/// <summary>
	/// 次のレベルになるまで必要な経験値(レベルアップ分)
	/// </summary>
	private int _needExp;
	/// <summary>
	/// 必要な経験値の合計
	/// </summary>
	private int _nextExp;
	/// <summary>
	/// レベルを取得
	/// </summary>
	public override int level
	{
		get
		{
			return this._lv;
		}
	}
	/// <summary>
	/// カード経験値/レベルデータ
	/// </summary>
	/// <param name="lv">Lv.</param>
	/// <param name="growthType">Growth type.</param>
	public MstCardExpData (int lv, AppDefine.CARD_GROWTH_TYPE growthType)
	{
		this._lv = lv;

		// レベルアップに必要なカード経験値を取得
		int need_exp = AppUtilityCalculate.GetNeedCardExp (lv, growthType);

		// 次のレベル到達までに必要なカードの経験値
		int next_exp = AppUtilityCalculate.GetNeedCardExp (lv + 1, growthType);

		this._needExp = need_exp;
		this._nextExp = next_exp;
	}

	/// <summary>
	/// 次のランクに到達するまで必要な経験値　これからのパラメータ取得用
	/// </summary>
	/// <value>The needed experience value.</value>
	public override int needExpValue
	{
		get
		{
			return this._needExp;
		}
	}

	/// <summary>
	/// 次のランクに到達するまで必要な経験値　パラメータ取得用
	/// </summary>
	/// <value>The needed experience value.</value>
	public override int nextExpValue
	{
		get
		{
			return this._nextExp;
		}
	}
}
