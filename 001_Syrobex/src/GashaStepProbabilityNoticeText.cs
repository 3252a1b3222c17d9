/*
 * Fills the notice block above a gasha's rate list with a probability note, a confirmed-slot line
 * and optional extra info. These are looked up by a text id built from the gasha id and the step.
 * After each update, the layout's minimum height is recomputed from the text transforms' sizes so
 * the block fits its texts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GashaStepProbabilityNoticeText : PrefabBehaviour {
//-------------------------- Member -------------------------------

    private const float      MIN_HEIGHT_MARGIN			= 10.0f;
    private const string		PROBABILITY_CONFIRMED_TEXT	= "\u3000提供割合は、「確定枠提供割合」に準じます\n※「確定枠提供割合」以外の提供割合は、「通常提供割合」の一覧に準じます";
    private const string		PROBABILITY_NORMAL_TEXT		= "※提供割合は、以下の一覧に準じます";
	private const string		CONFIRMED_TEXT				= "※{0}連ガシャのうち{1}回は{2}のアイドルが確定で出現します";

	// Template -----------------------
    [SerializeField]
    private LayoutElement noticeLayout;
    [SerializeField]
    private RectTransform[] textTransforms;
    
    [SerializeField]
    private Text textConfirmed;
    [SerializeField]
    private Text textAdditionalInfo;
    [SerializeField]
    private Text textProbability;
//-------------------------- Methods -------------------------------
	void Start() {
        SetLayoutMinHeight();
	}

    public void SetNoticeText(int stepIndex, GashaData data) {
        int stepNo = data.isStepGasha ? stepIndex + 1 : 0;
        // Appends the step as two digits: gashaId 123 at stepIndex 1 of a step gasha gives 12302,
        // and a non-step gasha gives 12300.
        string gashaId = string.Format("{0}{1:D2}", data.gashaId, stepNo);
        int textId = -1;
        int.TryParse(gashaId, out textId);

        if (textId < 0) return;
        SetConfirmedInfo(stepIndex, data, textId);
        SetAdditionalInfo(data, textId);

        SetLayoutMinHeight();
    }

    private void SetConfirmedInfo(int stepIndex, GashaData data, int textId) {
        string confirmed = AppTextData.GetText("GashaConfirmedInfo", textId);
        
		// maxKey becomes the largest key from GetRollInfo for this step and is shown as the roll
		// count; with no entries it stays -1.
		int maxKey = -1;
		foreach (KeyValuePair<int, int> i in data.GetRollInfo(stepIndex)) {
            if (i.Key > maxKey) maxKey = i.Key;
        }

        var result = data.GetShowingRarityMark(maxKey, stepIndex);
        
        textProbability.SetLabel(
            result.isDisplaySpecialEject ? PROBABILITY_CONFIRMED_TEXT : PROBABILITY_NORMAL_TEXT);

        // 特殊提供割合が存在するガシャでは、設定されているテキストを表示する
        if(!string.IsNullOrEmpty(confirmed)) {
            // Master text for this id takes priority over the generated sentence below.
            textConfirmed.SetLabel(confirmed);
		    textConfirmed.gameObject.SetActive(true);
            return;
		}

        // 特殊提供割合が有効かどうか
        bool active = result.isDisplaySpecialEject;
        textConfirmed.gameObject.SetActive(active);
        
        if (active) {
            int count = result.ejectCount;
		    // Example: maxKey 10, ejectCount 1 and minRarity 4 give a line saying one roll of the
		    // 10-roll gasha is confirmed at four stars; minRarity 3 uses the three-stars-or-above
		    // wording.
		    string rarity = (result.minRarity >= 4) ? "「★★★★」" : "「★★★」以上";
		    string text = string.Format(CONFIRMED_TEXT, maxKey, count, rarity);
            textConfirmed.SetLabel(text);
        }
    }

    private void SetAdditionalInfo(GashaData data, int textId) {
        string additionalInfo = AppTextData.GetText("GashaAdditionalInfo", textId);
        
        bool active = !string.IsNullOrEmpty(additionalInfo);
        textAdditionalInfo.gameObject.SetActive(active);
        // The label is set even when hidden, so an empty text also clears the old value.
        textAdditionalInfo.SetLabel(additionalInfo);
    }

    // 最小の高さを設定
    private void SetLayoutMinHeight() {
        // Skipped while inactive; Start runs it once the object first becomes active.
        if (!gameObject.activeInHierarchy) return;
        CallbackWaitForFrame(delegate () {
            float height = 0.0f;
            for(int i = 0, length = textTransforms.Length; i < length; i++) {
                height += textTransforms[i].sizeDelta.y;
            }
            // Example: text heights of 40, 30 and 20 give a minHeight of 100 with the 10-unit
            // margin.
            noticeLayout.minHeight = height + MIN_HEIGHT_MARGIN;;
        });
    }
}
