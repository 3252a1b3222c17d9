/*
 * Builds and drives a piece view made of one or two SD character views plus a number balloon. Init
 * picks character prefab paths from the user's welcome cards, falling back to one default
 * character. CreateChara loads each character under charaRoot with the event animator controller,
 * and loaded views collect in sdCharaList. Motion methods such as Walk, Run, Goal and Stop flip
 * animator bool parameters on every listed character through ChangeMotion, which remembers the
 * active one in currentMotionName, and they also set each character's pet state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SugorokuPieceView : PrefabBehaviour
{
    [SerializeField]
    [DisplayName("吹きだし")]
    private BalloonView balloonView = null;

    [SerializeField]
    [DisplayName("キャラ位置")]
    private Transform charaRoot = null;

    [SerializeField]
    [DisplayName("イベント用SDアニメーター")]
    private RuntimeAnimatorController animCtrl = null;

    /// <summary>
    /// Filled only from CreateChara's load callback, so motion, turn and footstep calls reach just
    /// the characters loaded so far.
    /// </summary>
    private List<SDCharaView> sdCharaList = new List<SDCharaView>();

    /// <summary>
    /// Animator bool last switched on through ChangeMotion; Stop switches this same parameter off.
    /// </summary>
    private string currentMotionName = string.Empty;

#region Properties

    public Sprite jacketSprite { get; private set; }

    /// <summary>
    /// True when any character's base layer (layer 0) is in the Run, Walk or Idle state; false for
    /// an empty list.
    /// </summary>
    public bool isMoveMotion
    {
        get
        {
            bool ret = false;

            for (int i = 0; i < sdCharaList.Count; i++)
            {
                var info = sdCharaList[i].animator.GetCurrentAnimatorStateInfo(0);

                if (info.IsName("Run") || 
                    info.IsName("Walk") || 
                    info.IsName("Idle"))
                {
                    ret = true;
                    break;
                }
            }

            return ret;
        }
    }

#endregion

#region UnityMethods

    protected override void OnDestroy()
    {
        sdCharaList.Clear();

        base.OnDestroy();
    }

    protected override void ViewActionWillApper()
    {
        // SDキャラの復帰のためここでアクションを走らせる
        for (int i = 0; i < sdCharaList.Count; i++)
        {
            sdCharaList[i].ViewWillApper(null);
        }

        base.ViewActionWillApper();
    }

#endregion

#region PublicMethods

    public void Init()
    {
        // The balloon is initialized and hidden at once; Walk shows it later.
        if (null != balloonView)
        {
            balloonView.Initialize();
            balloonView.ViewWillDisappear(null);
        }

        // 作るリストを
        List<string> paths = new List<string>();
        if (Cache.user.param != null && Cache.user.param.welcomeLeftCard != null)
        {
            paths.Add(Cache.user.param.welcomeLeftCard.sdCostumeResource);
        }

        if (Cache.user.param != null && Cache.user.param.welcomeRightCard != null)
        {
            paths.Add(Cache.user.param.welcomeRightCard.sdCostumeResource);
        }

        if (paths.Count == 0)
        {
            // どちらも自分を選択していない時は自分を表示しておく
            MstCharaData charaDat = Cache.mst.GetCharaData(1);
            if (charaDat != null)
            {
                paths.Add(charaDat.defaultSDCharaPrefabPath);
            }
        }

        // With one character, index -1 skips the x offset so it stays at charaRoot's origin; with
        // two, indices 0 and 1 place them at x -50 and x 50. Order is paths.Count - ind: two paths
        // give orders 2 then 1, and one path gives 1 - (-1) = 2.
        int ind = paths.Count == 1 ? -1 : 0;

        foreach(string path in paths)
        {
            CreateChara(path, ind, paths.Count - ind);
            ind++;
        }
    }

    public void Attach(Transform transform)
    {
        // Local scale and position are reset after reparenting so the piece sits at the new
        // parent's origin at unit scale before it is shown.
        cacheTransform.SetParent(transform);
        cacheTransform.localScale = Vector3.one;
        cacheTransform.localPosition = Vector3.zero;

        ViewWillApper(null);
    }

    public void Detach()
    {
        cacheTransform.SetParent(null);

        ViewWillDisappear(null);
    }

    public void SetPosition(Vector3 pos)
    {
        this.transform.position = pos;
    }

    public void Walk(int num, bool withPetMotion = true)
    {
        // The number is shown only for num >= 0; a negative num leaves the balloon as it was.
        if (null != balloonView && num >= 0)
        {
            balloonView.SetData(num.ToString(), 0f);
            balloonView.ViewWillApper(null);
        }

        ChangeMotion("walk", true);

        if (withPetMotion)
            ChangePetMotion(Syrobex.MotionSetting.PET_STATE.MOVING);
    }

    public void Stop()
    {
        if (null != balloonView)
        {
            balloonView.ViewWillDisappear(null);
        }

        // currentMotionName is kept, not cleared, so a later Stop switches the same parameter off
        // again.
        ChangeMotion(currentMotionName, false);
        ChangePetMotion(Syrobex.MotionSetting.PET_STATE.NORMAL);
    }

    public void SetMusicJacket(Sprite sprite)
    {
        jacketSprite = sprite;
    }

    /// <summary>
    /// Characters loaded after this call are not updated.
    /// </summary>
    public void SetCharaFootStepSe(int seId)
    {
        if (null != sdCharaList)
        {
            foreach(var chara in sdCharaList)
            {
                if (chara != null)
                {
                    chara.SetFootStepSe(seId);
                }
            }
        }
    }

#endregion

#region PrivateMethods

    /// <summary>
    /// Null or empty paths are skipped. Each loaded view gets the chara sorting layer with the
    /// given order, the event animator controller and a right-facing turn before joining
    /// sdCharaList; a null load result is dropped.
    /// </summary>
    private void CreateChara(string path, int index, int order)
    {
        if (string.IsNullOrEmpty(path))
        {
            return;
        }

        PrefabBehaviour.Load<SDCharaView>(path, charaRoot, (_chara) =>
        {
            if (null != _chara)
            {
                _chara.InitSDChara(order, UtilUnitySettingReader.GetSortingLayerName(UtilUnitySettingReader.SortingLayers.Chara_Layer), -1);
                _chara.ChangeAnimator(animCtrl);
                _chara.TurnRight();

                if (0 <= index)
                {
                    _chara.cacheTransform.localPosition = new Vector3(-50f + 100f * index, 0f, 0f);
                }

                sdCharaList.Add(_chara);
            }
        }, Cache.CACHE_TYPE.PANEL);
    }

    /// <summary>
    /// Switching a parameter on first clears the previous currentMotionName on each character, so
    /// only one motion bool stays true. Switching off leaves currentMotionName unchanged. Example:
    /// Walk then Run sets walk false and run true, and currentMotionName becomes "run".
    /// </summary>
    private void ChangeMotion(string name, bool isActive)
    {
        for (int i = 0; i < sdCharaList.Count; i++)
        {
            if (isActive && !string.IsNullOrEmpty(currentMotionName))
            {
                sdCharaList[i].animator.SetBool(currentMotionName, false);
            }

            sdCharaList[i].animator.SetBool(name, isActive);
        }

        if (isActive)
        {
            currentMotionName = name;
        }
    }

    /// <summary>
    /// Goal, Wipe and StartPose set pets ACTIVE, while Run and Walk set MOVING unless withPetMotion
    /// is false.
    /// </summary>
    public void Goal()
    {
        ChangeMotion("goal", true);
        ChangePetMotion(Syrobex.MotionSetting.PET_STATE.ACTIVE);
    }

    public void Run(bool withPetMotion = true)
    {
        ChangeMotion("run", true);
        if (withPetMotion)
            ChangePetMotion(Syrobex.MotionSetting.PET_STATE.MOVING);
    }

    public void Wipe()
    {
        ChangeMotion("wipe", true);
        ChangePetMotion(Syrobex.MotionSetting.PET_STATE.ACTIVE);
    }

    public void StartPose()
    {
        ChangeMotion("startpose", true);
        ChangePetMotion(Syrobex.MotionSetting.PET_STATE.ACTIVE);
    }

    /// <summary>
    /// Passes true to each character's TurnLeft; TurnRight below does the same for the other
    /// direction.
    /// </summary>
    public void TurnLeft()
    {
        for (int i = 0; i < sdCharaList.Count; i++)
        {
            sdCharaList[i].TurnLeft(true);
        }
    }

    public void TurnRight()
    {
        for (int i = 0; i < sdCharaList.Count; i++)
        {
            sdCharaList[i].TurnRight(true);
        }
    }

    private void ChangePetMotion(Syrobex.MotionSetting.PET_STATE petState)
    {
        for (int i = 0; i < sdCharaList.Count; i++)
        {
            sdCharaList[i].SetPetState(petState);
        }
    }

#endregion
}
