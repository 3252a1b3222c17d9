/*
 * Drives one difficulty button on the live selection screen. It shows the difficulty label and
 * tints a gradient background for that difficulty. It also switches between carnival and normal
 * decorations, and toggles a locked curtain, a selection frame, a new mark and a completion mark.
 * One of three InitDifficultyButton overloads fills it, from master live data, from user live data
 * or from a bare difficulty. Each overload goes through the private setters, which keep
 * difficulty, isPlayable and the data references in line with what is shown. Taps arrive through
 * pushButton and reach the stored callback only when OnPushButton finds the live enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class LiveDifficultyButton : PrefabBehaviour
{
    [SerializeField]
    private Text txtDifficult;
    [SerializeField]
    private Image bgImage;

    [SerializeField]
    private GameObject playableCurtain;

    [SerializeField]
    private GameObject selectingFrame;

    [SerializeField]
    private ButtonComponent pushButton;

    [SerializeField, DisplayName("NEWマーク")]
    private GameObject gmoNew;


    [SerializeField, DisplayName("全Liveミッション達成時")]
    private GameObject gmoComplete;

    [Header("カーニバルモード表示物")]
    [SerializeField]
    private GameObject[] gmoCarnivalList;

    [Header("通常モード表示物")]
    [SerializeField]
    private GameObject[] gmoNormalist;



    [Serializable]
    class DifficultColorInfo
    {
        public AppDefine.LIVE_DIFFICULTY difficulty;
        public Color leftColor = Color.white;
        public Color midColor = Color.white;
        public Color rightColor = Color.white;

        public DifficultColorInfo()
        {
        }

        public DifficultColorInfo(AppDefine.LIVE_DIFFICULTY _diff, Color _lColor, Color _mColor, Color _rColor)
        {
            difficulty = _diff;
            leftColor = _lColor;
            midColor = _mColor;
            rightColor = _rColor;
        }
    }

    /// <summary>
    /// Channel values are written as 0–255 and divided by 255f into Unity's 0–1 range. The first
    /// four entries repeat one colour in all three slots, which gives a flat fill; the two carnival
    /// entries use three distinct colours. These are only defaults for the serialized field, so
    /// values saved in the inspector replace them.
    /// </summary>
    [SerializeField]
    DifficultColorInfo[] colorInfoList = new DifficultColorInfo[] {
        new DifficultColorInfo(AppDefine.LIVE_DIFFICULTY.EASY,new Color(43f / 255f, 200 / 255f, 123 / 255f),new Color(43f / 255f, 200 / 255f, 123 / 255f),new Color(43f / 255f, 200 / 255f, 123 / 255f)),
        new DifficultColorInfo(AppDefine.LIVE_DIFFICULTY.NORMAL,new Color(49 / 255f, 141 / 255f, 251f / 255f),new Color(49 / 255f, 141 / 255f, 251f / 255f),new Color(49 / 255f, 141 / 255f, 251f / 255f)),
        new DifficultColorInfo(AppDefine.LIVE_DIFFICULTY.HARD,new Color(252 / 255f, 49 / 255f, 138  / 255f),new Color(252 / 255f, 49 / 255f, 138/ 255f),new Color(252 / 255f, 49 / 255f, 138/ 255f)),
        new DifficultColorInfo(AppDefine.LIVE_DIFFICULTY.EXPERT,new Color(174 / 255f, 56 / 255f, 251 / 255f),new Color(174 / 255f, 56 / 255f, 251/ 255f),new Color(174 / 255f, 56 / 255f, 251/ 255f)),

        new DifficultColorInfo(AppDefine.LIVE_DIFFICULTY.C_HARD,new Color(252 / 255f, 29 / 255f, 55/ 255f),new Color(252 / 255f, 80/ 255f, 41/ 255f),new Color(253/255f, 134/255f, 36/255f, 1)),
        new DifficultColorInfo(AppDefine.LIVE_DIFFICULTY.C_EXPERT,new Color(254 / 255f, 237 / 255f, 53/ 255f),new Color(245 / 255f, 84/ 255f, 238/ 255f),new Color(74/255f, 241/255f, 246/255f, 1)),
    };

    /// <summary>
    /// Serialized so the parent controller can index buttons by it in Awake, before any data is
    /// set; SetDifficulty overwrites it.
    /// </summary>
    public AppDefine.LIVE_DIFFICULTY difficulty;

    public MstLiveData mstLiveData { get; private set; }

    public UserLiveData userLiveData { get; private set; }
    public bool isPlayable { get; private set; }

    /// <summary>
    /// Receives this button on an enabled tap; when it is null, taps have no effect.
    /// </summary>
    Action<LiveDifficultyButton> selectAction;

    private void Awake()
    {
        // The push handler is bound once here; the complete mark starts hidden until SetComplete
        // shows it.
        pushButton.SetBtnInit(OnPushButton);
        gmoComplete.SafeActive(false);
    }

    public void InitDifficultyButton(MstLiveData mstLiveData, Action<LiveDifficultyButton> selectAction = null)
    {
        this.selectAction = selectAction;
        InitMastInfo(mstLiveData);
    }

    public void InitDifficultyButton(AppDefine.LIVE_DIFFICULTY difficulty, bool isPlayable = false, Action<LiveDifficultyButton> selectAction = null)
    {
        this.selectAction = selectAction;

        SetCarnivalSetting(false);
        SetDifficulty(difficulty);
        SetPlayable(isPlayable);
        SetNew(false);
        SetComplete(false);
    }

    public void ResetData()
    {
        // Clearing mstLiveData matters because InitMastInfo skips all work when handed the
        // reference it already holds. After this call, the next init with non-null data refreshes
        // the display.
        this.userLiveData = null;
        this.mstLiveData = null;
    }
    void InitMastInfo(MstLiveData mstLiveData)
    {
        // Same reference: nothing is reset, so the playable, new and complete states from the
        // previous init stay as they are.
        if (this.mstLiveData == mstLiveData)
        {
            return;
        }

        // Null data keeps the previous master data and display.
        if (mstLiveData == null)
        {
            return;
        }

        this.mstLiveData = mstLiveData;
        
        SetCarnivalSetting(this.mstLiveData.isCarnivalMode);
        SetDifficulty(this.mstLiveData.difficulty);
        // Playable, new and complete start off here; the user-data overload sets playable and
        // complete again right after this call.
        SetPlayable(false);
        SetNew(false);
        SetComplete(false);
    }

    void SetCarnivalSetting(bool isCarnival)
    {
        foreach (var item in gmoNormalist)
        {
            item.SafeActive(!isCarnival);
        }
        foreach (var item in gmoCarnivalList)
        {
            item.SafeActive(isCarnival);
        }
    }

    void SetDifficulty(AppDefine.LIVE_DIFFICULTY difficulty)
    {
        this.difficulty = difficulty;

        // Without a background material, neither the colours nor the carnival label mapping are
        // applied, and the label shows the enum name as it is, e.g. C_HARD.
        if (bgImage != null && bgImage.material != null)
        {
            // There is no break, so if two entries shared a difficulty the later one would win; a
            // difficulty with no entry leaves the material colours unchanged.
            foreach (var item in colorInfoList)
            {
                if (item.difficulty == difficulty)
                {
                    bgImage.material.SetColor("_TopColor", item.rightColor);
                    bgImage.material.SetColor("_MiddleColor", item.midColor);
                    bgImage.material.SetColor("_BottomColor", item.leftColor);
                }
            }

            // Carnival difficulties are shown with the plain names, e.g. C_EXPERT reads EXPERT, so
            // only the colours and decorations mark carnival mode.
            if (difficulty == AppDefine.LIVE_DIFFICULTY.C_HARD)
            {
                txtDifficult.SetLabel("HARD");
            }
            else if (difficulty == AppDefine.LIVE_DIFFICULTY.C_EXPERT)
            {
                txtDifficult.SetLabel("EXPERT");
            }
            else
            {
                txtDifficult.SetLabel(difficulty.ToString());
            }
        }
        else
        {
            txtDifficult.SetLabel(difficulty.ToString());
        }
    }

    public void InitDifficultyButton(UserLiveData userLiveData, Action<LiveDifficultyButton> selectAction = null)
    {
        // userLiveData must not be null. Its mstLive is applied through InitMastInfo first, so the
        // playable and complete states set afterwards are not reset by it.
        this.userLiveData = userLiveData;
        this.selectAction = selectAction;


        InitMastInfo(this.userLiveData.mstLive);
        SetPlayable(this.userLiveData.status == AppDefine.LIVE_PLAY_STATE.UNPLAYABLE ? false : true);

        SetComplete(userLiveData.isCompleteMission);
    }

    void SetPlayable(bool isPlayable)
    {
        this.isPlayable = isPlayable;
        UtilComponent.SetActive(playableCurtain, !isPlayable);
    }

    public void SetSelected(bool isActive)
    {
        UtilComponent.SetActive(selectingFrame, isActive);
    }

    void OnPushButton()
    {
        // A tap counts as enabled when user data exists and is not UNPLAYABLE, or when there is no
        // user data and the difficulty is not NONE. isPlayable itself is not consulted, so a
        // button set by InitDifficultyButton(EASY, false) with a callback still forwards taps.
        bool liveEnable = false;
        if (userLiveData != null && userLiveData.status != AppDefine.LIVE_PLAY_STATE.UNPLAYABLE)
        {
            liveEnable = true;
        }
        else if (userLiveData == null && difficulty != AppDefine.LIVE_DIFFICULTY.NONE)
        {
            liveEnable = true;
        }
        if (liveEnable == true)
        {
            if (selectAction != null)
            {
                selectAction(this);
            }
        }
    }

    /// <summary>
    /// new表示の表示非表示を行う
    /// </summary>
    /// <param name="isNew"></param>
    public void SetNew(bool isNew)
    {
        if (null != gmoNew)
        {
            gmoNew.SafeActive(isNew);
        }
    }

    void SetComplete(bool isComplete)
    {
        // A completed live swaps the difficulty text for the complete mark.
        if (isComplete)
        {
            txtDifficult.SafeActive(false);
            gmoComplete.SafeActive(true);
        }
        else
        {
            txtDifficult.SafeActive(true);
            gmoComplete.SafeActive(false);
        }
    }

}
