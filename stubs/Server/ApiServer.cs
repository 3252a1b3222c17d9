// Stand-in for the game's server: the API server that ServerAccess talks to and the file server
// that ResourceAccess downloads from. It listens on 127.0.0.1 only, on a free port, and answers
// from its own small state (the users it creates and their dormitory rooms, the master tables (names, rows)
// and versions a host gives it) and from the files of one folder.
//
// API: POST {BaseUrl}/api/<name>[?t=...], the body is the encrypted JSON
//   {"common":{...},"action":{"cmd":<name>,...}}; the answer is the encrypted JSON
//   {"common":{"status":200,"server_time":"yyyy-MM-dd HH:mm:ss",...},"action":{...}}; the common
//   block always carries what the client reads of it (code "0", retry_type and error_type 0, badge,
//   download_files, an empty maintenance list). Errors keep that shape with another status, a
//   message and a code string: 220 (NO_AUTH: no or unknown X-AuthKey, the client reboots) and 500
//   (ERROR: the client hands it to the caller's status callback, e.g. AUTH_UUID_INVALID makes
//   LoginManager register anew). Codes are Access.SERVER_CODE values; a refusal of code 1, which no
//   m_text Error row names, sends as its message the sentence a player reads (Refusals).
// Users: createUser makes one at NewUserTutorialStep with NewUserName, rank 1, holding one unnamed
//   unit (its main unit: the tutorial's unit edit fills a unit the user holds) and NewUserCard (the
//   tutorial's gacha drew it) placed in that unit's centre-left; home/data/get sends its user_param
//   (user_id, name, rank), its units, its cards (user_card, at level 1 with the m_card row's start
//   values) and its consumable items (none at first) in common.user_data (stoneShop/list: ApiServer.Gasha.cs); home/login,
//   log/front/registration and live/spot/saveSpot (the client keeps the spot it saves and reads
//   nothing of the answer) answer an empty action.
// Profile, titles, avatar, friends, transfer, news: ApiServer.Other.cs.
// Other pages: the user holds nothing of theirs; charamide/serial/list sends an empty list
//   (OwnedNothing); the studio is ApiServer.Studio.cs's.
// Talent (units, cards, growth boards): ApiServer.Talent.cs.
// Apartment, drama, events: dormitory/top sends the user_param with the user's dormitory rank and exp
//   (dormitoryRank, dormitoryExp: rank 1, exp 0 at first) and released_side_story_ids (ApiServer.Apartment.cs); the dormitory sets (dormitory/deck/*) are
//   ApiServer.Commu.cs's; the stories (story/*) are ApiServer.Drama.cs's; event/004/top (a box event's top) sends the user's points in the event
//   (eventPoints) and whether event/init has been called for it; the event ranking
//   (event/ranking/*): ApiServer.LiveItemEvent.cs; event/002/top (a
//   sugoroku event's top) sends the user's place on the board (sugoroku) and the event's stories of
//   the published m_event_story, released by the lap, read ones received (ApiServer.Drama.cs's StoryState);
//   its exchange and lives: ApiServer.Events.cs.
// Social: friends in ApiServer.Other.cs; sharing (scrounge/*) in ApiServer.Commu.cs.
// Park: park/top tells the user's first visit (is_first_enter, once); park/atraction/top is the run
//   game's (ApiServer.RunGame.cs).
// Files: GET {BaseUrl}/resource/[<version>/]<path> serves FileRoot/<path> (the client asks for
//   hashed names; the folder holds the files under the names the client asks for), else 404, or
//   with BlankResources an empty body: the game's images and sounds are its published data and are
//   not served, a blank file stands in (as the engine's blank placeholder for a prefab).
// Cipher: Encrypt/Decrypt are the protocol's transform of the body. They are plugged in by the
//   host with the build's own transform (UtilSecurity.EncryptionBytes / DecryptionBytes); left
//   null, bodies go as they are. NonceSignature likewise checks createUser's signature
//   (UtilSecurity.GetNonceSecretValue); left null, any signature of an issued nonce is taken.
// Master data: PublishMasterData(folder) serves a data set of <table>.json files (the
//   {"columns":[...],"data":[[...]]} form the client reads) as master/<table>.json, encrypted with
//   Encrypt under the name FileName gives (the host plugs in FileManager.HashFilename), lists the
//   tables for system/master/getTables and in the master list master/c_master.json (revision 1),
//   and serves an empty resource list master/c_resource.json (asked for by its plain name).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace Server
{
	/// <summary>Marks a method of a screen group's file of the server (ApiServer.<Group>.cs) that answers the commands named: string Method(string command, User user, JsonElement action, Dictionary<string, object> result) returns the answer, or null when the call is another group's (a command that several groups answer, such as live/start for a live or the park's runner game).</summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class AnswersAttribute : Attribute
	{
		public readonly string[] commands;
		public AnswersAttribute(params string[] commands) { this.commands = commands; }
	}

	/// <summary>Marks a method of a screen group's file of the server that adds what the group keeps of the user to common.user_data: void Method(Dictionary<string, object> userData, User user).</summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class UserDataAttribute : Attribute { }

	public partial class ApiServer
	{
		public const int STATUS_OK = 200;
		public const int STATUS_NO_AUTH = 220;
		public const int STATUS_ERROR = 500;

		/// <summary>The body cipher: client-to-server bodies are decrypted, answers encrypted.</summary>
		public Func<byte[], byte[]> Encrypt;
		public Func<byte[], byte[]> Decrypt;
		/// <summary>The signature that createUser must carry for a nonce.</summary>
		public Func<string, string> NonceSignature;
		/// <summary>The name the client asks for a file by ("master/m_chara.json" -> hashed path).</summary>
		public Func<string, string> FileName;

		/// <summary>The folder that the files are served from.</summary>
		public string FileRoot { get; private set; }
		/// <summary>A resource file that the folder does not hold is answered with an empty body (a blank file), not 404.</summary>
		public bool BlankResources;
		/// <summary>The names that system/master/getTables answers.</summary>
		public readonly List<string> MasterTables = new List<string>();
		/// <summary>Sent as common.resource_version / master_version when not 0.</summary>
		public int ResourceVersion;
		public int MasterVersion;

		/// <summary>http://127.0.0.1:port, set by Start.</summary>
		public string BaseUrl { get; private set; }
		/// <summary>The API names received, in order.</summary>
		public readonly List<string> Received = new List<string>();

		public partial class User
		{
			public string uuid;
			/// <summary>The dormitory: who lives in each room (room number to chara id, 0 empty).</summary>
			public readonly SortedDictionary<int, int> rooms = new SortedDictionary<int, int>();
			public string userId;
			public string userCode;
			public string authKey;
			public int tutorialStep;
			public string name;
			public int rank = 1;
			/// <summary>The action points (user_param ap, ap_max) that lives and the events' dice spend.</summary>
			public int ap;
			public int apMax;
			/// <summary>The jewels (stones) the user holds, free ones first spent.</summary>
			public int stone;
			/// <summary>The lives (m_live ids) the user can play, for live/list/top (the park's run game has its own: parkLives).</summary>
			public readonly List<int> lives = new List<int>();
			/// <summary>The names of the user's talent units (unit ids from 1; an empty name: the game names it), for talent/top (the main unit: mainUnit, ApiServer.Talent.cs).</summary>
			public readonly List<string> units = new List<string>();
			/// <summary>The cards the user holds (m_card ids, each at level 1 with its master row's start values), sent in user_data (user_card).</summary>
			public readonly List<int> cards = new List<int>();
			/// <summary>When the user was made (its cards' created_at: the new user's card came with it).</summary>
			public readonly DateTime created = DateTime.Now;
			/// <summary>The cards placed in the units: unit id to position no (1-6) to card id; a position not listed is empty.</summary>
			public readonly Dictionary<int, Dictionary<int, int>> unitCards = new Dictionary<int, Dictionary<int, int>>();
			/// <summary>The dormitory's rank and exp (user_param dormitory_rank, dormitory_exp).</summary>
			public int dormitoryRank = 1;
			public int dormitoryExp;
			/// <summary>The missions that release main stories, as story/top/index reports them.</summary>
			public readonly List<StoryMission> storyMissions = new List<StoryMission>();
			/// <summary>The events the user plays: event id to its points; initialized after event/init.</summary>
			public readonly Dictionary<int, int> eventPoints = new Dictionary<int, int>();
			public readonly HashSet<int> eventsInitialized = new HashSet<int>();
			/// <summary>Whether the user has been to the park (park/top's is_first_enter until then).</summary>
			public bool parkEntered;
			/// <summary>The consumable items the user holds (item id to count), sent in user_data (consumable_item, the name TsukiTunesPanelController reads there).</summary>
			public readonly SortedDictionary<int, int> consumableItems = new SortedDictionary<int, int>();
			/// <summary>Where the user stands on each sugoroku event's board (event id to it), made at lap 1 on the start cell by the first event/002/top.</summary>
			public readonly Dictionary<int, Sugoroku> sugoroku = new Dictionary<int, Sugoroku>();
		}

		/// <summary>The user's place on a sugoroku board: lap, cell (0 the start), exchange points; status (as sent in sugoroku_status; null: not sent, the dice is to be thrown) with the song and live of the cell.</summary>
		public class Sugoroku
		{
			public int lap = 1;
			public int cell;
			public int point;
			public string status;
			public int musicId;
			public int liveId;
		}

		/// <summary>A mission that releases a main story: its count, cleared, its reward received; told: received as last reported (is_received_before).</summary>
		public class StoryMission
		{
			public int mainStoryId;
			public int missionNo;
			public int value;
			public bool cleared;
			public bool received;
			public string text;
			public bool told;
		}

		/// <summary>What the users it creates start with: their tutorial step (0: not begun, 99: done) and name.</summary>
		public int NewUserTutorialStep;
		public string NewUserName = string.Empty;
		/// <summary>The card a new user holds (past the tutorial: its gacha drew it and its unit edit placed it in the main unit's centre-left, position 3); 0: none.</summary>
		public int NewUserCard;
		/// <summary>A new user's action points (full: ap = ap_max) and jewels.</summary>
		public int NewUserAp;
		public int NewUserStone;

		readonly Dictionary<string, User> users = new Dictionary<string, User>();
		readonly HashSet<string> nonces = new HashSet<string>();
		/// <summary>The published master tables, by name.</summary>
		readonly Dictionary<string, JsonElement> masterData = new Dictionary<string, JsonElement>();
		readonly object gate = new object();
		HttpListener listener;
		Thread thread;
		int nextUserId = 100001;

		/// <summary>The screen groups' answers ([Answers]) by command, and their parts of user_data ([UserData]).</summary>
		readonly Dictionary<string, List<Func<string, User, JsonElement, Dictionary<string, object>, string>>> commands = new Dictionary<string, List<Func<string, User, JsonElement, Dictionary<string, object>, string>>>();
		readonly List<Action<Dictionary<string, object>, User>> userDataParts = new List<Action<Dictionary<string, object>, User>>();

		public ApiServer(string fileRoot)
		{
			FileRoot = fileRoot;
			Directory.CreateDirectory(fileRoot);
			foreach (MethodInfo method in typeof(ApiServer).GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				var answers = method.GetCustomAttribute<AnswersAttribute>();
				if (answers != null)
				{
					var handler = method.CreateDelegate<Func<string, User, JsonElement, Dictionary<string, object>, string>>(this);
					foreach (string command in answers.commands)
					{
						if (!commands.ContainsKey(command)) commands[command] = new List<Func<string, User, JsonElement, Dictionary<string, object>, string>>();
						commands[command].Add(handler);
					}
				}
				if (method.GetCustomAttribute<UserDataAttribute>() != null) userDataParts.Add(method.CreateDelegate<Action<Dictionary<string, object>, User>>(this));
			}
		}

		public void Start()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			BaseUrl = "http://127.0.0.1:" + port;
			listener = new HttpListener();
			listener.Prefixes.Add(BaseUrl + "/");
			listener.Start();
			thread = new Thread(Loop) { IsBackground = true, Name = "ApiServer" };
			thread.Start();
		}

		public void Stop()
		{
			if (listener == null) return;
			listener.Close();
			listener = null;
			thread.Join(2000);
		}

		/// <summary>Serves the master data set of a folder (see the file's head).</summary>
		public void PublishMasterData(string folder)
		{
			var list = new List<object>();
			string[] files = Directory.GetFiles(folder, "*.json");
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string file in files)
			{
				string table = Path.GetFileNameWithoutExtension(file);
				byte[] bytes = File.ReadAllBytes(file);
				PublishFile("master/" + table + ".json", bytes, true);
				using (JsonDocument doc = JsonDocument.Parse(bytes))
					lock (gate) { MasterTables.Add(table); masterData[table] = doc.RootElement.Clone(); }
				list.Add(new object[] { table + ".json", 1 });
			}
			PublishFile("master/c_master.json", Table(list), true);
			PublishFile("master/c_resource.json", Table(new List<object>()), false);
		}

		static byte[] Table(List<object> rows)
		{
			return JsonSerializer.SerializeToUtf8Bytes(new Dictionary<string, object> { { "columns", new[] { "file_name", "revision" } }, { "data", rows } });
		}

		void PublishFile(string path, byte[] bytes, bool hashed)
		{
			string full = Path.Combine(FileRoot, hashed && FileName != null ? FileName(path) : path);
			Directory.CreateDirectory(Path.GetDirectoryName(full));
			File.WriteAllBytes(full, Encrypt != null ? Encrypt(bytes) : bytes);
		}

		/// <summary>The users created so far, by uuid.</summary>
		public User FindUser(string uuid)
		{
			lock (gate) { User user; return users.TryGetValue(uuid, out user) ? user : null; }
		}

		void Loop()
		{
			while (true)
			{
				HttpListenerContext context;
				try { context = listener.GetContext(); }
				catch (Exception) { return; }
				try { Handle(context); }
				catch (Exception e)
				{
					if (listener?.IsListening != true) return;   // stopped while answering: no one waits for the answer
					Console.Error.WriteLine("[ApiServer] " + e);
					try { context.Response.StatusCode = 500; } catch (Exception) { }
				}
				try { context.Response.Close(); } catch (Exception) { }
			}
		}

		void Handle(HttpListenerContext context)
		{
			string path = context.Request.Url.AbsolutePath;
			if (path.StartsWith("/api/"))
			{
				byte[] body;
				using (var ms = new MemoryStream()) { context.Request.InputStream.CopyTo(ms); body = ms.ToArray(); }
				string apiName = path.Substring("/api/".Length);
				byte[] answer = Encoding.UTF8.GetBytes(Api(apiName, body, context.Request.Headers["X-AuthKey"]));
				if (Encrypt != null) answer = Encrypt(answer);
				context.Response.ContentType = "application/octet-stream";
				context.Response.OutputStream.Write(answer, 0, answer.Length);
				return;
			}
			if (path.StartsWith("/resource/"))
			{
				string file = ResolveFile(Uri.UnescapeDataString(path.Substring("/resource/".Length)));
				if (file != null)
				{
					byte[] bytes = File.ReadAllBytes(file);
					context.Response.ContentType = "application/octet-stream";
					context.Response.OutputStream.Write(bytes, 0, bytes.Length);
					return;
				}
			}
			if (!BlankResources || !path.StartsWith("/resource/")) context.Response.StatusCode = 404;
		}

		/// <summary>"3/a/b" is FileRoot/3/a/b, or FileRoot/a/b when 3 is a version with no folder.</summary>
		string ResolveFile(string relative)
		{
			string root = Path.GetFullPath(FileRoot);
			foreach (string candidate in new[] { relative, StripVersion(relative) })
			{
				if (candidate == null) continue;
				string full = Path.GetFullPath(Path.Combine(root, candidate));
				if (full.StartsWith(root) && File.Exists(full)) return full;
			}
			return null;
		}

		static string StripVersion(string relative)
		{
			int slash = relative.IndexOf('/');
			int version;
			return slash > 0 && int.TryParse(relative.Substring(0, slash), out version) ? relative.Substring(slash + 1) : null;
		}

		/// <summary>Answers one API call; the request is the decrypted JSON body.</summary>
		string Api(string apiName, byte[] body, string authKey)
		{
			if (Decrypt != null) body = Decrypt(body);
			JsonElement action = default(JsonElement);
			using (JsonDocument doc = JsonDocument.Parse(body))
			{
				if (doc.RootElement.TryGetProperty("action", out JsonElement a)) action = a.Clone();
			}
			lock (gate)
			{
				Received.Add(apiName);
				var result = new Dictionary<string, object>();
				switch (apiName.TrimEnd('/'))
				{
				case "registration/nonce":
					string nonce = Guid.NewGuid().ToString("N");
					nonces.Add(nonce);
					result["nonce"] = nonce;
					return Answer(null, result);
				case "registration/createUser":
					string sent = Text(action, "nonce");
					if (sent == null || !nonces.Remove(sent) || (NonceSignature != null && NonceSignature(sent) != Text(action, "signature")))
						return Error(STATUS_ERROR, "AUTH_AUTHENTICATE_FAILURE", "100103");
					var user = new User { uuid = Guid.NewGuid().ToString("N"), userId = (nextUserId++).ToString(), tutorialStep = NewUserTutorialStep, name = NewUserName, ap = NewUserAp, apMax = NewUserAp, stone = NewUserStone };
					user.userCode = (int.Parse(user.userId) * 7919 % 1000000000).ToString("D9");
					user.units.Add(string.Empty);
					if (NewUserCard != 0) { user.cards.Add(NewUserCard); user.unitCards[1] = new Dictionary<int, int> { { 3, NewUserCard } }; }
					foreach (var item in NewUserEventItems) user.eventItems[item.Key] = item.Value;
					NewTalentUser(user);
					StartLive(user);
					StartApartment(user);
					users[user.uuid] = user;
					result["uuid"] = user.uuid;
					result["user_id"] = user.userId;
					result["user_code"] = user.userCode;
					return Answer(null, result);
				case "auth/login":
					User login;
					if (!users.TryGetValue(Text(action, "uuid") ?? string.Empty, out login))
						return Error(STATUS_ERROR, "AUTH_UUID_INVALID", "100101");
					login.authKey = Guid.NewGuid().ToString("N");
					result["auth_key"] = login.authKey;
					result["user_id"] = login.userId;
					return Answer(login, result);
				}
				User current = null;
				foreach (User u in users.Values)
				{
					if (u.authKey != null && u.authKey == authKey) current = u;
				}
				if (current == null)
					return Error(STATUS_NO_AUTH, "AUTH_KEY_INVALID", "100103");
				switch (apiName.TrimEnd('/'))
				{
				case "tutorial/step/get":
					result["tutorial_step_no"] = current.tutorialStep;
					return Answer(current, result);
				case "system/master/getTables":
					return Answer(current, new List<object>(MasterTables));
				case "home/data/get":
					return Answer(current, result, true);
				case "dormitory/top":
					result["released_side_story_ids"] = ReleasedSideStories(current);
					return Answer(current, result, true);
				case "event/004/top":
					result["event_user_data"] = EventUserData(current, Number(action, "event_id"));
					return Answer(current, result);
				case "event/002/top":
					// A sugoroku event's top: the user's place on the board and the event's stories released by the laps run (m_event_story's event_point is a lap).
					result["event_user_data"] = EventUserData(current, Number(action, "event_id"));
					result["sugoroku_data"] = SugorokuData(current, Number(action, "event_id"));
					result["released_story"] = ReleasedStories(current, Number(action, "event_id"));
					return Answer(current, result);
				case "event/init":
					current.eventsInitialized.Add(Number(action, "event_id"));
					return Answer(current, result);
				case "home/login":
				case "log/front/registration":
				case "live/spot/saveSpot":
					return Answer(current, result);
				case "live/spot/getSpot":
					// Release data is kept for special spots only; the user has released none (normal spots need none).
					result["spot"] = new object[0];
					result["reflesh_data"] = SpotRefreshData();
					return Answer(current, result);
				case "park/top":
					result["is_first_enter"] = !current.parkEntered;
					current.parkEntered = true;
					ParkTop(current, result);
					return Answer(current, result);
				}
				if (commands.TryGetValue(apiName.TrimEnd('/'), out var handlers))
				{
					foreach (var handler in handlers)
					{
						string answer = handler(apiName.TrimEnd('/'), current, action, result);
						if (answer != null) return answer;
					}
				}
				string[] owned;
				if (OwnedNothing.TryGetValue(apiName.TrimEnd('/'), out owned))
				{
					foreach (string list in owned) result[list] = new object[0];
					return Answer(current, result);
				}
				return Error(STATUS_ERROR, "API_NOT_FOUND", "1");
			}
		}

		/// <summary>The lists that these pages' APIs send of what the user has, each empty: no serial codes.</summary>
		static readonly Dictionary<string, string[]> OwnedNothing = new Dictionary<string, string[]>
		{
			{ "charamide/serial/list", new[] { "charamide_serial" } },
		};

		static int Number(JsonElement action, string key)
		{
			return action.ValueKind == JsonValueKind.Object && action.TryGetProperty(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number
				? v.GetInt32() : 0;
		}

		/// <summary>user/profile's live block: its users have played no live (no favourite song, no clear or full combo at any difficulty).</summary>
		static Dictionary<string, object> NoLives()
		{
			var none = new Dictionary<string, object> { { "easy", 0 }, { "normal", 0 }, { "hard", 0 }, { "expert", 0 }, { "c_hard", 0 }, { "c_expert", 0 } };
			return new Dictionary<string, object> { { "favorite_music_id", 0 }, { "favorite_music_count", 0 }, { "clear_live_count", none }, { "full_combo_live_count", none } };
		}


		/// <summary>The user's units (their six positions with the card placed there, else item id 0) in user_data, with the main unit in its user_param.</summary>
		static void Units(Dictionary<string, object> userData, User user)
		{
			((Dictionary<string, object>)userData["user_param"])["main_unit_id"] = user.units.Count > 0 ? 1 : 0;
			var units = new List<object>();
			for (int i = 0; i < user.units.Count; i++)
			{
				Dictionary<int, int> placed;
				user.unitCards.TryGetValue(i + 1, out placed);
				var positions = new List<object>();
				for (int no = 1; no <= 6; no++) positions.Add(new Dictionary<string, object> { { "position_no", no }, { "item_id", placed != null && placed.TryGetValue(no, out int card) ? card : 0 } });
				units.Add(new Dictionary<string, object> { { "unit_id", i + 1 }, { "unit_name", user.units[i] }, { "position", positions } });
			}
			userData["user_unit"] = units;
		}

		/// <summary>The user's cards (user_card rows): each at level 1, no exp, limit break or awakening, its colour params and luck the master row's start values (attr_*_min, luck_value), its skills at level 1, in its master costume, made with the user.</summary>
		List<object> Cards(User user)
		{
			var rows = new List<object>();
			foreach (var mst in MasterRows("m_card"))
				if (user.cards.Contains(mst["item_id"].GetInt32()))
					rows.Add(new Dictionary<string, object>
					{
						{ "item_id", mst["item_id"].GetInt32() }, { "card_exp", 0 }, { "card_level", 1 }, { "exceeding_limit_count", 0 }, { "awakening_count", 0 }, { "extra_rarity", 0 },
						{ "attr_red_base", mst["attr_red_min"].GetInt32() }, { "attr_yellow_base", mst["attr_yellow_min"].GetInt32() }, { "attr_blue_base", mst["attr_blue_min"].GetInt32() },
						{ "mature_param", 0 }, { "center_skill_level", 1 }, { "passive_skill_level", 1 }, { "luck_point", mst["luck_value"].GetInt32() },
						{ "costume_item_id", mst["costume_item_id"].GetInt32() }, { "growth_board_release_count", 0 }, { "created_at", user.created.ToString("yyyy-MM-dd HH:mm:ss") },
					});
			return rows;
		}

		static string Text(JsonElement action, string key)
		{
			return action.ValueKind == JsonValueKind.Object && action.TryGetProperty(key, out JsonElement v) && v.ValueKind == JsonValueKind.String
				? v.GetString() : null;
		}

		Dictionary<string, object> Common(int status, User user, bool userData = false)
		{
			var common = new Dictionary<string, object>
			{
				{ "status", status },
				{ "server_time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") },
				{ "code", "0" },
				{ "retry_type", 0 },
				{ "error_type", 0 },
				{ "badge", "" },
				{ "download_files", "" },
				{ "maintenance", new object[0] },
			};
			if (user != null) common["tutorial_step_no"] = user.tutorialStep;
			if (user != null && user.tutorialSelectNo != 0) common["tutorial_select_no"] = user.tutorialSelectNo;
			if (userData) common["user_data"] = new Dictionary<string, object> { { "user_param", new Dictionary<string, object> { { "user_id", int.Parse(user.userId) }, { "name", user.name }, { "rank", user.rank }, { "ap", user.ap }, { "ap_max", user.apMax } } } };
			if (userData) Dormitory((Dictionary<string, object>)((Dictionary<string, object>)common["user_data"])["user_param"], user);
			if (userData) Units((Dictionary<string, object>)common["user_data"], user);
			if (userData) ((Dictionary<string, object>)common["user_data"])["consumable_item"] = ConsumableItems(user);
			if (userData) ((Dictionary<string, object>)common["user_data"])["user_card"] = Cards(user);
			if (userData) foreach (var part in userDataParts) part((Dictionary<string, object>)common["user_data"], user);
			if (ResourceVersion != 0) common["resource_version"] = ResourceVersion;
			if (MasterVersion != 0) common["master_version"] = MasterVersion;
			return common;
		}

		static List<object> StoryMissions(User user)
		{
			var rows = new List<object>();
			foreach (StoryMission m in user.storyMissions)
			{
				rows.Add(StoryMissionRow(m));
				m.told = m.received;
			}
			return rows;
		}

		/// <summary>A story release mission as release_mission_list sends it.</summary>
		static Dictionary<string, object> StoryMissionRow(StoryMission m)
		{
			return new Dictionary<string, object> { { "main_story_id", m.mainStoryId }, { "mission_no", m.missionNo }, { "mission_value", m.value }, { "is_cleared", m.cleared }, { "is_received", m.received }, { "is_received_before", m.told }, { "text", m.text } };
		}

		static Dictionary<string, object> EventUserData(User user, int eventId)
		{
			int points;
			user.eventPoints.TryGetValue(eventId, out points);
			return new Dictionary<string, object> { { "event_id", eventId }, { "event_point", points }, { "is_initialized", user.eventsInitialized.Contains(eventId) } };
		}

		/// <summary>sugoroku_data: the user's place on the event's board (made at lap 1 on the start cell when first asked for) and its state, always sent (the client keeps its row and updates only what is sent): a song's live pending ("difficulty_select"), else the dice's; no mission cell.</summary>
		static Dictionary<string, object> SugorokuData(User user, int eventId)
		{
			Sugoroku board;
			if (!user.sugoroku.TryGetValue(eventId, out board)) user.sugoroku[eventId] = board = new Sugoroku();
			var data = new Dictionary<string, object> { { "event_id", eventId }, { "exchange_point", board.point }, { "lap_num", board.lap }, { "cell_no", board.cell }, { "music_id", board.musicId }, { "live_id", board.liveId }, { "mission_type", 0 } };
			data["sugoroku_status"] = board.status == "live" ? "difficulty_select" : "dice";
			return data;
		}

		/// <summary>The event's stories (m_event_story of the published master data) as released_story: each as the drama group's StoryState sends it (released once the user's lap reaches the row's event_point; read ones received, released unread ones new).</summary>
		List<object> ReleasedStories(User user, int eventId)
		{
			var list = new List<object>();
			foreach (var row in MasterRows("m_event_story"))
				if (row["event_id"].GetInt32() == eventId)
					list.Add(StoryState(user, row["main_story_id"].GetInt32()));
			return list;
		}

		/// <summary>The rows of a published master table, by column name (none if it was not published).</summary>
		public List<Dictionary<string, JsonElement>> MasterRows(string table)
		{
			var rows = new List<Dictionary<string, JsonElement>>();
			JsonElement data;
			if (!masterData.TryGetValue(table, out data)) return rows;
			var columns = new List<string>();
			foreach (JsonElement c in data.GetProperty("columns").EnumerateArray()) columns.Add(c.GetString());
			foreach (JsonElement r in data.GetProperty("data").EnumerateArray())
			{
				var row = new Dictionary<string, JsonElement>();
				int i = 0;
				foreach (JsonElement v in r.EnumerateArray()) row[columns[i++]] = v;
				rows.Add(row);
			}
			return rows;
		}

		/// <summary>A published master table as an answer's master_data sends it (table_name, columns, data), with the rows whose column holds one of the values.</summary>
		Dictionary<string, object> MasterTable(string table, string column, List<object> values)
		{
			JsonElement data = masterData[table];
			var columns = new List<string>();
			foreach (JsonElement c in data.GetProperty("columns").EnumerateArray()) columns.Add(c.GetString());
			var rows = new List<object>();
			foreach (JsonElement r in data.GetProperty("data").EnumerateArray())
				if (values.Contains(r[columns.IndexOf(column)].GetInt32())) rows.Add(r);
			return new Dictionary<string, object> { { "table_name", table }, { "columns", columns }, { "data", rows } };
		}

		/// <summary>An item's type (m_item item_type; 0 when the master data has no such item).</summary>
		int ItemType(int itemId)
		{
			foreach (var row in MasterRows("m_item"))
				if (row["item_id"].GetInt32() == itemId) return row["item_type"].GetInt32();
			return 0;
		}

		/// <summary>Adds an item to the user's holdings as a reward (ApiServer.Gasha.cs's Give).</summary>
		void Give(User user, int itemId, int num)
		{
			Give(user, itemId, num, "報酬");
		}

		static List<object> ConsumableItems(User user)
		{
			var rows = new List<object>();
			foreach (var item in user.consumableItems) rows.Add(new Dictionary<string, object> { { "item_id", item.Key }, { "num", item.Value } });
			return rows;
		}

		static void Dormitory(Dictionary<string, object> param, User user)
		{
			param["dormitory_rank"] = user.dormitoryRank;
			param["dormitory_exp"] = user.dormitoryExp;
		}

		string Answer(User user, object action, bool userData = false)
		{
			return JsonSerializer.Serialize(new Dictionary<string, object> { { "common", Common(STATUS_OK, user, userData) }, { "action", action } });
		}

		/// <summary>The sentence a player reads for each refusal of code 1, sent as its message (no m_text Error row names that code, so the client shows the server's message with it); the name stays in the code that refuses.</summary>
		static readonly Dictionary<string, string> Refusals = new Dictionary<string, string>
		{
			{ "ITEM_NOT_ENOUGH", "アイテムが足りません。" }, { "ITEM_SHORTAGE", "チケットが足りません。" }, { "ITEM_NOT_FOUND", "アイテムが見つかりません。" }, { "ITEM_OVER", "これ以上持てません。" }, { "ITEM_LIMIT_OVER", "所持数の上限を超えてしまいます。" },
			{ "POINT_NOT_ENOUGH", "ポイントが足りません。" }, { "STONE_SHORTAGE", "ジュエルが足りません。" }, { "STONE_NOT_ENOUGH", "ジュエルが足りません。" }, { "AP_NOT_ENOUGH", "APが足りません。" }, { "USER_AP_SHORTAGE", "APが足りません。" },
			{ "EVENT_NOT_FOUND", "イベントが見つかりません。" }, { "EVENT_STAGE_LOCKED", "このステージはまだ解放されていません。" }, { "EVENT_REWARD_NOT_RECEIVABLE", "受け取れる報酬がありません。" }, { "ACHIEVEMENT_NOT_RECEIVABLE", "受け取れる報酬がありません。" },
			{ "PANEL_MISSION_NOT_COMPLETED", "パネルミッションがまだ達成されていません。" }, { "PANEL_MISSION_REWARD_NOT_FOUND", "受け取れる報酬がありません。" },
			{ "GACHA_NOT_FOUND", "ガシャが見つかりません。" }, { "GACHA_NOT_AVAILABLE", "このガシャは引けません。" }, { "GACHA_BOX_NOT_RESETTABLE", "ボックスはまだリセットできません。" },
			{ "EXCHANGE_NOT_FOUND", "交換できるものが見つかりません。" }, { "EXCHANGE_COUNT_OVER", "交換できる回数の上限に達しています。" }, { "SHOP_ITEM_NOT_FOUND", "商品が見つかりません。" }, { "SHOP_BUY_LIMIT", "購入できる回数の上限に達しています。" },
			{ "STORY_NOT_RELEASED", "このストーリーはまだ解放されていません。" }, { "SIDE_STORY_NOT_FOUND", "ストーリーが見つかりません。" }, { "OUTING_NOT_FINISHED", "おでかけはまだ終わっていません。" }, { "FORTUNE_NOT_FOUND", "占いの結果が見つかりません。" },
			{ "CHARA_NOT_FOUND", "キャラクターが見つかりません。" }, { "COSTUME_NOT_FOUND", "衣装が見つかりません。" }, { "MOTION_NOT_RELEASED", "このモーションはまだ解放されていません。" }, { "TITLE_NOT_HELD", "この称号は持っていません。" }, { "USER_BIRTHDAY_INVALID", "誕生日が正しくありません。" },
			{ "ROOM_INVALID", "部屋が正しくありません。" }, { "INTERIOR_INVALID", "この内装は使えません。" }, { "DECK_NOT_FOUND", "セットが見つかりません。" }, { "CATEGORY_INVALID", "カテゴリーが正しくありません。" }, { "WISH_NOT_FOUND", "おねだりが見つかりません。" }, { "WISH_COUNT_OVER", "おねだりできる回数の上限に達しています。" },
			{ "SCROUNGE_INVALID", "このアイテムはおねだりできません。" }, { "SCROUNGE_SHARING_INVALID", "このおねだりはもう受け付けていません。" },
			{ "UNIT_NOT_FOUND", "ユニットが見つかりません。" }, { "CARD_NOT_FOUND", "カードが見つかりません。" }, { "CARD_LEVEL_MAX", "これ以上レベルを上げられません。" }, { "CARD_LUCK_UP_FAILURE", "これ以上運気を上げられません。" }, { "CARD_COSTUME_INVALID", "この衣装には着替えられません。" },
			{ "GROWTH_BOARD_NOT_FOUND", "成長ボードが見つかりません。" }, { "GROWTH_BOARD_CANNOT_RELEASE", "このパネルは解放できません。" },
			{ "SPOT_NOT_FOUND", "スポットが見つかりません。" }, { "AUTO_PLAY_TICKET_SHORTAGE", "オートプレイチケットが足りません。" },
			{ "STUDIO_SET_NOT_FOUND", "スタジオのセットが見つかりません。" }, { "STUDIO_BACKGROUND_NOT_HELD", "この背景は持っていません。" }, { "STUDIO_ITEM_SHORTAGE", "家具が足りません。" }, { "STUDIO_LAYOUT_INVALID", "置けない場所に家具があります。" }, { "STUDIO_CHARA_INVALID", "キャラクターの配置が正しくありません。" },
			{ "LIKE_ALREADY_SENT", "今日はもういいね！しています。" },
			{ "API_NOT_FOUND", "この操作は受け付けられません。" },
		};

		string Error(int status, string message, string code)
		{
			var common = Common(status, null);
			common["message"] = Refusals.GetValueOrDefault(message, message);
			common["code"] = code;
			return JsonSerializer.Serialize(new Dictionary<string, object> { { "common", common }, { "action", new Dictionary<string, object>() } });
		}
	}
}
