/*
 * Reads an effect boost record for one event type: its id, its activation chance and six add
 * values stored by BoostValueIndex slot. The positive values are also collected into effectBoost,
 * and GetEffectBoost looks up a slot and returns 0 for an unknown index.
 */
using System.Collections.Generic;

public class MstEventSpecificEffectBoost {
	/// <summary>
	/// Leaves both collections empty, so GetEffectBoost returns 0 for every index.
	/// </summary>
	public MstEventSpecificEffectBoost(){}
	public MstEventSpecificEffectBoost(AppData appData){
		this.appData = appData;
		// Each key is cast directly, so the record must contain all of them.
		this.id = (int)this.appData["id"];
		this.eventType = (AppDefine.EVENT_TYPE)(int)this.appData["event_type"];
		this.luck = (int)this.appData["luck"];
        // 変動値を作成
        this.dicBoostValueIndex.Add(BoostValueIndex.BoostValue00,(int)this.appData["add_event_point_percent"]);
        this.dicBoostValueIndex.Add(BoostValueIndex.BoostValue01,(int)this.appData["add_boost_value_1"]);
        this.dicBoostValueIndex.Add(BoostValueIndex.BoostValue02,(int)this.appData["add_boost_value_2"]);
        this.dicBoostValueIndex.Add(BoostValueIndex.BoostValue03,(int)this.appData["add_boost_value_3"]);
        this.dicBoostValueIndex.Add(BoostValueIndex.BoostValue04,(int)this.appData["add_boost_value_4"]);
        this.dicBoostValueIndex.Add(BoostValueIndex.BoostValue05,(int)this.appData["add_boost_value_5"]);
        foreach ( var valPair in dicBoostValueIndex ) {
            // effectBoost keeps only positive values, so its positions need not match the slots;
            // values 0, 10, 0, 5 give 10 and 5.
            if ( 0 < valPair.Value ) {
                this.effectBoost.Add(valPair.Value);
            }
        }

	}

	public AppData appData { get; private set; }
	/// <summary>
	/// 福の神マスターID
	/// </summary>
	public int id { get; private set; }
	/// <summary>
	/// 福の神が発動できるイベント
	/// </summary>
	public AppDefine.EVENT_TYPE eventType { get; private set; }
	/// <summary>
	/// 発動確率。例5%→500になっています
	/// </summary>
	public int luck { get; private set; }

	public Dictionary<BoostValueIndex, int> dicBoostValueIndex = new Dictionary<BoostValueIndex, int>();
    public List<int> effectBoost = new List<int>();
    public enum BoostValueIndex {
        BoostValue00,
        BoostValue01,
        BoostValue02,
        BoostValue03,
        BoostValue04,
        BoostValue05,
        Max,
    }

    /// <summary>
    /// Max is never stored as a key, so index 6 returns 0 like any other index out of range.
    /// </summary>
    public int GetEffectBoost(int index) {
        if ( this.dicBoostValueIndex.ContainsKey((BoostValueIndex)index) ) {
            return this.dicBoostValueIndex[(BoostValueIndex)index];
        }
        return 0;
    }
    
}
