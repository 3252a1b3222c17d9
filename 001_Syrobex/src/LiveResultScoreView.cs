/*
 * Shows the result panel after a live, with the score, high score and flag, combo and judgement
 * counts, combo icons, and SD characters for the unit's center-left and center-right cards.
 * InitResultLiveResult fills the text, starts loading the characters and puts both transitioners
 * into their hidden state, then deactivates the object. StartEffect or StartEffectFromRungame
 * later activates it and plays the opening moves. When the character transitioner finishes, an end
 * handler stops the walking, applies a finish effect or face chosen from the grade, and sets
 * isEndDisplay; SkipView sets that flag directly. HideEffect and HideEffectFromRungame play the
 * closing moves and differ only in whether the characters walk.
 */
using UnityEngine;
using UnityEngine.UI;


public class LiveResultScoreView : PrefabBehaviour
{
    [SerializeField]
    private ObjectTransitioner openTransitioner;

    [SerializeField]
    private ObjectTransitioner openCharaTransitioner;

    [SerializeField]
    private Text txtScore;

    [SerializeField]
    private Text txtHighScore;

    [SerializeField]
    private Text txtCombo;

    [SerializeField]
    private GameObject fullComboIcon;

    [SerializeField]
    private GameObject perfectComboIcon;

    [SerializeField]
    private Text txtPerfect;

    [SerializeField]
    private Text txtGood;

    [SerializeField]
    private Text txtBad;

    [SerializeField]
    private Text txtMiss;

    [SerializeField]
    private GameObject gmoHighScoreFlg;

    [SerializeField]
    private Transform leftCharaRoot;
    private SDCharaView leftSDChara;

    [SerializeField]
    private Transform rightCharaRoot;
    private SDCharaView rightSDChara;

    /// <summary>
    /// Set from the API result at init and read by both end handlers to choose an effect or a face.
    /// </summary>
    private AppDefine.LIVE_RANK resultGrade;

    /// <summary>
    /// False from init until an end handler runs or SkipView is called; with no
    /// openCharaTransitioner no end handler runs, so only SkipView sets it.
    /// </summary>
    public bool isEndDisplay;

    public void InitResultLiveResult(OtoStageResult stageResult, LiveResultApiData resultApiData, UserLiveData userLiveData, UserUnitData playedUnitData, bool showPet = true)
    {
        resultGrade = resultApiData.scoreRank;

        txtHighScore.SetLabel(userLiveData.maxScore.ToString());
        // The score is cast to int and compared with >=, so a tie also shows the flag; e.g. score
        // 5000 with maxScore 5000 shows it.
        gmoHighScoreFlg.SafeActive((int)stageResult.Score >= userLiveData.maxScore);

        txtScore.SetLabel(stageResult.Score.ToString());
        txtCombo.SetLabel(stageResult.NumMaxCombo.ToString());
        txtPerfect.SetLabel(stageResult.NumGreatPerformance.ToString());
        txtGood.SetLabel(stageResult.NumGoodPerformance.ToString());
        txtBad.SetLabel(stageResult.NumBadPerformance.ToString());
        txtMiss.SetLabel(stageResult.NumMissed.ToString());
        // The two icons never show together: perfect needs both flags, full needs full but not
        // perfect, and autoplay hides both; e.g. full and perfect both true shows only the perfect
        // icon.
        fullComboIcon.SafeActive(stageResult.IsFullCombo && !stageResult.IsPerfectCombo && !stageResult.isAutoPlayMode);
        perfectComboIcon.SafeActive(stageResult.IsFullCombo && stageResult.IsPerfectCombo && !stageResult.isAutoPlayMode);

        // InstantiateChara reads liveData.sdSpecialResource whenever a center card exists, so
        // mstLive must be set in that case.
        InstantiateChara(playedUnitData, userLiveData.mstLive != null ? userLiveData.mstLive : null, showPet);

        if (openTransitioner != null)
        {
            // Both transitioners start from their hidden state so that the later SetMoveActive
            // calls play the opening move from it.
            openTransitioner.SetMoveUnActive(null, true);
        }

        if (openCharaTransitioner != null)
        {
            openCharaTransitioner.SetMoveUnActive(null, true);
        }

        //初期は非表示
        this.gameObject.SetActive(false);
        // Reset so that a reused view waits for the new run's end before reporting it as
        // displayed.
        isEndDisplay = false;
    }

