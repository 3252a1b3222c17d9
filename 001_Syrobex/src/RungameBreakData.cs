/*
 * Holds a single lazily created store of the data needed to resume a run game, saved under the
 * "rungame_break" key through BreakDataBase's getters and setters. The result is kept as AppData
 * and rebuilt into a new RungameContext on each read.
 */
using System.Collections.Generic;

/// <summary>
/// ランゲームが途中で終わったときに、続きから戻るための情報。
/// すべて端末に保存する：状態・ユニット・トークンなどの値、ライブの ID（マスターから引き直す）、
/// 結果（RungameContext）、リザルト API のパラメータと応答、リザルト前のユーザーとカードの値。
/// </summary>
public class RungameBreakData : BreakDataBase
{
	private static RungameBreakData _instance;

	public static RungameBreakData instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new RungameBreakData();
			}
			return _instance;
		}
	}

	protected override string saveKey { get { return "rungame_break"; } }

	public int spotId
	{
		get { return GetInt("spot_id"); }
		set { SetValue("spot_id", value); }
	}

	public int atractionId
	{
		get { return GetInt("atraction_id"); }
		set { SetValue("atraction_id", value); }
	}

	public int specificNum
	{
		get { return GetInt("specific_num"); }
		set { SetValue("specific_num", value); }
	}

	/// <summary>
	/// ゲームの結果。保存した内容から毎回作り直す。
	/// </summary>
	public RungameContext stageResultInfo
	{
		get
		{
			// Each get returns a fresh object, so changes to it are not stored until it is
			// assigned back.
			AppData data = GetAppData("stage_result");
			if (data == null)
			{
				return null;
			}
			RungameContext context = new RungameContext();
			context.LoadAppData(data);
			return context;
		}
		set
		{
			SetAppData("stage_result", value.GetAppData());
			Save();
		}
	}
}
