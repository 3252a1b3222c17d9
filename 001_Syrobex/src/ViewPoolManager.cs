/*
 * Defines the per-list strategy a view pool uses. It decides whether an entry is shown, creates
 * the entry's view from one named prefab, fills that view from the entry's data, and lets the
 * owner adjust it. The behaviour comes from delegates given at construction. contentsInfoList
 * holds the entries and parentView the parent transform.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PoolPrefabStratage : IPoolPrefabStratage {

  public List<PoolPrefabContentsInfo> contentsInfoList {
    get { return _contentsInfoList; }
    set { _contentsInfoList = value; }
  }

  private List<PoolPrefabContentsInfo> _contentsInfoList = new List<PoolPrefabContentsInfo>();

  private Action<PoolPrefabContentsInfo, object> dataViewInitAction;
  private Func<PoolPrefabContentsInfo, bool> checkDisplayFunc;
  private Action<PrefabBehaviour> updateAction;

  private string prefabName;

  private Transform _parentView;
  public Transform parentView {
    get { return _parentView; }
    set { _parentView = value; }
  }

  public PoolPrefabStratage(Action<PoolPrefabContentsInfo, object> dataViewInitAction, Func<PoolPrefabContentsInfo, bool> checkDisplayFunc, string prefabName) {
    // This form passes no update action, so UpdateTranceform does nothing.
    Init(dataViewInitAction, checkDisplayFunc, null, prefabName);
  }

  public PoolPrefabStratage(Action<PoolPrefabContentsInfo, object> dataViewInitAction, Func<PoolPrefabContentsInfo, bool> checkDisplay, Action<PrefabBehaviour> updateAction, string prefabName) {
    Init(dataViewInitAction, checkDisplay, updateAction, prefabName);
  }

  protected void Init(Action<PoolPrefabContentsInfo, object> dataViewInitAction, Func<PoolPrefabContentsInfo, bool> checkDisplayFunc, Action<PrefabBehaviour> updateAction, string prefabName) {
    this.dataViewInitAction = dataViewInitAction;
    this.checkDisplayFunc = checkDisplayFunc;
    this.updateAction = updateAction;
    this.prefabName = prefabName;
  }

  /// <summary>
  /// With no check function every entry is shown.
  /// </summary>
  public virtual bool IsDisplay(PoolPrefabContentsInfo info) {

    if (checkDisplayFunc != null) {
      return checkDisplayFunc(info);
    }

    return true;
  }

  public virtual void UpdateTranceform(PoolPrefabContentsInfo info) {

    // Skips entries whose view hasn't been created yet.
    if (updateAction != null && info.prefabComponent != null) {
      updateAction(info.prefabComponent);
    }
  }

  public void DataViewInit(PoolPrefabContentsInfo info) {
    // Needs a non-null init action, which receives the entry together with the entry's own data.
    dataViewInitAction(info, info.data);
  }

  public virtual PrefabBehaviour Instantiate(PoolPrefabContentsInfo info, Transform parent) {
    
    // Each instance is named by its entry index padded to ten digits, for example idx 42 gives
    // 0000000042, so the names sort in entry order.
    PrefabBehaviour ins = null;

    // プール内のコンテンツの番号を名前にしてビューをインスタンス化
    PrefabBehaviour.Load<PrefabBehaviour>(prefabName, parent, (_view) => {
      ins = _view;
    }, false, string.Format("{0:D10}", info.idx));

    // ins is set only if Load invokes the callback before returning; otherwise this returns null.
    return ins;
  }
}

public interface IPoolPrefabStratage {

  List<PoolPrefabContentsInfo> contentsInfoList { get; set; }
  bool IsDisplay(PoolPrefabContentsInfo info);
  void UpdateTranceform(PoolPrefabContentsInfo info);
  void DataViewInit(PoolPrefabContentsInfo info);

  PrefabBehaviour Instantiate(PoolPrefabContentsInfo info, Transform parent);
}
