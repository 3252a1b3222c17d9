// Stand-in for the game's server, the tutorial's part: the step a user has reached.
// tutorial/step/done records that the step sent (step_no) is done and moves the user to the next
// step of the tutorial (Steps; common.tutorial_step_no tells the client, which plays that step
// next); the name input's step carries the user's name (an empty or too long one refused, as user/edit/name refuses it). A step that stands for one of the game's
// actions (the unit edit, sent with step 42 by the auto setting, the live's start and result, the drops left behind bought (57, purchase), the room assigned (62, room_no and chara_id), the side story seen in it (64, sideStory/result with the look-in item), the growth board's release) carries that
// action's request and is answered as that action is (the group that answers the command), with
// the new step. The tutorial's gasha (step 21, select_no: the group chosen, m_chara_group_member, kept and sent back in every answer's common.tutorial_select_no, which the client's tutorial reads its group by)
// draws its rolls from the cards of the group's characters (m_card) for no stones; a card drawn
// that the user holds already is turned into recycle points (m_item 601, response_param ITEM), which
// the result lists as the items got. tutorial/home/top answers as the home does (an empty action).
// live/spot/showBoxItems (the spot select's drop list, which the tutorial's spot step asks for)
// answers what is taken of the spot's drop box (m_live_spot_reward_box: none). The tuning's chart, which the tutorial's
// first play asks for by its file name plt_music_json_tuning.json, is MusicJson/plt_music_json_tuning.json.json
// (PublishCharts serves a chart under its name without the extension).
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Server
{
	public partial class ApiServer
	{
		public partial class User
		{
			/// <summary>The tutorial gasha's group the user chose (step 21's select_no; 0 before), sent back as common.tutorial_select_no.</summary>
			public int tutorialSelectNo;
		}

		/// <summary>The tutorial's steps in their order (AppDefine.TUTORIAL_STEP), 99 its end.</summary>
		static readonly int[] Steps = { 0, 1, 2, 11, 12, 13, 21, 22, 31, 41, 42, 51, 52, 53, 54, 55, 57, 61, 62, 63, 64, 71, 72, 91, 99 };

		/// <summary>The steps that carry one of the game's actions, and its command.</summary>
		static readonly Dictionary<int, string> StepActions = new Dictionary<int, string>
		{
			{ 42, "unit/edit/positionAll" },
			{ 54, "live/start" },
			{ 55, "live/result" },
			{ 57, "live/salvage" },
			{ 62, "dormitory/room/enterLeaveRoom" },
			{ 64, "sideStory/result" },
			{ 72, "growthBoard/Releasepanel" },
		};

		[Answers("tutorial/step/done")]
		string TutorialStepDone(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			int done = Number(action, "step_no");
			if (done == 11 && Text(action, "name") is string name && (name.Length == 0 || name.Length > 10)) return Error(STATUS_ERROR, "USER_NAME_INVALID", name.Length == 0 ? "3001" : "101203");
			int next = System.Array.Find(Steps, step => step > done);
			if (next > user.tutorialStep) user.tutorialStep = next;
			if (done == 11 && Text(action, "name") != null) user.name = Text(action, "name");
			if (done == 21) user.tutorialSelectNo = Number(action, "select_no");
			if (done == 21) return TutorialGacha(user, Number(action, "select_no"), result);
			if (StepActions.TryGetValue(done, out string actionCommand) && commands.TryGetValue(actionCommand, out var handlers))
			{
				foreach (var handler in handlers)
				{
					string answer = handler(actionCommand, user, action, result);
					if (answer != null) return answer;
				}
			}
			return Answer(user, result, true);
		}

		/// <summary>The tutorial gasha's rolls (the client's TUTORIAL_GASHA_COUNT).</summary>
		const int TutorialGachaRolls = 6;

		/// <summary>Step 21: the tutorial's gasha draws its rolls from the chosen group's characters' cards, given to the user.</summary>
		string TutorialGacha(User user, int groupId, Dictionary<string, object> result)
		{
			var charas = MasterRows("m_chara_group_member").Where(m => m["group_id"].GetInt32() == groupId).Select(m => m["chara_id"].GetInt32()).ToList();
			var cards = MasterRows("m_card").Where(c => charas.Contains(c["chara_id"].GetInt32())).Select(c => c["item_id"].GetInt32()).ToList();
			if (cards.Count == 0) return Error(STATUS_ERROR, "GACHA_NOT_AVAILABLE", "1");
			var items = new List<object>();
			for (int i = 0; i < TutorialGachaRolls; i++)
			{
				int card = cards[random.Next(cards.Count)];
				if (!user.cards.Contains(card))
				{
					Give(user, card, 1, "ガシャ");
					items.Add(new Dictionary<string, object> { { "item_id", card }, { "card_item_id", card }, { "num", 1 }, { "response_param", 1 } });
					continue;
				}
				Give(user, RecyclePointItemId, 1, "ガシャ");
				items.Add(new Dictionary<string, object> { { "item_id", RecyclePointItemId }, { "card_item_id", card }, { "num", 1 }, { "response_param", 4 } });
			}
			result["get_items"] = new Dictionary<string, object> { { "item", items } };
			return Answer(user, result, true);
		}

		/// <summary>live/spot/showBoxItems (spot_id): what is taken of each item of the spot's drop box, its m_live_spot_reward_box rows (the client shows the row's number less that; a live draws nothing from it, so the box stays full).</summary>
		[Answers("live/spot/showBoxItems")]
		string SpotBoxItems(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			result["items"] = SpotBox(Number(action, "spot_id"));
			return Answer(user, result);
		}

		/// <summary>A spot's drop box as showBoxItems sends it: each item of its rows and the number taken (none).</summary>
		List<object> SpotBox(int spot)
		{
			return MasterRows("m_live_spot_reward_box").Where(r => r["map_spot_id"].GetInt32() == spot)
				.Select(r => (object)new Dictionary<string, object> { { "item_id", r["item_id"].GetInt32() }, { "num", 0 } }).ToList();
		}

		/// <summary>sideStory/result of a story read with an item (the apartment's look into a room: item_id, num): the item is spent, the character looked at grows closer (LookedIn), then the read is recorded as a read without one.</summary>
		[Answers("sideStory/result")]
		string SideStoryWithItem(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			int itemId = Number(action, "item_id"), num = Number(action, "num");
			if (itemId == 0) return null;
			CommunicationItems(user).TryGetValue(itemId, out int held);
			if (num <= 0 || held < num) return Error(STATUS_ERROR, "ITEM_NOT_ENOUGH", "1");
			CommunicationItems(user)[itemId] = held - num;
			LookedIn(user, Number(action, "side_story_id"), result);
			return SideStory(command, user, JsonSerializer.SerializeToElement(new Dictionary<string, int> { { "side_story_id", Number(action, "side_story_id") }, { "adv_no", Number(action, "adv_no") } }), result);
		}

		[Answers("tutorial/home/top")]
		string TutorialHomeTop(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			return Answer(user, result);
		}
	}
}
