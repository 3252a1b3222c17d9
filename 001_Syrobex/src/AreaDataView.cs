/*
 * Shows one map area as a selectable list entry. Init stores the area and the tap callback, sets
 * the name, and shows the normal-only or random-only object. OnButton passes the stored area back
 * to that callback. Selection state and the NEW icon are driven from outside through OnSelected
 * and SetNewIcon.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class AreaDataView : PrefabBehaviour {

	[SerializeField]
	private Text txt;

	[SerializeField]
	private ButtonComponent selectButton;

	[SerializeField]
	private GameObject NewGmo;

	private Action<MstMapAreaData> tapAction;

	/// <summary>
	/// 解放済み以上のエリア（ノーマル）で表示するオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject objOnlyNormal;
	/// <summary>
	/// 解放済み以上のエリア（ランダム）で表示するオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject objOnlyRandom;

	/// <summary>
	/// isSelect == true の場合に、active にするオブジェクトの配列
	/// </summary>
	[SerializeField]
	private GameObject[] activeObjects = new GameObject[0];
	/// <summary>
	/// isSelect == true の場合に、unactive にするオブジェクトの配列
	/// </summary>
	[SerializeField]
	private GameObject[] unactiveObjects = new GameObject[0];

	public MstMapAreaData myData { get; private set; }

	void Awake()
	{
		// The button is wired once here, so taps work only after Init has stored a callback;
		// before that a tap does nothing.
		selectButton.SetBtnInit(OnButton);

		NewGmo.SafeActive(false);

	}

	public void Init(MstMapAreaData data, Action<MstMapAreaData> _tapAction = null)
	{
		myData = data;

		if(data != null)
		{
			txt.SetLabel(data.name);
		}

		// With null data both area-type objects are hidden, and the name label keeps its previous
		// text.
		objOnlyNormal.SafeActive(data != null && !data.isRandomArea);
		objOnlyRandom.SafeActive(data != null && data.isRandomArea);

		tapAction = _tapAction;
	}

	void OnButton()
	{
		if(tapAction != null)
		{
			tapAction(myData);
		}
	}

	public void OnSelected(int selectedAreaId)
	{
		// A null area never counts as selected, so every selection object goes to its unselected
		// state.
		bool isSelect = myData != null && myData.id == selectedAreaId;

		OnSelected(isSelect);
	}

	/// <summary>
	/// Each listed object is set to the opposite state of its counterpart array; empty arrays make
	/// this a no-op.
	/// </summary>
	public void OnSelected(bool isSelect)
	{
		for(int i = 0; i < activeObjects.Length; ++i)
		{
			activeObjects[i].SafeActive(isSelect);
		}
		for(int i = 0; i < unactiveObjects.Length; ++i)
		{
			unactiveObjects[i].SafeActive(!isSelect);
		}
	}


    /// <summary>
    /// NEWアイコンが存在していた場合は、NEWアイコンの表示状態を制御
    /// </summary>
    /// <param name="isNew">If set to <c>true</c> is new.</param>
    public void SetNewIcon(bool isNew = false)
    {
        if (null != NewGmo)
        {
            NewGmo.SafeActive(isNew);
        }
    }

}