    private void InstantiateChara(UserUnitData unitData, MstLiveData liveData, bool showPet)
    {
        // Both characters draw on the Default sorting layer, with its name looked up in the
        // settings dictionary.
        string charaSortLayer = UtilUnitySettingReader.SortingLayersDict[UtilUnitySettingReader.SortingLayers.Default];

        if (unitData.unitCardData.ContainsKey(AppDefine.UNIT_CENTER_LEFT))
        {
            UserCardData leftCard = unitData.unitCardData[AppDefine.UNIT_CENTER_LEFT];
            string specialResource = liveData.sdSpecialResource;
            string prefabPath = leftCard.sdCostumeResource;

            // A live with a special SD resource overrides the card's costume: the resource is
            // registered on the character data, and its prefab path replaces sdCostumeResource.
            if (!string.IsNullOrEmpty(specialResource))
            {
                MstCharaData mstCharaData = leftCard.mstCard.charaData;
                mstCharaData.AddSpecialCostumeAssetData(specialResource);
                prefabPath = mstCharaData.GetSpecialSdPrefabPath(specialResource);
            }

            PrefabBehaviour.Load<SDCharaView>(prefabPath, leftCharaRoot,
                (_view) =>
                {
                    // If the load yields null, the field stays null and every later step skips
                    // that side.
                    if (null != _view)
                    {
                        leftSDChara = _view;
                        leftSDChara.ViewWillApper(null);
                        leftSDChara.InitSDChara(1, charaSortLayer);

                        // When showPet is false, the pet view is removed right after the character
                        // loads.
                        if (!showPet)
                        {
                            leftSDChara.DestroyPetView();
                        }
                    }
                });
        }

        // Mirrors the left side; if the unit has neither center key, no character is loaded and
        // the end handlers only set the flag.
        if (unitData.unitCardData.ContainsKey(AppDefine.UNIT_CENTER_RIGHT))
        {
            UserCardData rightCard = unitData.unitCardData[AppDefine.UNIT_CENTER_RIGHT];
            string specialResource = liveData.sdSpecialResource;
            string prefabPath = rightCard.sdCostumeResource;

            if (!string.IsNullOrEmpty(specialResource))
            {
                MstCharaData mstCharaData = rightCard.mstCard.charaData;
                mstCharaData.AddSpecialCostumeAssetData(specialResource);
                prefabPath = mstCharaData.GetSpecialSdPrefabPath(specialResource);
            }

            PrefabBehaviour.Load<SDCharaView>(prefabPath, rightCharaRoot,
                (_view) =>
                    {
                        if (null != _view)
                        {
                            rightSDChara = _view;
                            rightSDChara.ViewWillApper(null);
                            rightSDChara.InitSDChara(2, charaSortLayer);

                            if (!showPet)
                            {
                                rightSDChara.DestroyPetView();
                            }
                        }
                    });
        }
    }

    public void StartEffect()
    {
        //表示
        this.gameObject.SetActive(true);
        // openTransitioner plays without a callback; only the character transitioner's end drives
        // the end handler and isEndDisplay.
        if (openTransitioner != null)
        {
            openTransitioner.SetMoveActive(null);
        }
        if (openCharaTransitioner != null)
        {
            // The characters walk during the move in, and CharaMoveActiveEnd stops them when it
            // ends.
            if (leftSDChara != null)
            {
                leftSDChara.SetWalking(true);
            }
            if (rightSDChara != null)
            {
                rightSDChara.SetWalking(true);
            }
            openCharaTransitioner.SetMoveActive(CharaMoveActiveEnd);
        }
    }

