/*
 * Announces a story episode unlocked by a mission. SetData looks up the story, its chapter and its
 * work in master data, fills the title, name and mission labels, and hides the particle effect.
 * The effect is turned on once the open animation ends, and the end action runs as the modal
 * begins to disappear.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class LiveSpDramaReleaseModal : ModalController {

    [SerializeField]
    private Text txtStoryTitle;     //上部テキスト全体
    [SerializeField]
    private Text txtStoryName;      //下部テキスト全体
    [SerializeField]
    private Text txtMissionName;    //ミッション名

    [SerializeField]
    private GameObject gmoEffectParticle;

    [SerializeField]
    private string strFormatStoryTitle = "{0}{1}章{2}話";
    [SerializeField]
    private string strFormatStoryName = "「{0}」";

    private Action endAction;

    public void SetData(SpDramaReleaseMissionData missionData, Action _endAction)
    {
        endAction = _endAction;

        MstMainStoryData mstStory = Cache.mst.GetMainStoryData(missionData.mainStoryId);
        MstMainStoryChapterData mstChapter = mstStory.chapterData;
        MstMainStoryWorkData mstWork = Cache.mst.GetMainStoryWorkData(mstChapter.workId);

        // Line breaks are stripped so each label reads as one line; the format receives the work
        // name, chapter number and episode order.
        txtStoryTitle.SetLabel(string.Format(strFormatStoryTitle, mstWork.mainStoryWorkName.Replace("\n", string.Empty), mstChapter.chapterNo, mstStory.orderNo));
        txtStoryName.SetLabel(string.Format(strFormatStoryName, mstStory.title.Replace("\n", string.Empty)));

        txtMissionName.SetLabel(missionData.strReleaseText);
        gmoEffectParticle.SafeActive(false);
    }

    protected override void ViewActionWillDisappear()
    {
        if(endAction != null)
        {
            // The end action runs before the base disappear handling and is skipped when none was
            // given.
            endAction();
        }
        base.ViewActionWillDisappear();
    }

    public override void AnimOpened()
    {
        base.AnimOpened();
        gmoEffectParticle.SafeActive(true);
    }
}
