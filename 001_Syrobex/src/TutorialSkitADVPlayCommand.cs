/*
 * Keeps the base command's playback and replaces only the result request, which goes to the
 * tutorial step endpoint.
 */
using System;
using System.Collections.Generic;

// 宿舎SkitCommand-チュートリアルのADV再生
// 再生は SkitADVPlayCommand と同じで、報酬の受け取りをチュートリアルのステップ完了（APARTMENT_WATCH）として送る
public class TutorialSkitADVPlayCommand : SkitADVPlayCommand
{
	public TutorialSkitADVPlayCommand(MstSideStoryDormitoryData _data, int _useItemId, ApartmentRoomView _room, Action cb = null)
		: base(_data, _useItemId, _room, cb)
	{
	}

	protected override void RequestResultApi(MstSideStoryData story, MstSideStoryADVData advData, int itemId, Action<ServerAccess, AppData> successedAction)
	{
		// A fixed num of 1 and the tutorial step number are sent with the story id, ADV number and
		// item id, and the base command's success handler is passed through unchanged.
		Dictionary<object, object> request = new Dictionary<object, object> {
			{ "side_story_id", story.sideStoryId },
			{ "adv_no", advData.advNo },
			{ "item_id", itemId },
			{ "num", 1 },
			{ "step_no", AppDefine.TUTORIAL_STEP.APARTMENT_WATCH },
		};

		ApiAccessRapper api = new ApiAccessRapper();
		api.RequestApiAccess("tutorial/step/done", request, successedAction);
	}
}
