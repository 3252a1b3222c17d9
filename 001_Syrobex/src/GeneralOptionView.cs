/*
 * Binds the general-settings panel's toggle groups to stored option values, mostly on
 * Cache.kvsOption plus one flag on AppKvsManager.user. InitGeneralOptionView fills lookup
 * dictionaries from each group's child toggles, keyed by each toggle's GameObject name. It must
 * run before SetGeneralOption, ResetOptions or the arrow buttons, because all of them index those
 * dictionaries. SetGeneralOption pushes the stored values onto the toggles, and the public
 * On...Change handlers read the active toggle of a group back into storage. A sample line is
 * replayed in the typewriter label so the chosen text speed can be previewed.
 */
using System.Linq;
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class GeneralOptionView : PrefabBehaviour
{
    [SerializeField]
    [DisplayName("text speed group")]
    ToggleGroup textGroup;

    [SerializeField]
    [DisplayName("push group")]
    ToggleGroup pushGroup;

    [SerializeField]
    [DisplayName("フレンド申請 group")]
    ToggleGroup friendGroup;

    [SerializeField]
    [DisplayName("節電モード group")]
    ToggleGroup batteryGroup;

	[SerializeField]
	[DisplayName("SD縁取り線 group")]
	ToggleGroup sdEdgeGroup;

    [SerializeField]
    [DisplayName("デフォルトに戻すボタン")]
    ButtonComponent btnReset;

    [SerializeField]
    [DisplayName("text speed 1 ボタン")]
    ButtonComponent btnTextSpeed1;

    [SerializeField]
    [DisplayName("text speed 2 ボタン")]
    ButtonComponent btnTextSpeed2;

    [SerializeField]
    [DisplayName("text speed 3 ボタン")]
    ButtonComponent btnTextSpeed3;

    [SerializeField]
    [DisplayName("text speed 4 ボタン")]
    ButtonComponent btnTextSpeed4;

    [SerializeField]
    [DisplayName("text speed 5 ボタン")]
    ButtonComponent btnTextSpeed5;

    [SerializeField]
    [DisplayName("text speed left ボタン")]
    ButtonComponent btnTextSpeedLeft;

    [SerializeField]
    [DisplayName("text speed right ボタン")]
    ButtonComponent btnTextSpeedRight;

    [SerializeField]
    [DisplayName("text speed text")]
    UGUITypeWriterEffect TxtTextSpeed;

    [SerializeField]
    [DisplayName("push on ボタン")]
    ButtonComponent btnPushOn;

    [SerializeField]
    [DisplayName("push off ボタン")]
    ButtonComponent btnPushOff;

    [SerializeField]
    [DisplayName("friend on ボタン")]
    ButtonComponent btnFriendOn;

    [SerializeField]
    [DisplayName("friend off ボタン")]
    ButtonComponent btnFriendOff;

	[SerializeField]
	[DisplayName("SDキャラ縁取りonボタン")]
	ButtonComponent btnSDEdgeOn;

	[SerializeField]
	[DisplayName("SDキャラ縁取りoffボタン")]
	ButtonComponent btnSDEdgeOff;

    [SerializeField]
    [DisplayName("dlSizeGroup group")]
    private ToggleGroup dlSizeGroup;
    
    [SerializeField]
    [DisplayName("DL確認サイズ変更 On")]
    private ButtonComponent btneNotContainMiniSizeOn;
    
    [SerializeField]
    [DisplayName("DL確認サイズ変更 Off")]
    private ButtonComponent btneNotContainMiniSizeOff;


    /// <summary>
    /// Keyed by the integer parsed from each text-speed toggle's name. The arrow handlers assume
    /// the keys run contiguously from 1 to Count.
    /// </summary>
    Dictionary<int, Toggle> dicToggleText = new Dictionary<int, Toggle>();
    /// <summary>
    /// Keyed by toggle name, so each on/off group is expected to contain toggles named exactly "ON"
    /// and "OFF".
    /// </summary>
    Dictionary<string, Toggle> dicTogglePush = new Dictionary<string, Toggle>();
	Dictionary<string, Toggle> dicToggleSDEdge = new Dictionary<string, Toggle>();
    Dictionary<string, Toggle> dicToggleFriend = new Dictionary<string, Toggle>();
    Dictionary<string, Toggle> dicToggleBattery = new Dictionary<string, Toggle>();

    /// <summary>
    /// Filled only when dlSizeGroup is assigned in the inspector.
    /// </summary>
    Dictionary<string, Toggle> dicDLCheck = new Dictionary<string, Toggle>();

    /// <summary>
    /// SetGeneralOption indexes with these constants, so a group whose toggles are named
    /// differently throws KeyNotFoundException there.
    /// </summary>
    const string TOGGLE_ON = "ON";
    const string TOGGLE_OFF = "OFF";


    /// <summary>
    /// The arrows and reset get real callbacks. The numbered and on/off buttons get empty actions,
    /// because their settings are read from the toggle groups by the On...Change handlers instead.
    /// </summary>
    void Awake()
    {
        btnReset.SetBtnInit(ResetOptions);
        btnTextSpeedLeft.SetBtnInit(OnTextSpeedLeft);
        btnTextSpeedRight.SetBtnInit(OnTextSpeedRight);

        btnTextSpeed1.SetBtnInit(() => { });
        btnTextSpeed2.SetBtnInit(() => { });
        btnTextSpeed3.SetBtnInit(() => { });
        btnTextSpeed4.SetBtnInit(() => { });
        btnTextSpeed5.SetBtnInit(() => { });

        btnPushOn.SetBtnInit(() => { });
        btnPushOff.SetBtnInit(() => { });

        btnFriendOn.SetBtnInit(() => { });
        btnFriendOff.SetBtnInit(() => { });

		btnSDEdgeOn.SetBtnInit(() => { });
		btnSDEdgeOff.SetBtnInit(() => { });
    }

    /// <summary>
    /// Uses the active toggle's name as the current step and selects the one below it, stopping at
    /// 1. For example, with "3" active, dicToggleText[2] is switched on, and the ToggleGroup turns
    /// "3" off. A toggle must be active, since a null result from FirstOrDefault would fail on
    /// toggle.name.
    /// </summary>
    void OnTextSpeedLeft()
    {
        Toggle toggle = textGroup.ActiveToggles().FirstOrDefault();
        int num = int.Parse(toggle.name); 
        if(num>1){
            dicToggleText[num - 1].isOn = true;
            PlaySampleText();
        }
    }

    /// <summary>
    /// The upper bound is the number of speed toggles. With five toggles named 1 to 5, the handler
    /// moves from "4" to "5", and at "5" it does nothing.
    /// </summary>
    void OnTextSpeedRight()
    {
        Toggle toggle = textGroup.ActiveToggles().FirstOrDefault();
        int num = int.Parse(toggle.name);
        if (num < dicToggleText.Count)
        {
            dicToggleText[num + 1].isOn = true;
            PlaySampleText();
        }
    }

    void OnNotificationOn()
    {
    }

    void OnNotificationOff()
    {
    }

    /// <summary>
    /// Each frame in which the typewriter label reports itself inactive, the sample is set again,
    /// so the preview keeps repeating.
    /// </summary>
    void Update()
    {
        if(!TxtTextSpeed.isActive)
        {
            PlaySampleText();
        }
    }

    /// <summary>
    /// The sample line is looked up in AppTextData under "OtherPage" with id 1401.
    /// </summary>
    void PlaySampleText()
    {
        TxtTextSpeed.SetLabel(AppTextData.GetText("OtherPage", 1401));
    }

    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so calling this a second time on the same instance
    /// raises ArgumentException. Text-speed toggles whose names are not integers make int.Parse
    /// throw FormatException.
    /// </summary>
    public void InitGeneralOptionView()
    {
        AppDebug.Log("InitGeneralOptionView", "Develop");

        Toggle[] tArrayText = this.textGroup.gameObject.GetComponentsInChildren<Toggle>();
        foreach (Toggle toggle in tArrayText)
        {
            AppDebug.Log("toggle.name:" + toggle.name, "Develop");
            this.dicToggleText.Add(int.Parse(toggle.name), toggle);
        }

        Toggle[] tArrayPush = this.pushGroup.gameObject.GetComponentsInChildren<Toggle>();
        foreach (Toggle toggle in tArrayPush)
        {
            this.dicTogglePush.Add(toggle.name, toggle);
        }

        Toggle[] tArrayFriend = this.friendGroup.gameObject.GetComponentsInChildren<Toggle>();
        foreach (Toggle toggle in tArrayFriend)
        {
            this.dicToggleFriend.Add(toggle.name, toggle);
        }

        Toggle[] tArrayBattery = this.batteryGroup.gameObject.GetComponentsInChildren<Toggle>();
        foreach (Toggle toggle in tArrayBattery)
        {
            this.dicToggleBattery.Add(toggle.name, toggle);
        }
		Toggle[] tArraySDEdge = this.sdEdgeGroup.gameObject.GetComponentsInChildren<Toggle>();
		foreach (Toggle toggle in tArraySDEdge)
		{
			this.dicToggleSDEdge.Add(toggle.name, toggle);
		}

        // The download-size group is optional and is hidden straight away. Passing true to
        // GetComponentsInChildren includes inactive children, which are the only kind left once
        // the group has been deactivated.
        if(this.dlSizeGroup != null)
        {
            this.dlSizeGroup.gameObject.SetActive(false);
            
            Toggle[] tArrayDLCheck = this.dlSizeGroup.gameObject.GetComponentsInChildren<Toggle>(true);
            foreach (Toggle toggle in tArrayDLCheck)
            {
                this.dicDLCheck.Add(toggle.name, toggle);
            }
        }
    }

    /// <summary>
    /// Cache.kvsOption.textSpeed must match a text-speed toggle name, or the first lookup throws.
    /// The boolean options pick the "ON" or "OFF" toggle of their group.
    /// </summary>
    public void SetGeneralOption()
    {
        AppDebug.Log("SetGeneralOption:" + Cache.kvsOption.textSpeed, "Develop");


        this.dicToggleText[Cache.kvsOption.textSpeed].isOn = true;

        if (Cache.kvsOption.isPushOn == true)
        {
            this.dicTogglePush[TOGGLE_ON].isOn = true;
        }
        else
        {
            this.dicTogglePush[TOGGLE_OFF].isOn = true;
        }

        if (Cache.kvsOption.isAllowFriendRequest == true)
        {
            this.dicToggleFriend[TOGGLE_ON].isOn = true;
        }
        else
        {
            this.dicToggleFriend[TOGGLE_OFF].isOn = true;
        }

        if (Cache.kvsOption.isLowBatteryMode == true)
        {
            this.dicToggleBattery[TOGGLE_ON].isOn = true;
        }
        else
        {
            this.dicToggleBattery[TOGGLE_OFF].isOn = true;
        }

		if (Cache.kvsOption.isSDEdgeLineOn == true)
		{
			this.dicToggleSDEdge[TOGGLE_ON].isOn = true;
		}
		else
		{
			this.dicToggleSDEdge[TOGGLE_OFF].isOn = true;
		}
    }

    /// <summary>
    /// When no toggle is active, the stored speed is left unchanged, but the preview still has its
    /// rate refreshed from the stored value and is replayed.
    /// </summary>
    public void OnTextSpeedChange()
    {
        Toggle toggle = textGroup.ActiveToggles().FirstOrDefault();
        if (null != toggle)
        {
            Cache.kvsOption.textSpeed = int.Parse(toggle.name);
        }
		TxtTextSpeed.charsPerSecond = Cache.kvsOption.GetCharasPerSeconds();
        PlaySampleText();
    }

    /// <summary>
    /// Any active toggle not named "ON" counts as off. The resulting flag is also passed to the
    /// GrowthBeatManager instance, and only when a toggle is active.
    /// </summary>
    public void OnPushChange()
    {
        Toggle toggle = pushGroup.ActiveToggles().FirstOrDefault();
        if (null != toggle)
        {
            if (toggle.name == TOGGLE_ON)
            {
                Cache.kvsOption.isPushOn = true;
            }
            else
            {
                Cache.kvsOption.isPushOn = false;
            }
            ContentsBehaviour<GrowthBeatManager>.Instance.SetPermission(Cache.kvsOption.isPushOn);
        }
    }

    /// <summary>
    /// Follows the same rule as the push handler: a toggle named "ON" allows friend requests, any
    /// other active toggle disallows them, and no active toggle leaves the value unchanged.
    /// </summary>
    public void OnFriendChange()
    {
        Toggle toggle = friendGroup.ActiveToggles().FirstOrDefault();
        if (null != toggle)
        {
            if (toggle.name == TOGGLE_ON)
            {
                Cache.kvsOption.isAllowFriendRequest = true;
            }
            else
            {
                Cache.kvsOption.isAllowFriendRequest = false;
            }
        }
    }

    /// <summary>
    /// A toggle named "ON" sets low-battery mode, any other active toggle clears it, and no active
    /// toggle leaves it unchanged.
    /// </summary>
    public void OnBatteryChange()
    {
        Toggle toggle = batteryGroup.ActiveToggles().FirstOrDefault();
        if (null != toggle)
        {
            if (toggle.name == TOGGLE_ON)
            {
                Cache.kvsOption.isLowBatteryMode = true;
            }
            else
            {
                Cache.kvsOption.isLowBatteryMode = false;
            }
        }
    }

	/// <summary>
	/// Stores whether the SD edge line is on, using the same "ON"-or-otherwise rule as the other
	/// on/off groups.
	/// </summary>
	public void OnSDEdgeLineChange()
	{
		Toggle toggle = sdEdgeGroup.ActiveToggles().FirstOrDefault();
		if (null != toggle)
		{
			if (toggle.name == TOGGLE_ON)
			{
				Cache.kvsOption.isSDEdgeLineOn = true;
			}
			else
			{
				Cache.kvsOption.isSDEdgeLineOn = false;
			}
		}
	}
    
    /// <summary>
    /// Unlike InitGeneralOptionView, this does not guard against dlSizeGroup being null. The flag
    /// it sets is stored on AppKvsManager.user rather than on Cache.kvsOption.
    /// </summary>
    public void OnDLCheckChange()
    {
        Toggle toggle = dlSizeGroup.ActiveToggles().FirstOrDefault();
        if (null != toggle)
        {
            if (toggle.name == TOGGLE_ON)
            {
                AppKvsManager.user.isNotCheckMiniSizeDL = true;
            }
            else
            {
				AppKvsManager.user.isNotCheckMiniSizeDL = false;
            }

        }
    }

    /// <summary>
    /// ResetNormal restores the stored defaults, and SetGeneralOption then reapplies them so the
    /// toggles match the reset values.
    /// </summary>
    public void ResetOptions()
    {
        Cache.kvsOption.ResetNormal();
        SetGeneralOption();
    }

}
