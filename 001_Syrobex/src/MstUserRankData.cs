using UnityEngine;

/// <summary>
/// マスターデータのユーザーランク情報
/// </summary>
public class MstUserRankData : LevelExpData{

	private int 			rank;
	private int 			exp;
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="appData">App data.</param>
	public MstUserRankData(AppData appData){
		// rank
		rank = (int)appData["rank"];

		// exp_from is the total experience at which this rank starts.
		exp = (int)appData["exp_from"];
	}

	public override int level{
		get{
			return rank;
		}
	}
	public override int needExpValue{
		get{
			return exp;
		}
	}

	private MstUserRankData _nextLvRankData;
	/// <summary>
	/// 次のレベルのデータ
	/// </summary>
	/// <value>The type of the next lv rank data.</value>
	public MstUserRankData nextLvRankData{
		get{
			if(_nextLvRankData == null){
				// 一度もアクセスしてなかったら
				if(Cache.mst.userRank.ContainsKey(level+1)){
					_nextLvRankData = Cache.mst.userRank[level+1];
				}
			}
			return _nextLvRankData;
		}
	}
	public override int nextExpValue{
		get{
			if(nextLvRankData == null){
				// At the highest rank the next threshold equals this rank's own threshold.
				return needExpValue;
			}
			return nextLvRankData.needExpValue;
		}
	}
}
