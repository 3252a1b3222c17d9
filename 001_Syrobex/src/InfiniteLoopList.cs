/*
 * Feeds an InfiniteScroll with data so that its items loop over a fixed list. InitLoopData copies
 * the caller's list and callback. OnPostSetupItems subscribes OnUpdateItem and unrestricts the
 * parent ScrollRect. OnUpdateItem then maps each unbounded item number onto the list by modulo and
 * passes that item's PrefabBehaviour and data to the callback.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

[RequireComponent(typeof(InfiniteScroll))]
public class InfiniteLoopList : UIBehaviour, IInfiniteScrollSetup {

	private InfiniteScroll _infiniteSc;
	/// <summary>
	/// Looks the component up once and caches it, and RequireComponent keeps it present.
	/// </summary>
	private InfiniteScroll inifiniteScroll{
		get{
			if (_infiniteSc == null) {
				_infiniteSc = GetComponent<InfiniteScroll> ();
			}
			return _infiniteSc;
		}
	}

	private object[] dataList;
	private Action<PrefabBehaviour,object> selectAction;
	private bool isFirst = true;

	public void InitLoopData<T>(System.Collections.Generic.List<T> _dataList,Action<PrefabBehaviour, object> selectAction){
		dataList = new object[_dataList.Count];
		for (int index = 0; index < _dataList.Count; index++) {
			dataList [index] = _dataList [index];
		}

		this.selectAction = selectAction;

		// The first call only stores the data. Later calls also reload the scroll's items.
		if (isFirst) {
			isFirst = false;
		} else {
			inifiniteScroll.ReLoadItem ();
		}
	} 

	public void CenterOn(object data){
		inifiniteScroll.CenterOn(GetTargetIndex( data ));
	}

	public int GetTargetIndex(object data){
		AppDebug.Log ("GetTargetObject:" + data, "Develop");
		if (dataList == null) {
			return 0;
		}
		for (int i = 0; i < dataList.Length; i++) {
			// The == operator on object compares references, so only the same instance from the
			// list matches. A miss returns 0, the same as the first item.
			if (dataList [i] == data) {
				AppDebug.Log ("return." + i, "Develop");
				return i;
			}
		}
		return 0;
	}

	public void OnPostSetupItems() {
		inifiniteScroll.onUpdateItem.AddListener (OnUpdateItem);

		//ループリストでは移動範囲の制限を外す
		GetComponentInParent<UnityEngine.UI.ScrollRect> ().movementType = UnityEngine.UI.ScrollRect.MovementType.Unrestricted;
	}

	public void OnUpdateItem(int itemCount,GameObject obj){
		if (dataList == null||0>= dataList.Length) {
			return;
		}
		// Modulo wraps item numbers in both directions. With 5 entries, 7 maps to 2, and -1 gives
		// -1 % 5 = -1, corrected to 4.
		int index = itemCount % dataList.Length;
		if (index < 0) {
			index = dataList.Length + index;
		}
		var _data = dataList[index];

		PrefabBehaviour _behavior = obj.GetComponent<PrefabBehaviour>();
		selectAction (_behavior, _data);
	}
}
