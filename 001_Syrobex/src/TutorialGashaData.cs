/*
 * Builds tutorial lottery data: selectNo becomes gashaId, which later formats the banner path.
 */
using System.Collections.Generic;

/// <summary>
/// チュートリアルで使用するガチャデータ
/// 実データでは取れないので、今回はこちらで作成します
/// </summary>
public class TutorialGashaData : GashaData {
	/// <summary>
	/// 選択したアイテムの番号、引くガチャ数、使用する石
	/// </summary>
	public TutorialGashaData(int selectNo, int gashaCount, int needStone) {
        this.gashaId = selectNo;
        this.rollInfoTable = new List<GashaData.RollInfo>();
        // The table always holds exactly one roll entry.
        this.rollInfoTable.Add(new GashaData.RollInfo(gashaCount, needStone));

    }
}