    public void StartEffectFromRungame()
    {
        //表示
        this.gameObject.SetActive(true);
        if (openTransitioner != null)
        {
            openTransitioner.SetMoveActive(null);
        }
        if (openCharaTransitioner != null)
        {
            // Unlike StartEffect, the characters are not set walking before this move.
            openCharaTransitioner.SetMoveActive(CharaMoveActiveEndFromRungame);
        }
    }

    private void CharaMoveActiveEnd()
    {
        // S, SS, SSS, A and B all map to 3 and C maps to 1; any other grade keeps 0, the same
        // index the hide methods pass.
        int effIndex = 0;

        switch (resultGrade)
        {
            case AppDefine.LIVE_RANK.S:
            case AppDefine.LIVE_RANK.SS:
            case AppDefine.LIVE_RANK.SSS:
                effIndex = 3;
                break;
            case AppDefine.LIVE_RANK.A:
                effIndex = 3;
                break;
            case AppDefine.LIVE_RANK.B:
                effIndex = 3;
                break;
            case AppDefine.LIVE_RANK.C:
                effIndex = 1;
                break;
        }

        if (leftSDChara != null)
        {
            leftSDChara.SetWalking(false);
            leftSDChara.ActivateFinishEffect(effIndex);
        }
        if (rightSDChara != null)
        {
            rightSDChara.SetWalking(false);
            rightSDChara.ActivateFinishEffect(effIndex);
        }

        isEndDisplay = true;
    }

    private void CharaMoveActiveEndFromRungame()
    {
        // Any grade outside the listed cases keeps string.Empty and passes it to
        // ChangeFaicalPattern unchanged.
        string faicalName = string.Empty;

        switch (resultGrade)
        {
            case AppDefine.LIVE_RANK.S:
            case AppDefine.LIVE_RANK.SS:
            case AppDefine.LIVE_RANK.SSS:
                //笑顔
                faicalName = "smile";
                break;
            case AppDefine.LIVE_RANK.C:
            case AppDefine.LIVE_RANK.B:
            case AppDefine.LIVE_RANK.A:
                //しょんぼり
                faicalName = "sad";
                break;
        }

        if (leftSDChara != null)
        {
            leftSDChara.SetWalking(false);
            leftSDChara.ChangeFaicalPattern(faicalName);
        }
        if (rightSDChara != null)
        {
            rightSDChara.SetWalking(false);
            rightSDChara.ChangeFaicalPattern(faicalName);
        }

        isEndDisplay = true;
    }

    public void HideEffect()
    {
        if (openTransitioner != null)
        {
            openTransitioner.SetMoveUnActive(null);
        }
        if (openCharaTransitioner != null)
        {
            openCharaTransitioner.SetMoveUnActive(null);
        }

        if (leftSDChara != null)
        {
            // Clears the finish effect with index 0 and sets the characters walking again as they
            // move out.
            leftSDChara.ActivateFinishEffect(0);
            leftSDChara.SetWalking(true);
        }
        if (rightSDChara != null)
        {
            rightSDChara.ActivateFinishEffect(0);
            rightSDChara.SetWalking(true);
        }
    }

    public void HideEffectFromRungame()
    {
        if (openTransitioner != null)
        {
            openTransitioner.SetMoveUnActive(null);
        }
        if (openCharaTransitioner != null)
        {
            openCharaTransitioner.SetMoveUnActive(null);
        }

        if (leftSDChara != null)
        {
            leftSDChara.ActivateFinishEffect(0);
            // Same closing move as HideEffect, except the characters stop walking instead.
            leftSDChara.SetWalking(false);
        }
        if (rightSDChara != null)
        {
            rightSDChara.ActivateFinishEffect(0);
            rightSDChara.SetWalking(false);
        }
    }

    /// <summary>
    /// Marks the display as finished at once, without playing, stopping or changing any character
    /// effect.
    /// </summary>
    public void SkipView()
    {
        isEndDisplay = true;
    }
}
