// Stand-in for the game's server, the other menu's part: the user's profile (name, comment, birthday,
// home background), titles, avatar parts, account transfer, news and friends, kept
// per user and answered from that state and the published master data.
//
// Profile: user/edit/name, user/edit/comment, user/edit/birthday (month, day) and
//   user/edit/background (bg_item_id) change the user and answer its user_data, whose user_param
//   carries the comment and background (the favourite card: ApiServer.Talent.cs); user/edit/top sends
//   the backgrounds the user holds and the cards not yet seen (new_card_item_ids, until the talent
//   group's badge/clear/card); user/profile (user_id: the user or another) sends that user's worn avatar parts, no
//   lives played and its last login (the last time its user data was sent).
// Titles: user/title/top sends the titles the user holds (user_title) and no decoration frames;
//   user/edit/title (title_item_id_1, title_item_id_2: titles held or 0; frame_item_id: 0, none held)
//   sets them, sent in user_param. Avatar: avatar/top sends the parts the user wears (avatar) and
//   holds (avatar_items); avatar/edit (avatar_items: parts held, at most one body and background)
//   dresses the user and answers what it wears; user_param carries it (avatar_data).
// New users: what a player holds right after the tutorial (NewUserTitles; NewUserAvatarItems, of
//   which it wears NewUserAvatarWorn, as the tutorial's avatar step dressed it; NewUserBackgrounds,
//   the first on its home), given with its first user data.
// News: news/list sends the notices the server holds (News: id, category, topic, title, date, body)
//   with is_notice_display 1 until the user has read them; news/read (news_ids) marks them read. Each
//   body is served as html/news/<id>.html (plain HTML, as the client asks for it). Help: the bodies of
//   the m_help_content rows that name a page (HelpPages) are served as html/help/<page> under the hashed
//   name and cipher of the data set, and so are the purchase notices (TermsPages) as html/terms/android/<page>.
//   The files are written with the first user data.
// Friends: friend/top sends the user's code and its friend_list: friends, the requests other users
//   sent it (request) and those it sent (wait), each a user row (user_id, name, rank, comment,
//   favourite card, last login, status from the user's side: none, friend, request, wait; whether
//   the user liked its studio today);
//   friend/search (user_code) sends that user's row (no user: none such, or the user itself);
//   friend/request/send, approve, reject, cancel and friend/delete (friend_id) change both users and
//   answer the friend_list again (a request to a user who had asked the user makes them friends).
// Account transfer: transfer/get issues the user a transfer code (ten digits, new each time),
//   transfer/password sets its password (4 to 8 characters; update_result), and
//   transfer/registration (transfer_code, transfer_password, from another install's user) moves the
//   account to that install: the account takes the install's uuid (the install's own new user is
//   dropped, the old device's uuid is no longer known), the code is used up, and user_info (uuid,
//   user_id, user_code) is sent for the install to log in with; a wrong code or password is refused.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace Server
{
	public partial class ApiServer
	{
		public partial class User
		{
			/// <summary>The profile: comment, birthday (0: not set) and home background (m_item id); the favourite card is the talent group's (favoriteCard).</summary>
			public string comment = string.Empty;
			public int birthMonth;
			public int birthDay;
			public int background;
			/// <summary>The home backgrounds the user holds (m_item ids).</summary>
			public readonly List<int> backgrounds = new List<int>();
			/// <summary>When the user last logged in (auth/login).</summary>
			public DateTime lastLogin = DateTime.Now;
		}

		public partial class User
		{
			/// <summary>The account transfer code issued (null: none) and its password (null: not set).</summary>
			public string transferCode;
			public string transferPassword;
		}

		readonly Random transferCodes = new Random();

		[Answers("transfer/get", "transfer/password", "transfer/registration")]
		string Transfer(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			switch (command)
			{
			case "transfer/get":
				user.transferCode = transferCodes.Next(0, 1000000000).ToString("D9") + transferCodes.Next(0, 10);
				user.transferPassword = null;
				result["transfer_code"] = user.transferCode;
				return Answer(user, result);
			case "transfer/password":
				string password = Text(action, "transfer_password");
				bool set = user.transferCode != null && password != null && password.Length >= 4 && password.Length <= 8;
				if (set) user.transferPassword = password;
				result["update_result"] = set;
				return Answer(user, result);
			case "transfer/registration":
				string code = Text(action, "transfer_code");
				User account = null;
				foreach (User u in users.Values)
					if (u != user && u.transferCode != null && u.transferCode == code && u.transferPassword != null && u.transferPassword == Text(action, "transfer_password")) account = u;
				if (account == null) return Error(STATUS_ERROR, "TRANSFER_CODE_INVALID", "100201");
				users.Remove(user.uuid);
				users.Remove(account.uuid);
				account.uuid = user.uuid;
				account.authKey = null;
				account.transferCode = account.transferPassword = null;
				users[account.uuid] = account;
				result["user_info"] = new Dictionary<string, object> { { "uuid", account.uuid }, { "user_id", account.userId }, { "user_code", account.userCode } };
				return Answer(user, result);
			}
			return null;
		}

		public partial class User
		{
			/// <summary>The user's friends and the users it has sent a friend request to (user ids).</summary>
			public readonly HashSet<string> friends = new HashSet<string>();
			public readonly HashSet<string> requestsSent = new HashSet<string>();
		}

		/// <summary>How other stands to user: friend, request (other asked user), wait (user asked other), none.</summary>
		static string FriendStatus(User user, User other)
		{
			if (user.friends.Contains(other.userId)) return "friend";
			if (other.requestsSent.Contains(user.userId)) return "request";
			if (user.requestsSent.Contains(other.userId)) return "wait";
			return "none";
		}

		Dictionary<string, object> FriendRow(User user, User other)
		{
			return new Dictionary<string, object>
			{
				{ "user_id", int.Parse(other.userId) }, { "name", other.name }, { "rank", other.rank }, { "comment", other.comment },
				{ "favorite_card_item_id", other.favoriteCard }, { "last_login", other.lastLogin.ToString("yyyy-MM-dd HH:mm:ss") },
				{ "status", FriendStatus(user, other) }, { "is_already_send_like", LikedToday(user, other) }, { "avatar_data", Worn(other) },
			};
		}

		/// <summary>friend/top's answer: the user's code and its friends, the requests to it and those it sent.</summary>
		Dictionary<string, object> FriendList(User user, Dictionary<string, object> result)
		{
			var lists = new Dictionary<string, List<object>> { { "friend", new List<object>() }, { "request", new List<object>() }, { "wait", new List<object>() } };
			foreach (User other in users.Values)
			{
				string status = other == user ? "none" : FriendStatus(user, other);
				if (status != "none") lists[status].Add(FriendRow(user, other));
			}
			result["user_code"] = user.userCode;
			result["friend_list"] = lists;
			return result;
		}

		[Answers("friend/top", "friend/search", "friend/request/send", "friend/request/approve", "friend/request/reject", "friend/request/cancel", "friend/delete")]
		string Friends(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			if (command == "friend/top") return Answer(user, FriendList(user, result));
			if (command == "friend/search")
			{
				foreach (User other in users.Values)
					if (other != user && other.userCode == Text(action, "user_code")) result["user"] = FriendRow(user, other);
				return Answer(user, result);
			}
			User friend = UserById(Number(action, "friend_id"));
			if (friend == null || friend == user) return Error(STATUS_ERROR, "USER_NOT_FOUND", "121001");
			string status = FriendStatus(user, friend);
			switch (command)
			{
			case "friend/request/send":
				if (status == "request") goto case "friend/request/approve";
				if (status != "none") return Error(STATUS_ERROR, "FRIEND_STATE_INVALID", status == "friend" ? "121003" : status == "wait" ? "121004" : "121002");
				user.requestsSent.Add(friend.userId);
				break;
			case "friend/request/approve":
				if (status != "request") return Error(STATUS_ERROR, "FRIEND_STATE_INVALID", "121005");
				friend.requestsSent.Remove(user.userId);
				user.friends.Add(friend.userId);
				friend.friends.Add(user.userId);
				break;
			case "friend/request/reject":
				if (status != "request") return Error(STATUS_ERROR, "FRIEND_STATE_INVALID", "121005");
				friend.requestsSent.Remove(user.userId);
				break;
			case "friend/request/cancel":
				if (status != "wait") return Error(STATUS_ERROR, "FRIEND_STATE_INVALID", "121005");
				user.requestsSent.Remove(friend.userId);
				break;
			case "friend/delete":
				if (status != "friend") return Error(STATUS_ERROR, "FRIEND_STATE_INVALID", "121002");
				user.friends.Remove(friend.userId);
				friend.friends.Remove(user.userId);
				break;
			}
			return Answer(user, FriendList(user, result));
		}

		/// <summary>A notice of the server: id, category (NotificationTopModal's tabs: 2 important, 3 event ...), topic, title, date and its HTML body.</summary>
		public class Notice
		{
			public int id;
			public int category;
			public bool topic;
			public string title;
			public DateTime date;
			public string body;
		}

		/// <summary>The notices the server holds.</summary>
		public readonly List<Notice> News = new List<Notice>
		{
			new Notice { id = 1, category = 2, topic = true, title = "サービス開始のお知らせ", date = new DateTime(2026, 1, 1, 12, 0, 0), body = "<div>サービスを開始しました。</div><div>これからよろしくお願いします。</div>" },
			new Notice { id = 2, category = 3, topic = false, title = "はじめてイベント開催中", date = new DateTime(2026, 1, 2, 12, 0, 0), body = "<div>はじめてのイベントを開催しています。</div>" },
		};

		/// <summary>The help pages the server holds (m_help_content's resource: HTML body).</summary>
		public readonly Dictionary<string, string> HelpPages = new Dictionary<string, string>
		{
			{ "live/start.html", "<div>ライブページで曲を選び、スタートを押します。</div>" },
			{ "profile/name.html", "<div>プロフィールの名前の横のボタンから変えられます。</div>" },
			{ "101/autoplay.html", "<div>オートプレイをオンにすると、ライブが自動で進みます。</div><div>オートプレイには自動プレイ用ツキノを使います。</div>" },
			{ "101/meltanialand_autoplay.html", "<div>オートプレイをオンにすると、メルタニアランドのランが自動で進みます。</div><div>オートプレイには自動プレイ用ツキノを使います。</div>" },
		};

		/// <summary>The purchase notices the server holds (the shop's and gasha's 特定商取引法 and 資金決済法 pages: HTML body).</summary>
		public readonly Dictionary<string, string> TermsPages = new Dictionary<string, string>
		{
			{ "specific_quotient.html", "<div>販売者：このゲームの運営者</div><div>価格：各商品の購入画面に表示します。</div><div>支払い：ストアの決済で支払います。</div><div>返品：デジタル商品のため、購入後の返品はできません。</div>" },
			{ "fund_settlement.html", "<div>前払式支払手段：有償ジュエル</div><div>有効期間：ありません。</div><div>使える場所：このゲームの中で使えます。</div><div>お問い合わせ：ゲーム内のお問い合わせから受け付けます。</div>" },
		};

		public partial class User
		{
			/// <summary>The notices the user has read (ids).</summary>
			public readonly HashSet<int> newsRead = new HashSet<int>();
		}

		bool otherFilesPublished;

		/// <summary>Writes the notices' and help pages' bodies where the client downloads them, once.</summary>
		void PublishOtherFiles()
		{
			if (otherFilesPublished) return;
			otherFilesPublished = true;
			foreach (Notice notice in News)
			{
				string file = Path.Combine(FileRoot, "html", "news", notice.id + ".html");
				Directory.CreateDirectory(Path.GetDirectoryName(file));
				File.WriteAllText(file, notice.body);
			}
			foreach (var page in HelpPages) PublishFile("html/help/" + page.Key, Encoding.UTF8.GetBytes(page.Value), true);
			foreach (var page in TermsPages) PublishFile("html/terms/android/" + page.Key, Encoding.UTF8.GetBytes(page.Value), true);
		}

		[Answers("news/list", "news/read")]
		string NewsAnswers(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			if (command == "news/read")
			{
				if (action.ValueKind == JsonValueKind.Object && action.TryGetProperty("news_ids", out JsonElement ids) && ids.ValueKind == JsonValueKind.Array)
					foreach (JsonElement id in ids.EnumerateArray()) user.newsRead.Add(id.GetInt32());
				return Answer(user, result);
			}
			var list = new List<object>();
			for (int i = 0; i < News.Count; i++)
			{
				Notice n = News[i];
				list.Add(new Dictionary<string, object>
				{
					{ "news_id", n.id }, { "banner_resource", string.Empty }, { "category", n.category }, { "title", n.title }, { "topics_flg", n.topic },
					{ "valid_from", n.date.ToString("yyyy-MM-dd HH:mm:ss") }, { "html_resource", n.id + ".html" }, { "order_no", i + 1 }, { "is_notice_display", user.newsRead.Contains(n.id) ? 0 : 1 },
				});
			}
			return Answer(user, list);
		}

		/// <summary>The home backgrounds a new user holds (m_item ids), the first set on its home.</summary>
		public readonly List<int> NewUserBackgrounds = new List<int>();
		/// <summary>The titles (m_user_title ids) a new user holds.</summary>
		public readonly List<int> NewUserTitles = new List<int>();
		/// <summary>The avatar parts (m_avatar_item ids) a new user holds, and those of them it wears.</summary>
		public readonly List<int> NewUserAvatarItems = new List<int>();
		public readonly List<int> NewUserAvatarWorn = new List<int>();

		public partial class User
		{
			/// <summary>The titles the user holds (m_user_title ids) and the two it shows (0: none).</summary>
			public readonly List<int> titles = new List<int>();
			public readonly int[] titlesShown = new int[2];
			/// <summary>Whether the other menu's holdings of a new user were given.</summary>
			public bool otherHoldingsGiven;
		}

		/// <summary>Gives a user the other menu's holdings of a new user, once (with its first user data or the first of these pages it opens).</summary>
		void GiveNewUserHoldings(User user)
		{
			if (user.otherHoldingsGiven) return;
			user.otherHoldingsGiven = true;
			user.titles.AddRange(NewUserTitles);
			user.avatarItems.AddRange(NewUserAvatarItems);
			user.avatarWorn.AddRange(NewUserAvatarWorn);
			user.backgrounds.AddRange(NewUserBackgrounds);
			if (NewUserBackgrounds.Count > 0) user.background = NewUserBackgrounds[0];
		}

		/// <summary>The avatar part's master row, or null.</summary>
		Dictionary<string, JsonElement> AvatarItem(int id)
		{
			foreach (var row in MasterRows("m_avatar_item"))
				if (row["item_id"].GetInt32() == id) return row;
			return null;
		}

		[Answers("user/title/top", "user/edit/title", "avatar/top", "avatar/edit")]
		string TitlesAndAvatar(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			GiveNewUserHoldings(user);
			switch (command)
			{
			case "user/title/top":
				var held = new List<object>();
				foreach (int id in user.titles) held.Add(new Dictionary<string, object> { { "item_id", id }, { "param_int", 0 }, { "param_str", string.Empty }, { "created_at", user.created.ToString("yyyy-MM-dd HH:mm:ss") } });
				result["user_title"] = held;
				result["decoration_frame"] = new object[0];
				return Answer(user, result);
			case "user/edit/title":
				int first = Number(action, "title_item_id_1"), second = Number(action, "title_item_id_2");
				if (first != 0 && !user.titles.Contains(first) || second != 0 && !user.titles.Contains(second) || first != 0 && first == second || Number(action, "frame_item_id") != 0)
					return Error(STATUS_ERROR, "TITLE_NOT_HELD", "1");
				user.titlesShown[0] = first;
				user.titlesShown[1] = second;
				return Answer(user, result, true);
			case "avatar/top":
				result["avatar"] = Worn(user);
				result["avatar_items"] = new List<int>(user.avatarItems);
				return Answer(user, result);
			case "avatar/edit":
				var parts = new List<int>();
				int bodies = 0, backgrounds = 0;
				if (action.ValueKind == JsonValueKind.Object && action.TryGetProperty("avatar_items", out JsonElement items) && items.ValueKind == JsonValueKind.Array)
					foreach (JsonElement item in items.EnumerateArray())
					{
						int id = item.GetInt32();
						var row = AvatarItem(id);
						if (!user.avatarItems.Contains(id) || row == null || parts.Contains(id)) return Error(STATUS_ERROR, "AVATAR_ITEM_NOT_HELD", "107002");
						if (row["category_id"].GetInt32() == 200) bodies++;
						if (row["category_id"].GetInt32() == 100) backgrounds++;
						parts.Add(id);
					}
				if (bodies > 1 || backgrounds > 1) return Error(STATUS_ERROR, "AVATAR_ITEM_INVALID", bodies > 1 ? "107004" : "1");
				user.avatarWorn.Clear();
				user.avatarWorn.AddRange(parts);
				result["avatar"] = Worn(user);
				return Answer(user, result, true);
			}
			return null;
		}

		/// <summary>The user_param part of the profile: comment, favourite card, home background, titles shown, worn avatar.</summary>
		[UserData]
		void ProfileParam(Dictionary<string, object> userData, User user)
		{
			GiveNewUserHoldings(user);
			PublishOtherFiles();
			var param = (Dictionary<string, object>)userData["user_param"];
			param["title_item_id_1"] = user.titlesShown[0];
			param["title_item_id_2"] = user.titlesShown[1];
			param["avatar_data"] = Worn(user);
			// Its data is sent at each login (home/data/get) and each change: the user was last seen now.
			user.lastLogin = DateTime.Now;
			param["comment"] = user.comment;
			param["background_item_id"] = user.background;
		}

		public partial class User
		{
			/// <summary>The avatar parts (m_avatar_item ids) the user holds and those it wears, in wearing order.</summary>
			public readonly List<int> avatarItems = new List<int>();
			public readonly List<int> avatarWorn = new List<int>();
		}

		/// <summary>The avatar parts a user wears, as the client reads them (wearing_no from 1, item_id).</summary>
		static List<object> Worn(User user)
		{
			var rows = new List<object>();
			for (int i = 0; i < user.avatarWorn.Count; i++) rows.Add(new Dictionary<string, object> { { "wearing_no", i + 1 }, { "item_id", user.avatarWorn[i] } });
			return rows;
		}

		/// <summary>The user whose user_id this is, or null.</summary>
		User UserById(int userId)
		{
			foreach (User u in users.Values)
				if (u.userId == userId.ToString()) return u;
			return null;
		}

		[Answers("user/profile", "user/edit/name", "user/edit/comment", "user/edit/birthday", "user/edit/background", "user/edit/top")]
		string Profile(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			GiveNewUserHoldings(user);
			switch (command)
			{
			case "user/profile":
				User shown = UserById(Number(action, "user_id")) ?? user;
				result["avatar"] = Worn(shown);
				result["live"] = NoLives();
				result["last_login"] = shown.lastLogin.ToString("yyyy-MM-dd HH:mm:ss");
				return Answer(user, result);
			case "user/edit/name":
				string name = Text(action, "name");
				if (string.IsNullOrEmpty(name) || name.Length > 10) return Error(STATUS_ERROR, "USER_NAME_INVALID", string.IsNullOrEmpty(name) ? "3001" : "101203");
				user.name = name;
				return Answer(user, result, true);
			case "user/edit/comment":
				string comment = Text(action, "comment");
				if (comment == null || comment.Length > 100) return Error(STATUS_ERROR, "USER_COMMENT_INVALID", comment == null ? "3001" : "101204");
				user.comment = comment;
				return Answer(user, result, true);
			case "user/edit/birthday":
				int month = Number(action, "month"), day = Number(action, "day");
				if (month < 1 || month > 12 || day < 1 || day > DateTime.DaysInMonth(2000, month)) return Error(STATUS_ERROR, "USER_BIRTHDAY_INVALID", "1");
				user.birthMonth = month;
				user.birthDay = day;
				return Answer(user, result, true);
			case "user/edit/background":
				int background = Number(action, "bg_item_id");
				if (!user.backgrounds.Contains(background)) return Error(STATUS_ERROR, "ITEM_NOT_FOUND", "1");
				user.background = background;
				return Answer(user, result, true);
			case "user/edit/top":
				var held = new List<object>();
				foreach (int id in user.backgrounds) held.Add(new Dictionary<string, object> { { "item_id", id }, { "created_at", user.created.ToString("yyyy-MM-dd HH:mm:ss") } });
				result["background_item"] = held;
				result["new_card_item_ids"] = user.cards.Where(c => !user.seenCards.Contains(c)).Cast<object>().ToList();
				return Answer(user, result, true);
			}
			return null;
		}
	}
}
