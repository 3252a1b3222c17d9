// Stand-in for the game's server, the studio's part (STUDIO_TOP): the studio items the user holds
// (user_furniture_item in common.user_data; studio/layout/top's furniture_list), the layout of its
// studio (a background and the pieces placed, each with its layout number, the piece it stands on
// and its cell, counted from 1) and its studio sets (StudioSetCount slots of saved layouts, each
// with a name). A new user holds NewUserFurniture (Host.StartServer) and its studio stands empty on
// the default background (DefaultStudioBackground, which every user holds).
// studio/top sends the user's layout (furniture_layout), its characters set in the studio
//   (chara_assign: none), the likes it got and gave (like_manage_data) and no daily like reward
//   (no master table names one); another user's studio (user_id): see the visits below.
// studio/layout/set/save with set_no 0 keeps the layout as the studio's, with set_no 1.. into that
//   set (its name kept, or the name sent); refused when a piece is not a studio item (m_furniture)
//   or more pieces of an item are placed than the user holds, the background is not one it holds,
//   a piece stands off the grid (11 by 5 cells) or on a layout number that is not in the layout.
// studio/layout/set/list sends the sets, studio/layout/set/get one set's layout (the studio keeps
//   its own until it is saved), studio/layout/set/name renames a set.
// Characters: the ones standing in the studio (chara_assign: each with its costume and photo
//   motion) and StudioSetCount character sets. studio/chara/edit/member keeps the characters sent
//   as the studio's (set_no 0), studio/chara/set/save into a set (its name kept, or the name sent);
//   refused when a character is not the user's, twice in it, more than StudioCharaMax, or in a
//   costume that the user does not hold or that is not the character's (ms_costume).
//   studio/chara/set/list sends the sets (chara_set_list: their characters), studio/chara/set/load
//   puts a set's characters in the studio and answers them, studio/chara/set/name renames a set;
//   studio/chara/edit/costume and studio/chara/edit/motion change a character's costume or motion
//   in the studio; studio/chara/top answers the studio's characters. The motions released
//   (common_motion_list, release_info_list) are ApiServer.StudioChara.cs's; a motion not released
//   for the costume worn is refused.
// shop/furniture/exchange (the studio's furniture shop): a studio item of the recycle shop
//   (m_shop_recycle rows of category 10000001, which the recycle shop's own list leaves out)
//   exchanged for recycle points (m_item 601) as the recycle shop's exchanges are (its limit, the
//   points held), the pieces added to the studio items held (get_items: one row a piece); refused
//   for a row that is not a studio item (m_furniture).
// Visits and likes: studio/top with another user's user_id sends that user's studio (its layout,
//   characters and released motions, the likes it got and gave, owner_data: its user row as the
//   visitor sees it, with whether the visitor liked it today, and status: how they stand as
//   friends); studio/top/random the same of a random other user who has a studio, with its
//   user_id (0: none). like/send (play_user_id) likes another user's studio, once a day a user:
//   both users keep it (the likes sent and received); no master table names a reward for it, so
//   like.send_reward is empty and nothing is given. like/history (type receive or send, page)
//   sends the users of the likes received or sent, newest first, LikeHistoryPage a page, each
//   row a user row with total_no (the likes of that kind).
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Server
{
	public partial class ApiServer
	{
		/// <summary>The studio items (m_furniture item ids) a new user holds, with how many of each.</summary>
		public readonly Dictionary<int, int> NewUserFurniture = new Dictionary<int, int>();

		/// <summary>The background a studio stands on at first (the client's empty studio set has it); every user holds it.</summary>
		const int DefaultStudioBackground = 10000001;
		/// <summary>The studio sets a user has (set_no 1 to this).</summary>
		const int StudioSetCount = 3;
		/// <summary>StudioManager.GRID_X, GRID_Y: the cells of each surface of the studio.</summary>
		const int StudioGridX = 11, StudioGridY = 5;
		/// <summary>StudioPanelController.charaMaxCnt: the characters that stand in the studio at most.</summary>
		const int StudioCharaMax = 6;

		public partial class User
		{
			/// <summary>Whether the new user's studio items were given.</summary>
			public bool studioGiven;
			/// <summary>The studio items held: item id to count.</summary>
			public readonly SortedDictionary<int, int> furniture = new SortedDictionary<int, int>();
			/// <summary>The studio's layout (set 0) and the studio sets (set_no 1 ..).</summary>
			public StudioLayout studio = new StudioLayout();
			public readonly SortedDictionary<int, StudioLayout> studioSets = new SortedDictionary<int, StudioLayout>();
			/// <summary>The characters in the studio (set 0) and the character sets (set_no 1 ..).</summary>
			public StudioCharas studioCharas = new StudioCharas();
			public readonly SortedDictionary<int, StudioCharas> studioCharaSets = new SortedDictionary<int, StudioCharas>();
		}

		/// <summary>Characters set in the studio: the set's name (sets only) and each character with its costume (ms_costume item id) and photo motion (0: none).</summary>
		public class StudioCharas
		{
			public string name = string.Empty;
			public List<(int chara, int costume, int motion)> charas = new List<(int chara, int costume, int motion)>();
		}

		/// <summary>A studio layout: its name (sets only), background and the pieces placed.</summary>
		public class StudioLayout
		{
			public string name = string.Empty;
			public int background = DefaultStudioBackground;
			public List<StudioPiece> pieces = new List<StudioPiece>();
		}

		/// <summary>A piece placed: its layout number, item, the layout number of the piece it stands on (0: none) and its cell (from 1; on a piece, its slot and 1).</summary>
		public class StudioPiece
		{
			public int layoutNo;
			public int itemId;
			public int baseLayoutNo;
			public int x;
			public int y;
		}

		User Studio(User user)
		{
			if (user.studioGiven) return user;
			user.studioGiven = true;
			foreach (var item in NewUserFurniture) user.furniture[item.Key] = user.furniture.GetValueOrDefault(item.Key) + item.Value;
			user.furniture[DefaultStudioBackground] = System.Math.Max(user.furniture.GetValueOrDefault(DefaultStudioBackground), 1);
			for (int no = 1; no <= StudioSetCount; no++) { user.studioSets[no] = new StudioLayout(); user.studioCharaSets[no] = new StudioCharas(); }
			return user;
		}

		[UserData]
		void StudioUserData(Dictionary<string, object> userData, User user)
		{
			userData["user_furniture_item"] = FurnitureRows(Studio(user));
		}

		static List<object> FurnitureRows(User user)
		{
			return user.furniture.Select(item => (object)new Dictionary<string, object> { { "item_id", item.Key }, { "num", item.Value } }).ToList();
		}

		[Answers("studio/top", "studio/layout/top", "studio/layout/set/save", "studio/layout/set/list", "studio/layout/set/get", "studio/layout/set/name")]
		string StudioLayouts(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			Studio(user);
			int setNo = Number(action, "set_no");
			switch (command)
			{
			case "studio/top":
				if (action.TryGetProperty("user_id", out JsonElement other) && other.ToString() != user.userId) return StudioVisit(user, UserById(Number(action, "user_id")), result);
				result["furniture_layout"] = LayoutData(user.studio, 0);
				result["chara_assign"] = CharaAssign(user.studioCharas, 0);
				result["like_manage_data"] = LikeCounts(user);
				result["daily_like_reward"] = new object[0];
				MotionRelease(user, result);
				return Answer(user, result);
			case "studio/layout/top":
				result["furniture_list"] = FurnitureRows(user);
				return Answer(user, result);
			case "studio/layout/set/list":
				result["furniture_layout_list"] = user.studioSets.Select(set => (object)LayoutData(set.Value, set.Key)).ToList();
				return Answer(user, result);
			}
			if (setNo != 0 || command != "studio/layout/set/save")
				if (!user.studioSets.ContainsKey(setNo)) return Error(STATUS_ERROR, "STUDIO_SET_NOT_FOUND", "1");
			if (command == "studio/layout/set/get")
			{
				result["furniture_layout"] = LayoutData(user.studioSets[setNo], setNo);
				return Answer(user, result);
			}
			if (command == "studio/layout/set/name")
			{
				string name = Text(action, "name");
				if (string.IsNullOrEmpty(name) || name.Length > 10) return Error(STATUS_ERROR, "NAME_INVALID", string.IsNullOrEmpty(name) ? "3001" : "3003");
				user.studioSets[setNo].name = name;
				return Answer(user, result);
			}
			var layout = new StudioLayout { background = Number(action, "bg_item_id"), name = Text(action, "name") ?? (setNo == 0 ? string.Empty : user.studioSets[setNo].name) };
			if (action.TryGetProperty("furnitures", out JsonElement pieces) && pieces.ValueKind == JsonValueKind.Array)
				foreach (JsonElement piece in pieces.EnumerateArray())
					layout.pieces.Add(new StudioPiece { layoutNo = Number(piece, "layout_no"), itemId = Number(piece, "item_id"), baseLayoutNo = Number(piece, "base_layout_no"), x = Number(piece, "pos_x"), y = Number(piece, "pos_y") });
			string refused = RefusedLayout(user, layout);
			if (refused != null) return Error(STATUS_ERROR, refused, "1");
			if (setNo == 0) user.studio = layout;
			else user.studioSets[setNo] = layout;
			return Answer(user, result);
		}

		[Answers("shop/furniture/exchange")]
		string FurnitureExchange(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			Studio(user);
			return RecycleExchange(user, action, result, itemId => MasterRows("m_furniture").Any(f => f["item_id"].GetInt32() == itemId), (itemId, count) =>
			{
				user.furniture[itemId] = user.furniture.GetValueOrDefault(itemId) + count;
				return Enumerable.Range(0, count).Select(_ => (object)new Dictionary<string, object> { { "item_id", itemId }, { "num", 1 } }).ToList();
			});
		}

		/// <summary>Why the user may not save the layout (null: it may): see the file's head.</summary>
		string RefusedLayout(User user, StudioLayout layout)
		{
			var furniture = MasterRows("m_furniture").ToDictionary(row => row["item_id"].GetInt32());
			if (!furniture.TryGetValue(layout.background, out var bg) || bg["furniture_type"].GetInt32() != 1 || user.furniture.GetValueOrDefault(layout.background) < 1) return "STUDIO_BACKGROUND_NOT_HELD";
			foreach (var placed in layout.pieces.GroupBy(p => p.itemId))
				if (!furniture.TryGetValue(placed.Key, out var row) || row["furniture_type"].GetInt32() == 1 || user.furniture.GetValueOrDefault(placed.Key) < placed.Count()) return "STUDIO_ITEM_SHORTAGE";
			var numbers = layout.pieces.Select(p => p.layoutNo).ToList();
			if (numbers.Distinct().Count() != numbers.Count) return "STUDIO_LAYOUT_INVALID";
			foreach (var piece in layout.pieces)
			{
				var row = furniture[piece.itemId];
				bool onGrid = piece.baseLayoutNo == 0
					? piece.x >= 1 && piece.y >= 1 && piece.x + row["size_x"].GetInt32() - 1 <= StudioGridX && piece.y + row["size_y"].GetInt32() - 1 <= StudioGridY
					: piece.baseLayoutNo != piece.layoutNo && numbers.Contains(piece.baseLayoutNo) && piece.x >= 1;
				if (!onGrid) return "STUDIO_LAYOUT_INVALID";
			}
			return null;
		}

		[Answers("studio/chara/top", "studio/chara/edit/member", "studio/chara/edit/costume", "studio/chara/edit/motion", "studio/chara/set/list", "studio/chara/set/save", "studio/chara/set/load", "studio/chara/set/name")]
		string StudioCharaSets(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			Studio(Apartment(user));
			int setNo = Number(action, "set_no");
			StudioCharas set = null;
			if (command.StartsWith("studio/chara/set/") && command != "studio/chara/set/list" && !user.studioCharaSets.TryGetValue(setNo, out set)) return Error(STATUS_ERROR, "STUDIO_SET_NOT_FOUND", "1");
			switch (command)
			{
			case "studio/chara/set/list":
				result["chara_set_list"] = user.studioCharaSets.Select(s => (object)new Dictionary<string, object> { { "chara_set_no", s.Key }, { "name", s.Value.name }, { "chara_ids", s.Value.charas.Select(c => c.chara).ToList() } }).ToList();
				return Answer(user, result);
			case "studio/chara/set/name":
				string name = Text(action, "name");
				if (string.IsNullOrEmpty(name) || name.Length > 10) return Error(STATUS_ERROR, "NAME_INVALID", string.IsNullOrEmpty(name) ? "3001" : "3003");
				set.name = name;
				return Answer(user, result);
			case "studio/chara/set/load":
				user.studioCharas = new StudioCharas { charas = new List<(int, int, int)>(set.charas) };
				break;
			case "studio/chara/edit/costume":
			case "studio/chara/edit/motion":
				int at = user.studioCharas.charas.FindIndex(c => c.chara == Number(action, "chara_id"));
				if (at < 0) return Error(STATUS_ERROR, "CHARA_NOT_FOUND", "1");
				var edited = user.studioCharas.charas[at];
				if (command.EndsWith("costume")) edited.costume = Number(action, "item_id");
				else edited.motion = Number(action, "motion_id");
				var changed = new StudioCharas { charas = new List<(int, int, int)>(user.studioCharas.charas) };
				changed.charas[at] = edited;
				if (RefusedCharas(user, changed) is string refusedEdit) return Error(STATUS_ERROR, refusedEdit, "1");
				user.studioCharas = changed;
				break;
			case "studio/chara/edit/member":
			case "studio/chara/set/save":
				var sent = new StudioCharas { name = Text(action, "name") ?? (set?.name ?? string.Empty) };
				if (action.TryGetProperty("charas", out JsonElement charas) && charas.ValueKind == JsonValueKind.Array)
					foreach (JsonElement c in charas.EnumerateArray()) sent.charas.Add((Number(c, "chara_id"), Number(c, "costume_item_id"), Number(c, "motion_id")));
				if (RefusedCharas(user, sent) is string refused) return Error(STATUS_ERROR, refused, "1");
				if (command == "studio/chara/set/save") { user.studioCharaSets[setNo] = sent; return Answer(user, result); }
				sent.name = string.Empty;
				user.studioCharas = sent;
				break;
			}
			result["chara_assign"] = CharaAssign(user.studioCharas, 0);
			MotionRelease(user, result);
			return Answer(user, result);
		}

		/// <summary>Why the user may not set these characters in the studio (null: it may): see the file's head.</summary>
		string RefusedCharas(User user, StudioCharas set)
		{
			if (set.charas.Count > StudioCharaMax || set.charas.Select(c => c.chara).Distinct().Count() != set.charas.Count) return "STUDIO_CHARA_INVALID";
			var costumes = MasterRows("ms_costume").ToDictionary(row => row["item_id"].GetInt32(), row => row["chara_id"].GetInt32());
			foreach (var (chara, costume, motion) in set.charas)
			{
				if (!user.charas.ContainsKey(chara)) return "CHARA_NOT_FOUND";
				if (!user.costumes.Contains(costume) || costumes.GetValueOrDefault(costume) != chara) return "COSTUME_NOT_FOUND";
				if (motion != 0 && !ReleasedMotions(user, chara, costume).Contains(motion)) return "MOTION_NOT_RELEASED";
			}
			return null;
		}

		/// <summary>Characters set as the client reads them (UserStudioCharaSet: chara_assign).</summary>
		static Dictionary<string, object> CharaAssign(StudioCharas set, int setNo)
		{
			return new Dictionary<string, object>
			{
				{ "chara_set_no", setNo }, { "name", set.name },
				{ "assign", set.charas.Select((c, i) => (object)new Dictionary<string, object> { { "assign_no", i + 1 }, { "chara_id", c.chara }, { "costume_item_id", c.costume }, { "motion_id", c.motion } }).ToList() },
			};
		}

		public partial class User
		{
			/// <summary>The photos taken in the studio (studio/capture/index).</summary>
			public int studioPhotos;
		}

		/// <summary>studio/capture/index (the photo mode's shutter, sent the first time a run takes one; its success handler reads nothing but common): the photo counted, and each panel mission of the studio's photos (m_panel_mission mission_type 23, PANEL_MISSION_TYPE_STUDIO_CAPTURE) a photo on, its reward received at panelMission/top as any panel's.</summary>
		[Answers("studio/capture/index")]
		string StudioCapture(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			StartRewards(user);
			user.studioPhotos++;
			CountPlay(user, 0, 23);
			return Answer(user, result);
		}

		/// <summary>A layout as the client reads it (UserStudioFurniture: furniture_layout, furniture_layout_list's rows).</summary>
		static Dictionary<string, object> LayoutData(StudioLayout layout, int setNo)
		{
			return new Dictionary<string, object>
			{
				{ "furniture_set_no", setNo }, { "name", layout.name }, { "bg_item_id", layout.background }, { "layout_count", layout.pieces.Count },
				{ "layout", layout.pieces.Select(p => (object)new Dictionary<string, object> { { "furniture_set_no", setNo }, { "layout_no", p.layoutNo }, { "base_layout_no", p.baseLayoutNo }, { "item_id", p.itemId }, { "pos_x", p.x }, { "pos_y", p.y } }).ToList() },
			};
		}

		// Visits and likes (see the file's head).

		/// <summary>like/history's rows a page.</summary>
		const int LikeHistoryPage = 20;

		public partial class User
		{
			/// <summary>The likes the user sent and received: the other user and when.</summary>
			public readonly List<(User other, System.DateTime at)> likesSent = new List<(User other, System.DateTime at)>();
			public readonly List<(User other, System.DateTime at)> likesReceived = new List<(User other, System.DateTime at)>();
		}

		/// <summary>Whether user has liked other's studio today.</summary>
		static bool LikedToday(User user, User other)
		{
			return user.likesSent.Any(like => like.other == other && like.at.Date == System.DateTime.Today);
		}

		/// <summary>The likes a user sent today and received (in all, today, yesterday), as the client reads them (like_manage_data).</summary>
		static Dictionary<string, object> LikeCounts(User user)
		{
			int Received(System.DateTime day) => user.likesReceived.Count(like => like.at.Date == day);
			return new Dictionary<string, object>
			{
				{ "send_count_day", user.likesSent.Count(like => like.at.Date == System.DateTime.Today) }, { "receive_count_total", user.likesReceived.Count },
				{ "receive_count_day", Received(System.DateTime.Today) }, { "receive_count_yesterday", Received(System.DateTime.Today.AddDays(-1)) },
			};
		}

		/// <summary>Another user's studio as the visitor sees it (VisitUserData).</summary>
		string StudioVisit(User user, User owner, Dictionary<string, object> result)
		{
			if (owner == null || owner == user) return Error(STATUS_ERROR, "USER_NOT_FOUND", "101102");
			Studio(Apartment(owner));
			result["furniture_layout"] = LayoutData(owner.studio, 0);
			result["chara_assign"] = CharaAssign(owner.studioCharas, 0);
			MotionRelease(owner, result);
			result["like_manage_data"] = LikeCounts(owner);
			result["owner_data"] = FriendRow(user, owner);
			result["status"] = FriendStatus(user, owner);
			return Answer(user, result);
		}

		[Answers("studio/top/random", "like/send", "like/history")]
		string StudioLikes(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			switch (command)
			{
			case "studio/top/random":
				var others = users.Values.Where(other => other != user && other.studioGiven).ToList();
				if (others.Count == 0) { result["user_id"] = 0; return Answer(user, result); }
				User visited = others[random.Next(others.Count)];
				result["user_id"] = int.Parse(visited.userId);
				return StudioVisit(user, visited, result);
			case "like/send":
				User liked = UserById(Number(action, "play_user_id"));
				if (liked == null || liked == user) return Error(STATUS_ERROR, "USER_NOT_FOUND", "101102");
				if (LikedToday(user, liked)) return Error(STATUS_ERROR, "LIKE_ALREADY_SENT", "1");
				user.likesSent.Add((liked, System.DateTime.Now));
				liked.likesReceived.Add((user, System.DateTime.Now));
				result["like"] = new Dictionary<string, object> { { "send_reward", new object[0] } };
				return Answer(user, result);
			}
			var likes = Text(action, "type") == "send" ? user.likesSent : user.likesReceived;
			int page = System.Math.Max(Number(action, "page"), 1);
			result["history_list"] = Enumerable.Reverse(likes).Skip((page - 1) * LikeHistoryPage).Take(LikeHistoryPage).Select(like =>
			{
				var row = FriendRow(user, like.other);
				row["total_no"] = likes.Count;
				return (object)row;
			}).ToList();
			return Answer(user, result);
		}
	}
}
