// Stand-in for the game's server, the apartment's wishes: a character in a room wishes for an item
// (the client draws the wish itself, once a game hour, from the character's m_wish rows: the item and
// how many, or the jewels paid instead); wish/grant (wish_id, vmoney) grants it: the wished items are
// taken from the user's communication items (vmoney: the row's stone jewels instead), the character's
// closeness grows by WishCloseness and its wishes granted today are counted (user_chara wish_count;
// the client draws no more once m_define wish_count_max are granted), and the character thanks the
// user with WishThanks, added to the user's holdings and sent as get_items. Refused for a wish not in
// m_wish, a character not held, the day's wishes used up, or too few items or jewels.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Server
{
	public partial class ApiServer
	{
		/// <summary>What a character gives for a wish granted (an item id, how many).</summary>
		static readonly (int item, int num) WishThanks = (RecyclePointItemId, 10);
		/// <summary>How much a granted wish raises the character's closeness.</summary>
		const int WishCloseness = 30;

		public partial class User
		{
			/// <summary>The wishes granted on wishDay, by chara id.</summary>
			public readonly Dictionary<int, int> wishesGranted = new Dictionary<int, int>();
			public DateTime wishDay;
		}

		/// <summary>How many wishes of the character the user granted today (user_chara wish_count).</summary>
		static int WishCount(User user, int charaId)
		{
			if (user.wishDay != DateTime.Today) { user.wishesGranted.Clear(); user.wishDay = DateTime.Today; }
			return user.wishesGranted.GetValueOrDefault(charaId);
		}

		[Answers("wish/grant")]
		string GrantWish(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			var wish = MasterRows("m_wish").FirstOrDefault(r => r["wish_id"].GetInt32() == Number(action, "wish_id"));
			if (wish == null) return Error(STATUS_ERROR, "WISH_NOT_FOUND", "1");
			int charaId = wish["chara_id"].GetInt32();
			if (!Apartment(user).charas.TryGetValue(charaId, out Chara chara)) return Error(STATUS_ERROR, "CHARA_NOT_FOUND", "109301");
			var max = MasterRows("m_define").FirstOrDefault(r => r["name"].GetString() == "wish_count_max");
			if (max == null || WishCount(user, charaId) >= int.Parse(max["value"].GetString())) return Error(STATUS_ERROR, "WISH_COUNT_OVER", "1");
			bool vmoney = action.TryGetProperty("vmoney", out JsonElement paid) && paid.ValueKind == JsonValueKind.True;
			if (vmoney)
			{
				if (user.stone < wish["stone"].GetInt32()) return Error(STATUS_ERROR, "STONE_NOT_ENOUGH", "1");
				Spend(user, StoneItemId, wish["stone"].GetInt32(), "おねがい");
			}
			else
			{
				int item = wish["item_id"].GetInt32(), num = wish["num"].GetInt32();
				if (CommunicationItems(user).GetValueOrDefault(item) < num) return Error(STATUS_ERROR, "ITEM_NOT_ENOUGH", "1");
				CommunicationItems(user)[item] -= num;
			}
			user.wishesGranted[charaId] = WishCount(user, charaId) + 1;
			chara.closeness = Math.Min(chara.closeness + WishCloseness, CharaClosenessMax);
			Give(user, WishThanks.item, WishThanks.num, "おねがい");
			result["get_items"] = new Dictionary<string, object> { { "item", new object[] { new Dictionary<string, object> { { "item_id", WishThanks.item }, { "num", WishThanks.num } } } } };
			return Answer(user, result, true);
		}
	}
}
