// Stand-in for the game's server, the land's fortune: park/fortune/draw (the fortune teller,
// park_atraction_id 2) spends a land ticket (consumable 110001) and draws a fortune of the
// server's m_park_fortune by rate (its grade, art, lucky song), giving its park points
// (consumable 120001); the user's last fortune is kept.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace Server
{
	public partial class ApiServer
	{
		const int FortuneTicket = 110001;
		const int ParkPoint = 120001;

		public partial class User
		{
			/// <summary>The user's last fortune (an m_park_fortune id; 0: none drawn).</summary>
			public int lastFortune;
		}

		[Answers("park/fortune/draw")]
		string FortuneDraw(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			StartApartment(user);
			if (user.consumableItems.GetValueOrDefault(FortuneTicket) < 1) return Error(STATUS_ERROR, "ITEM_SHORTAGE", "1");
			var fortunes = MasterRows("m_park_fortune");
			int total = 0;
			foreach (var row in fortunes) total += row["rate"].GetInt32();
			if (total <= 0) return Error(STATUS_ERROR, "FORTUNE_NOT_FOUND", "1");
			user.consumableItems[FortuneTicket]--;
			int roll = Random.Shared.Next(total);
			var drawn = fortunes.Find(row => (roll -= row["rate"].GetInt32()) < 0);
			user.lastFortune = drawn["fortune_id"].GetInt32();
			int point = drawn["point"].GetInt32();
			user.consumableItems[ParkPoint] = user.consumableItems.GetValueOrDefault(ParkPoint) + point;
			result["fortune_result"] = Fortune(drawn);
			result["get_items"] = new Dictionary<string, object> { { "item", new object[] { new Dictionary<string, object> { { "item_id", ParkPoint }, { "num", point } } } } };
			return Answer(user, result, true);
		}

		/// <summary>A fortune as the client reads it (fortune_result, last_fortune_result).</summary>
		static Dictionary<string, object> Fortune(Dictionary<string, JsonElement> row)
		{
			return new Dictionary<string, object>
			{
				{ "resource", row["resource"].GetString() }, { "grade_name", row["grade_name"].GetString() }, { "grade_resource", row["grade_resource"].GetString() }, { "recommend_music_id", row["recommend_music_id"].GetInt32() },
			};
		}
	}
}
