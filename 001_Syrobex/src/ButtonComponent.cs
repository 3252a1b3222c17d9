/*
 * Turns Unity pointer events on a UI object into named triggers (click, double click, press,
 * release, enter, exit, long hold) and runs the BtnOption registered for each one. The BtnInit
 * overloads build or accept a BtnOption and store it per trigger. The pointer handlers and the
 * per-frame long-press check all call Done. Done first passes a static per-trigger time-and-frame
 * gate that every button shares, then runs the option and plays its sound effect. A long hold is
 * tracked from OnPointerDown through Update, which loads a progress view, fills it, and fires
 * OnLongHold one frame after the hold time passes. The extension class forwards to BtnInit only
 * when the component reference is not null.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

public class ButtonComponent : ContentsBehaviour
	, IPointerClickHandler
	, IPointerDownHandler
	, IPointerUpHandler
	, IPointerEnterHandler
	, IPointerExitHandler
{
    /// <summary>
    /// When true, Done runs the option even if the shared gate in CheckButtonMultiable rejects the
    /// press; the gate is still checked and, on a pass, updated either way.
    /// </summary>
    [SerializeField, DisplayName("ほぼ同時押しの排他制御")]
    bool isEnableMultipleButton = false;

    /// <summary>
    /// When false, every pointer handler drops events whose pointerId is above 0, so only touch 0
    /// or a mouse pointer (negative ids) reaches the triggers.
    /// </summary>
    [DisplayName("マルチタップの許容")]  
    public bool isEnableMutiTap = false;

	public enum Trigger
	{
        OnClick,
        OnMouseOver,
        OnMouseOut,
        OnLongHold,
        OnButtonDown,
        OnRelease,
        OnDoubleClick
	}
	/// <summary>
	/// Default trigger used by the BtnInit and Done overloads that take no trigger.
	/// </summary>
	[SerializeField]
	Trigger trigger = Trigger.OnClick;

    /// <summary>
    /// Default sound effect id for the overloads that take none; PlaySe treats 0 as silent.
    /// </summary>
    [SerializeField, CallFunction("DrawSEList", false)]
    int seId = 0;

    /// <summary>
    /// Keeps hover events paired: enter fires only while this is false, exit only while it is true.
    /// </summary>
    bool mHighlighted = false;

    public Text txtName;
    [SerializeField, DisplayName("ON時")]
    GameObject gmoON;
    [SerializeField, DisplayName("ON Text")]
    Text onText;
    [SerializeField, DisplayName("OFF時")]
    GameObject gmoOFF;
    [SerializeField, DisplayName("OFF Text")]
    Text offText;

    [DisplayName("クリック時の演出を入れる")]
    [SerializeField]
    private bool useButtonClickedEffect = true;

    [SerializeField]
    public float longTapDuration = 0.5f;
    /// <summary>
    /// Two clicks closer than this many seconds of real time count as a double click in
    /// OnPointerClick.
    /// </summary>
    private float doubleTapThreshold = 0.2f;
    
	/// <summary>
	/// Press tween; BtnInit and ChangeButtonClickEffect find it or add it when the click effect is
	/// on.
	/// </summary>
	[SerializeField]
	ButtonScaler scaler = null;

	/// <summary>
	/// Real time of the last single click; it is set to 0 after a double click, so a third quick
	/// click starts a new single click.
	/// </summary>
	float lastClickedTime;

#region 排他制御
    // ほぼ同じ時間に押されても実行されてしまう対策
	private bool CheckButtonMultiable(Trigger checkTrigger)
	{
        // モーダルシーンでイレギュラーが起きるので例外処理
        if (checkTrigger == Trigger.OnMouseOut ||
            checkTrigger == Trigger.OnMouseOver)
        {
            // Hover triggers bypass the gate and record nothing, so they neither block nor are
            // blocked.
            return true;
        }

		// The first use of a trigger since startup records its time and frame and passes.
		if(!ButtonPreUsedTimeData.ContainsKey(checkTrigger) || 
		   !ButtonPreUsedFrameData.ContainsKey(checkTrigger))
		{
			SetButtonMutiable(checkTrigger);
			return true;
		}

		float preUsedTime = ButtonPreUsedTimeData[checkTrigger];
		int preUsedFrame = ButtonPreUsedFrameData[checkTrigger];
		// Passes only if at least permissionTime has passed since this trigger was last recorded,
		// by any button, and the loop counter has moved on. For example, a record at 5.00 s
		// rejects a press at 5.05 s, while a press at 5.12 s in a later loop passes. A rejected
		// press leaves the record unchanged.
		if( Time.realtimeSinceStartup - preUsedTime >= permissionTime && 
			preUsedFrame != Syrobex.SyrobexSystem.loopCount) 
		{
			SetButtonMutiable(checkTrigger);
			return true;
		}else{
			AppDebug.Log ("MultiblePushed: Time[" + Time.realtimeSinceStartup
				+ ":" + preUsedTime + "], frame[" 
				+ Syrobex.SyrobexSystem.loopCount
				+ ":" + preUsedFrame + "]"
				+ "Trigger[" + checkTrigger + "]", "Develop");			
		}
		return false;
	}

	/// <summary>
	/// Records the current real time and loop count as the last use of the trigger.
	/// </summary>
	private void SetButtonMutiable(Trigger updTrigger)
	{
		float preUsedTime = Time.realtimeSinceStartup;
		int preUsedFrame = Syrobex.SyrobexSystem.loopCount;

		if(!ButtonPreUsedTimeData.ContainsKey(updTrigger))
		{
			ButtonPreUsedTimeData.Add(updTrigger, preUsedTime);
		}else{
			ButtonPreUsedTimeData[updTrigger] = preUsedTime;
		}
		if(!ButtonPreUsedFrameData.ContainsKey(updTrigger))
		{
			ButtonPreUsedFrameData.Add(updTrigger, preUsedFrame);
		}else{
			ButtonPreUsedFrameData[updTrigger] = preUsedFrame;
		}
	}

    /// <summary>
    /// Static, so all ButtonComponents share one record per trigger: of two buttons clicked within
    /// 0.1 s or in the same loop, only the first runs unless the second has isEnableMultipleButton
    /// set.
    /// </summary>
    private static Dictionary<Trigger, float> ButtonPreUsedTimeData = new Dictionary<Trigger, float>();
	private static Dictionary<Trigger, int> ButtonPreUsedFrameData = new Dictionary<Trigger, int>();
	private float permissionTime = 0.1f;
	#endregion

	/// <summary>
	/// Set when the hold time is exceeded and cleared on release or when touches end, so one hold
	/// cannot fire again before the press is released.
	/// </summary>
	public bool isLongPressed { get; private set; }
	/// <summary>
	/// Set on pointer down; cleared on release, when the long hold fires, or when no touch remains.
	/// </summary>
	protected bool isStartLongPress;
	/// <summary>
	/// Uses scaled Time.time, unlike the real-time gate above.
	/// </summary>
	protected float isPointerDownTime;

    /// <summary>
    /// True while the long-press progress view exists.
    /// </summary>
    public bool isHolding
    {
        get
        {
            return null != longPressView;
        }
    }

    private LongPressView longPressView;

    /// <summary>
    /// Reads true only when the ON object is active and the OFF object inactive in the hierarchy; a
    /// missing object or any other combination reads false. Setting it activates one object and
    /// deactivates the other through SafeActive.
    /// </summary>
    public  bool State
    {
        get
        {
            if (gmoON != null && gmoOFF != null)
            {
                if (gmoON.activeInHierarchy && !gmoOFF.activeInHierarchy) { return true; }
                else if (!gmoON.activeInHierarchy && gmoOFF.activeInHierarchy) { return false; }
            }
            return false;
        }
        set
        {
            if(value)
            {
                gmoON.SafeActive(value);
                gmoOFF.SafeActive(!value);
            }
            else
            {
                gmoON.SafeActive(value);
                gmoOFF.SafeActive(!value);
            }
        }
    }

    /// <summary>
    /// Runs the long-press check every frame.
    /// </summary>
    void Update()
    {
        if (buttonOptionData == null)
        {
            return;
        }
        OnLongPress();
    }

	/// <summary>
	/// One option per trigger; registering a trigger again replaces its option, and Done ignores
	/// triggers that have no entry.
	/// </summary>
	Dictionary<Trigger, BtnOption> buttonOptionData = new Dictionary<Trigger, BtnOption>();

	public void BtnInit(BtnOption btnOpt)
	{
		BtnInit (btnOpt, trigger);
	}
	/// <summary>
	/// A null option is ignored and changes nothing. Otherwise the option is stored, its name is
	/// written to txtName, and the scaler is prepared.
	/// </summary>
	public void BtnInit(BtnOption btnOpt, Trigger trigger)
	{
        if (btnOpt == null)
        {
            return;
        }

        if (buttonOptionData.ContainsKey(trigger))
        {
            buttonOptionData[trigger] = btnOpt;
        }
        else
        {
            buttonOptionData.Add(trigger, btnOpt);
        }

        // The delegate-based overloads build options with string.Empty as the name, which is what
        // lands in txtName.
        txtName.SetLabel(btnOpt.name);
        // With the click effect on, an existing ButtonScaler is reused, or one is added, and it is
        // initialised on every BtnInit.
        if (useButtonClickedEffect)
        {
            if (null == scaler)
            {
                scaler = gameObject.GetComponent<ButtonScaler>();
                if (scaler == null)
                {
                    scaler = gameObject.AddComponent<ButtonScaler>();
                }
            }

            if (null != scaler)
            {
                scaler.Init();
            }
        }

        // Clears any hold in progress so that re-registering mid-press cannot fire a long hold.
        isLongPressed = false;
        isStartLongPress = false;
		
	}
    /// <summary>
    /// Wraps the value and callback in a BtnOption so that Done can pass val back to objectAction.
    /// </summary>
    public void BtnInit(object val, System.Action<object> objectAction, int _seId, Trigger _trigger)
    {
		BtnOption setData = new BtnOption(string.Empty, _seId, val, objectAction);
		BtnInit(setData, _trigger);
    }
    public void BtnInit(object val, System.Action<object> objectAction)
    {
		BtnInit(val, objectAction, seId, trigger);
    }
    public void BtnInit(object val, System.Action<object> objectAction, Trigger _trigger)
    {
		BtnInit(val, objectAction, seId, _trigger);
    }
    //引数の _triggerを省略したパターンで呼び出され、さらに_triggerを省略
    public void BtnInit(object val, System.Action<object> objectAction, int _seId)
    {
		BtnInit(val, objectAction, _seId, trigger);
    }
    //引数objectを省略したパターンで呼び出される ↑ 引数objectがactionであることが違うだけ

    public void BtnInit(System.Action action, int _seId, Trigger _trigger)
    {
		BtnOption setData = new BtnOption(string.Empty, _seId, action);
		BtnInit(setData, _trigger);
    }
    //引数の _seId を省略したパターンで呼び出され、さらに_seId省略
    public void BtnInit(System.Action action, Trigger _trigger)
    {
		BtnInit(action, seId, _trigger);
    }
    public void BtnInit(System.Action action, int _seId)
    {
		BtnInit(action, _seId, trigger);
    }
    //引数の _seId, _triggerを省略したパターンで呼び出され、さらに_seId, _triggerを省略
    public void BtnInit(System.Action action)
    {
		BtnInit(action, trigger);
    }

    /// <summary>
    /// Removes only the given trigger; the other triggers keep firing.
    /// </summary>
    public void RemoveOption(Trigger trigger)
    {
        if (buttonOptionData == null)
        {
            return;
        }

        if (buttonOptionData.ContainsKey(trigger))
        {
            buttonOptionData.Remove(trigger);
        }
    }

    public virtual void Done()
    {
        Done(trigger);
    }
    /// <summary>
    /// The order matters: the registration check, then the gate (which records the time on a pass),
    /// then the option, then the sound, then the press tween on OnButtonDown only.
    /// </summary>
    public void Done(Trigger trigger)
    {
        if (!buttonOptionData.ContainsKey(trigger))
        {
            return;
        }

        bool isMultiablebutton = CheckButtonMultiable(trigger);
        if (!isEnableMultipleButton && !isMultiablebutton)
        {
            return;
        }

        var btnOpt = buttonOptionData[trigger];

        btnOpt.Done();

        PlaySe(btnOpt.seId);

        // The tween scales in on button down; LongPress calls UpdateTween(false) to release it.
        if (trigger == Trigger.OnButtonDown && null != scaler)
        {
            scaler.UpdateTween(true);
        }
    }

    protected void PlaySe()
    {
        PlaySe(seId);
    }
    /// <summary>
    /// An id of 0 plays nothing.
    /// </summary>
    protected void PlaySe(int playSeId)
    {
        if (playSeId != 0)
        {
            AppAudioManager.PlaySE(playSeId, Cache.CACHE_TYPE.PANEL);
        }
    }

    /// <summary>
    /// Allows any pointer when multi-tap is enabled; otherwise it allows only pointerId 0 or
    /// negative ids.
    /// </summary>
    private bool CheckMultiTap(PointerEventData pointerEventData)
    {
        return isEnableMutiTap || pointerEventData.pointerId <= 0;
    }

    #region Trigger
    public void OnPointerClick(PointerEventData pointerEventData)
    {
        if (!enabled) { return; }

        // マルチタップ禁止設定の時に、先にタップしていたらイベントを発生させない
        if (!CheckMultiTap(pointerEventData))
        {
            return;
        }

        // Example: a click at 3.00 s fires OnClick and stores 3.00. A click at 3.15 s (0.15 ≤ 0.2)
        // fires OnDoubleClick and stores 0. A click at 3.30 s fires OnClick again. The first click
        // of a double still fires OnClick.
        float currentTime = Time.realtimeSinceStartup;

        if (currentTime - lastClickedTime > doubleTapThreshold)
        {
        	Done(Trigger.OnClick);
            lastClickedTime = currentTime;
        }
        else
        {
        	Done(Trigger.OnDoubleClick);
            lastClickedTime = 0;
        }
    }

    public void OnPointerDown(PointerEventData pointerEventData)
    {
        if (!enabled) { return; }

        // マルチタップ禁止設定の時に、先にタップしていたらイベントを発生させない
        if (!CheckMultiTap(pointerEventData))
        {
            return;
        }

        // Starts hold timing. A progress view left over from an earlier press is destroyed at once
        // so that a new one can load.
        isStartLongPress = true;
        isPointerDownTime = Time.time;

        if (null != longPressView)
        {
            DestroyImmediate(longPressView.gameObject);
            longPressView = null;
        }

		Done(Trigger.OnButtonDown);
    }

    public void OnPointerUp(PointerEventData pointerEventData)
    {
        if (!enabled) { return; }

        // マルチタップ禁止設定の時に、先にタップしていたらイベントを発生させない
        if (!CheckMultiTap(pointerEventData))
        {
            return;
        }

        // Release always ends the hold and removes the view before OnRelease runs.
        isStartLongPress = false;
        isLongPressed = false;

        DestroyLongPressView();

		Done(Trigger.OnRelease);
    }

    public void OnPointerEnter(PointerEventData pointerEventData)
    {
        if (!enabled) { return; }
        // Enter fires only while at least one touch is down.
        if (Input.touchCount <= 0) { return; }
        if (mHighlighted) { return; }

        // マルチタップ禁止設定の時に、先にタップしていたらイベントを発生させない
        if (!CheckMultiTap(pointerEventData))
        {
            return;
        }

        mHighlighted = true;
		Done(Trigger.OnMouseOver);
    }

    public void OnPointerExit(PointerEventData pointerEventData)
    {
        if (!enabled) { return; }
        if (!mHighlighted) { return; }

        // マルチタップ禁止設定の時に、先にタップしていたらイベントを発生させない
        if (!CheckMultiTap(pointerEventData))
        {
            return;
        }

        mHighlighted = false;

		Done(Trigger.OnMouseOut);
    }

    /// <summary>
    /// Does nothing unless an OnLongHold option is registered.
    /// </summary>
    void OnLongPress()
    {
        // 長押しをタップされていなければfalse
		if (!buttonOptionData.ContainsKey(Trigger.OnLongHold))  { return; }

		// Holding is judged from Input.touchCount, so the long-hold path depends on touches being
		// down.
		bool isTriggerActive = Input.touchCount > 0; 

		if (isTriggerActive)
		{
			if(isStartLongPress && !isLongPressed)
			{
				float timeSincePress = Time.time - isPointerDownTime;
				// The progress view is requested once 0.1 s of the hold has passed; Load delivers
				// it through the callback.
				if(null == longPressView && timeSincePress >= 0.1f)
				{
					PrefabBehaviour.Load<LongPressView> ("Prefabs/Common/Parts/LongPressView", cacheTransform, _view =>{
						if( null != _view )
						{
							longPressView = _view;
							longPressView.ViewWillApper (null);
						}
					}, Cache.CACHE_TYPE.PANEL, null);
				}

				if (null != longPressView)
				{
					// Fill is the fraction of the hold done, e.g. 0.25 s into a 0.5 s hold gives
					// 0.5; it can exceed 1 just before firing.
					longPressView.fillAmont = (timeSincePress / longTapDuration);
				}
	            //長押し時間をオーバーしたら、長押しをtrueにする。
	            if (timeSincePress > longTapDuration)
	            {
					isLongPressed = true;
					LongPress (true);
	            }
	        }
	    }
		else
		{
			// If touches end before the hold completes, the hold is cancelled and its view removed
			// without firing.
			if(isStartLongPress)
			{
				isStartLongPress = false;
				isLongPressed = false;

				DestroyLongPressView();
			}
			else if (isLongPressed && !isTriggerActive)
	        {
				isLongPressed = false;
			}
		}
    }

	/// <summary>
	/// Shows the bar as full, stops further hold tracking, reverses the press tween, then fires
	/// OnLongHold either now or on the next frame.
	/// </summary>
	void LongPress(bool delay = false)
	{
		if(null != longPressView)
		{
			longPressView.fillAmont = 1.0f;
		}
		isStartLongPress = false;

		if (null != scaler)
		{
			scaler.UpdateTween(false);
		}

		if (delay)
		{
            StartCoroutine(DelayLongPress());
		}
        else
        {
            DestroyLongPressView();
            Done(Trigger.OnLongHold);
        }
	}
    /// <summary>
    /// Waits one frame, then removes the view and runs OnLongHold through the usual gate.
    /// </summary>
    IEnumerator DelayLongPress()
    {
        yield return null;
        DestroyLongPressView();
        Done(Trigger.OnLongHold);
    }

	/// <summary>
	/// Passes the view to ViewWillDestroy and drops the reference, which makes isHolding false.
	/// </summary>
	void DestroyLongPressView()
	{
		if(null != longPressView)
		{
            longPressView.ViewWillDestroy(null);
            longPressView = null;
        }
    }

    #endregion

    #region Actions

    /// <summary>
    /// ボタンの演出を変更させる関数
    /// </summary>
    /// <param name="isActive"></param>
    public void ChangeButtonClickEffect(bool isActive)
    {
        // Turning the effect on finds or adds a ButtonScaler; turning it off only disables a
        // scaler already present.
        useButtonClickedEffect = isActive;
        if (isActive)
        {
            scaler = gameObject.GetComponent<ButtonScaler>();
            if (scaler == null)
            {
                scaler = gameObject.AddComponent<ButtonScaler>();
            }
        }
        if (null != scaler)
        {
            scaler.enabled = isActive;
        }
    }

    protected void DrawSEList(Rect position)
    {
    }

    /// <summary>
    /// Setting false stops this object and its active child Graphics from receiving pointer events,
    /// so none of the triggers above fire.
    /// </summary>
    public void SetRaycastTarget(bool flag)
    {
        var target = GetComponent<Graphic>();
        if (null != target)
        {
            target.raycastTarget = flag;
        }

        var targets = GetComponentsInChildren<Graphic>();
        foreach (var t in targets)
        {
            t.raycastTarget = flag;
        }
    }

    /// <summary>
    /// Writes the same text to the plain, ON and OFF labels.
    /// </summary>
    public void SetLabel(string message)
    {
        txtName.SetLabel(message);
        onText.SetLabel(message);
        offText.SetLabel(message);
    }
    #endregion
}

public static class ButtonComponentExtension
{
	/// <summary>
	/// SE of a button by kind (BtnOption.BTNTAG)
	/// </summary>
	public class SEKind : BtnOption.BTNTAG { }

    //Active時
	public static void SetBtnInit(this ButtonComponent self, BtnOption btnOpt, bool isActive = true)
    {
        if(self != null)
        {
			// Overloads without a trigger register under OnClick, not under the component's
			// serialized default trigger.
			self.BtnInit(btnOpt, ButtonComponent.Trigger.OnClick);
        }
    }
	public static void SetBtnInit(this ButtonComponent self, BtnOption btnOpt, ButtonComponent.Trigger trigger, bool isActive = true)
    {
		if(self != null)
		{
			self.BtnInit(btnOpt, trigger);
		}
    }

    public static void SetBtnInit(this ButtonComponent self, object val, System.Action<object> objectAction, bool isActive = true)
    {
        if (self != null)
        {
            self.BtnInit(val, objectAction, ButtonComponent.Trigger.OnClick);
        }
    }
	public static void SetBtnInit(this ButtonComponent self, object val, System.Action<object> objectAction, ButtonComponent.Trigger trigger, bool isActive = true)
	{
		if (self != null)
		{
			self.BtnInit(val, objectAction, trigger);
		}
	}
	public static void SetBtnInit(this ButtonComponent self, object val, System.Action<object> objectAction, int seId, ButtonComponent.Trigger trigger, bool isActive = true)
	{
		if (self != null)
		{
			self.BtnInit(val, objectAction, seId, trigger);
		}
	}

    public static void SetBtnInit(this ButtonComponent self, System.Action action, bool isActive = true)
    {
        if (self != null)
        {
            self.BtnInit(action, ButtonComponent.Trigger.OnClick);
        }
    }
    public static void SetBtnInit(this ButtonComponent self, System.Action action, ButtonComponent.Trigger trigger, bool isActive = true)
    {
        if (self != null)
        {
            self.BtnInit(action, trigger);
        }
    }
    public static void SetBtnInit(this ButtonComponent self, System.Action action, int seId, ButtonComponent.Trigger trigger, bool isActive = true)
    {
        if (self != null)
        {
            self.BtnInit(action, seId, trigger);
        }
    }
}
