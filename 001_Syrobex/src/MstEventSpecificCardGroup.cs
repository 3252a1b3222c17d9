/*
 * Builds a card group's boost parameters. The constructor gathers six values into valueList, and
 * if the event master exists it wraps each one in a BoostParam adjusted by event type. It stores
 * them by slot in dicBoostParam and keeps the positive ones in boostList. GetBoostParam indexes
 * the filtered list and GetBoostParamDic the slot map, and both return null when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class MstEventSpecificCardGroup {
	/// <summary>
	/// One display value for a slot: value is the adjusted number, valueText is its text, and title
	/// is the slot name from the event's naming master when there is one.
	/// </summary>
	public class BoostParam {
		public string title;
		public int value;
		public string valueText;
		public ValueIndex index;
		public BoostParam(AppDefine.EVENT_TYPE _eventType, ValueIndex _index, int _value, MstEventSpecificName _mstEventSpecificName) {
			value = _value;
			index = _index;
			title = string.Empty;
			switch (_eventType) {
			case AppDefine.EVENT_TYPE.NONE:
			default:
				break;
			case AppDefine.EVENT_TYPE.LIVE_ITEM_EVENT:
			case AppDefine.EVENT_TYPE.BOX_EVENT:
			case AppDefine.EVENT_TYPE.RAID_EVENT:
				// For these event types only slot 0 is offset, so a stored 120 becomes 20.
				if (ValueIndex.Value00 == index)
				{
					value = _value - 100;
				}
				break;
			case AppDefine.EVENT_TYPE.SUGOROKU_EVENT:
				break;
			case AppDefine.EVENT_TYPE.GROWTH_EVENT:
				// Growth events do the reverse: every slot except 0 is offset by 100, so a boost
				// of 150 shows as 50 while slot 0 keeps its raw value.
				if (ValueIndex.Value00 != index) {
					value = _value - 100;
				}
				break;
			}
			valueText = value.ToString();
			mstEventSpecificName = _mstEventSpecificName;
			// When a naming master exists, its name and formatted text replace the empty title and
			// the plain number.
			if ( mstEventSpecificName != null ) {
                title = mstEventSpecificName.GetName((int)index);
                valueText = mstEventSpecificName.GetValue((int)index,value);
			}
		}

		/// <summary>
		/// Copies the numbers and texts but takes the naming master from the given eventId, which
		/// later AddValue calls use for formatting.
		/// </summary>
		public BoostParam(BoostParam param, int eventId){
			this.title = param.title;
			this.value = param.value;
			this.valueText = param.valueText;
			this.index = param.index;
			this.mstEventSpecificName = Cache.mst.GetEventSpecificName(eventId);
		}

        public MstEventSpecificName mstEventSpecificName { get; private set; }

		/// <summary>
		/// Adds to the already adjusted value and rebuilds valueText as the constructor does, so 20
		/// plus 5 gives 25.
		/// </summary>
		public void AddValue(int _value) {
			value += _value;
			valueText = value.ToString();
			if (mstEventSpecificName != null) {
                valueText = mstEventSpecificName.GetValue((int)index,value);
			}
		}
	}

	public enum ValueIndex {
		Value00,
		Value01,
		Value02,
		Value03,
		Value04,
		Value05,
		Max,
	}

	public MstEventSpecificCardGroup(AppData appData) {
		this.appData = appData;
		// The order of these calls decides which value lands in which ValueIndex slot, because the
		// loop below reads valueList by position.
		this.appData.GetData("event_point_percent",(val)=>{valueList.Add((int)val);});
		this.appData.GetData("boost_value_1",(val)=>{valueList.Add((int)val);});
		this.appData.GetData("boost_value_2",(val)=>{valueList.Add((int)val);});
		this.appData.GetData("boost_value_3",(val)=>{valueList.Add((int)val);});
		this.appData.GetData("boost_value_4",(val)=>{valueList.Add((int)val);});
		this.appData.GetData("boost_value_5",(val)=>{valueList.Add((int)val);});
		// 詳細変動値を作成
		var mstEventData = Cache.mst.GetEventData(eventId);
		// Without an event master no BoostParam is built, so both collections stay empty and both
		// getters return null.
		if (mstEventData != null) {
			var mstEventSpecificName = Cache.mst.GetEventSpecificName(this.eventId);
			for (int i = 0; i < (int)ValueIndex.Max; i++) {
				var param = new BoostParam(mstEventData.eventType, (ValueIndex)i, this.valueList[i], mstEventSpecificName);
				this.dicBoostParam.Add ((ValueIndex)i, param);
			}

			foreach( var kv in dicBoostParam ) {
				var param = kv.Value;
				// Zero and negative adjusted values are left out of boostList, so its indices can
				// differ from slot numbers.
				if ( 0 < param.value ) {
					this.boostList.Add(param);
				}
			}
		}
	}
	// 親から受け取ったDictionaryデータ
	public AppData appData { get; private set; }
	// id
	public int id { get { return (int)appData["id"]; } }
	// イベントID
	public int eventId { get { return (int)appData["event_id"]; } }
	// カードグループID
	public int cardGroupId { get { return (int)appData["card_group_id"]; } }
	// カードグループ説明文
	public string description { get { return (string)appData["description"]; } }
	// 配列用
	public int orderNo { get { return (int)appData["order_no"]; } }
	// フル画像用ディスプレイフラグ
	public bool isDisplayAllcard { get { return appData.ContainsKey("is_show_image") ? (bool)appData["is_show_image"] : false; } }

	public List<int> valueList = new List<int>();
	// 変動値
	public Dictionary<ValueIndex, BoostParam> dicBoostParam = new Dictionary<ValueIndex, BoostParam>();

	// 変動値
	public List<BoostParam> boostList = new List<BoostParam>();

	public BoostParam GetBoostParam(int index) {
		if ( 0 <= index && index < this.boostList.Count ) {
			return this.boostList[index];
		}
		return null;
	}
	public BoostParam GetBoostParamDic(int index) {
		if ( this.dicBoostParam.ContainsKey((ValueIndex)index) ) {
			return this.dicBoostParam[(ValueIndex)index];
		}
		return null;
	}

}
