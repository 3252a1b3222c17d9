/*
 * Shows one motion icon and reports taps to the code that set it up. Either InitMotion overload
 * loads the icon image, shows the inactive cover when isActive is false, and stores one callback.
 * The studio overload first calls the plain one, which clears the studio callback, and then sets
 * that callback, so at most one of the two callbacks is set afterwards. Awake binds the button to
 * OnPushMotionIcon once.
 */
using System;
using UnityEngine;
using Studio;

public class StudioMotionIconView : SelectIconView
{

    [SerializeField] private GameImageView icon;
    [SerializeField] private GameObject gmoNotActive;
    [SerializeField] private ButtonComponent iconButton;

    private MstMotionData returnData;
    private Action<MstMotionData> pushAction;

    private MstStudioMotionData studioMotionData;
    private Action<MstStudioMotionData> pushStudioAction;


    void Awake()
    {
        iconButton.SetBtnInit(OnPushMotionIcon);
    }


    public void InitMotion(MstMotionData motion, bool isActive = true, Action<MstMotionData> _pushAction = null)
    {
        pushAction = _pushAction;
        returnData = motion;
        pushStudioAction = null;

        if (icon != null && motion != null)
        {
            icon.LoadImageName(motion.iconFileName);
        }
        gmoNotActive.SafeActive(!isActive);
    }

    public void InitMotion(MstStudioMotionData studioMotion, bool isActive = true, Action<MstStudioMotionData> _pushAction = null)
    {
        InitMotion(studioMotion.motionData, isActive, null);
        pushStudioAction = _pushAction;
        studioMotionData = studioMotion;
    }

    public override void InitIconView(SelectIconNumber.SelectData selData, Action<SelectIconView> btnAction)
    {
        base.InitIconView(selData, btnAction);

        // The selection's data must be an MstStudioMotionData; any other type gives null, and the
        // studio overload then fails when it reads motionData.
        InitMotion(selData.myData as MstStudioMotionData);
    }

    void OnPushMotionIcon()
    {
        if (pushAction != null)
        {
            pushAction(returnData);
        }

        if(pushStudioAction != null)
        {
            pushStudioAction(studioMotionData);
        }

    }
}
