/*
 * Wraps a scrolling list with a center-on-child snapper. InitData fills the list and stores a
 * callback plus an optional item to start on. Each frame while the snapper is idle, Update first
 * snaps to that item once, then passes the PrefabBehaviour under each newly centered object to the
 * callback. CenterOn lets callers snap by transform or by data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SelectCenterListComponent : PrefabBehaviour {

	[SerializeField]
	DataViewListScrollComponent listComponent = null;

	[SerializeField]
	CenterOnChild centerOn = null;

	private object firstSetData = null;
	private GameObject preCenter = null;
	/// <summary>
	/// Set by InitData, so the initial snap is tried exactly once per data set.
	/// </summary>
	private bool isFirst = true;

	private Action<PrefabBehaviour> centerChangedAction = null;

	public GameObject  GetCenterObject() {
		if( centerOn != null ) {
			return centerOn.centeredObject;
		}
		return null;
	}

	public void InitData<T>( List<T> listData, string listPrefabPath, Action<PrefabBehaviour, object> actInitListView ,Action<PrefabBehaviour> actCenterChanged, object firstDisplayData = null ) {
		listComponent.InitData<T>( listData, listPrefabPath, actInitListView );
		centerChangedAction = actCenterChanged;
		firstSetData = firstDisplayData;
		isFirst = true;
	}

	// Update is called once per frame
	void Update () {
		if( !centerOn.isMoving ) {
			
			bool isDone = true;
			if( isFirst ) {
				AppDebug.Log("SetFirstData:" + firstSetData, "Develop");
				if( firstSetData != null ) {
					
					Transform target = listComponent.GetTargetObject(firstSetData);
					if( target != null ) {
						AppDebug.Log("SetFirstData.CenterOn:" + target, "Develop");
						centerOn.CenterOn(target, false);
						// Holds back the change report until a later idle frame, after this snap
						// has run.
						isDone = false;
					}
				}
				isFirst = false;
			
			}
			// Fires only when the centered object differs from the last one seen; a change to null
			// updates preCenter but OnCenterChanged drops it.
			if( isDone && preCenter != centerOn.centeredObject ) {
				OnCenterChanged( centerOn.centeredObject );
				preCenter = centerOn.centeredObject;
			}
		}
	}

	private void OnCenterChanged(GameObject centerObj ) {
		if( centerOn == null || centerObj == null ) {
			return;
		}
		PrefabBehaviour pb = centerObj.transform.FindInChild<PrefabBehaviour>();
		if( centerChangedAction != null ) {
			centerChangedAction(pb);
		}
	}

	public void CenterOn(Transform target) {
		if( centerOn == null ) {
			return;
		}
		centerOn.CenterOn(target);

	}

	public void CenterOn(object data) {
		if( centerOn == null ) {
			return;
		}
		// Data with no matching list item leaves the current center as it is.
		Transform target = listComponent.GetTargetObject(data);
		
		if( target != null ) {
			centerOn.CenterOn(target);
		}

	}

}
