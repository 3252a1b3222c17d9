using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// スポットデータ表示Ｂｅｈａｖｉｏｒ
/// </summary>
public class SpotDataView : PrefabBehaviour
{
    public bool isSelected { get; private set; }

    [SerializeField]
    private Text txtName;

    [SerializeField]
    private Text txtTimeFixed;

    [SerializeField]
    protected GameImageView spotImageView;

    [SerializeField]
    private ButtonComponent selectButton;
    // NEWアイコン用オブジェクト
    [SerializeField]
    [DisplayName("Newアイコンオブジェクト")]
    private GameObject objNewIcon;

    // 時限開放アイコン用オブジェクト
    [SerializeField]
    [DisplayName("時限開放アイコンオブジェクト")]
    private GameObject objForceIcon;

    /// <summary>
    /// The tap callback gets myData, which may be null if Init was given null.
    /// </summary>
    private Action<MstMapSpotData> tapAction;
    /// <summary>
    /// 継承先からでも使用するので、アクセス修飾子はデフォルトではなくprotected
    /// </summary>
    protected MstMapSpotData myData;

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

    void Awake()
    {
        selectButton.SetBtnInit(OnButton);
        SetNewIcon(false);
    }

    /// <summary>
    /// スポットデータの初期
    /// </summary>
    /// <param name="data"></param>
    /// <param name="_tapAction"></param>
    public virtual void Init(MstMapSpotData data, Action<MstMapSpotData> _tapAction = null)
    {
        myData = data;

        if (data != null)
        {
            txtName.SetLabel(data.name);

            // The timed-unlock text comes from the "Map" text table, entry 2, whatever the spot
            // is.
            txtTimeFixed.SetLabel(AppTextData.GetText("Map", 2));
        }

        tapAction = _tapAction;
    }

    protected virtual void OnButton()
    {
        if (tapAction != null)
        {
            tapAction(myData);
        }
    }

    /// <summary>
    /// 外部から自身のスポットを文字列かつされたとき
    /// </summary>
    /// <param name="selectSpotId"></param>
    public void OnSelected(int selectSpotId)
    {
        bool isSelect = myData != null && myData.spotId == selectSpotId;

        OnSelected(isSelect);
    }

    /// <summary>
    /// 絵文字列かけていたいか？
    /// </summary>
    /// <param name="isSelect">If set to <c>true</c> is select.</param>
    public void OnSelected(bool isSelect)
    {
        // isSelected is recorded before the objects are toggled, so callers can read the state
        // even if the arrays are empty.
        isSelected = isSelect;

        for (int i = 0; i < activeObjects.Length; ++i)
        {
            activeObjects[i].SafeActive(isSelect);
        }

        for (int i = 0; i < unactiveObjects.Length; ++i)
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
        if (null != objNewIcon)
        {
            objNewIcon.SafeActive(isNew);
        }
    }

    /// <summary>
    /// 時限開放アイコンが存在していた場合は、表示状態を制御
    /// </summary>
    /// <param name="isBadge"> TRUE = 時限開放表示する</param>
    public void SetForceIcon(bool isBadge = false)
    {
        if(null != objForceIcon){
            objForceIcon.SafeActive(isBadge);
        }
    }

}
