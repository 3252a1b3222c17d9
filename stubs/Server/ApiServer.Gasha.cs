// The server stand-in's answers for the gasha and the shops, from the user's jewels, gasha points and
// cards and the published master data.
// Jewels: the user's jewels (User.stone, all free: no paid path) go in common.user_data as user_money
//   (amount, free, charge), which the client hands to UserParamData.UpdateMoneyData; money/spend/estimate
//   tells how many free and paid jewels a spending takes (free first); each spending and gain is kept
//   for money/record/get (gained) and money/record/lost (spent).
// Gasha: gacha/top offers each m_gacha row whose m_gacha_schedule row is open now, with its rolls
//   (m_gacha_roll of its gacha_roll_id: roll count, the first payment of the roll's m_gacha_payment_group)
//   its odds for each roll count (gacha_drawing_info: each rarity's and card's share of its m_gacha_lineup weights)
//   and the user's gasha points (m_gacha_point). gacha/result takes the payment (m_gacha_payment: item and
//   number; jewels or a consumable item), draws roll_count cards from the gasha's m_gacha_lineup (weights),
//   adds them to the user's cards (response_param NEW for a card not held before), adds one point a card
//   to the schedule's gasha point, answers the gacha rolled (gacha_id) and that point (point_before: before
//   the roll) and keeps each card drawn for gacha/history (newest first, 100 a page; a card held: the luck
//   it raised, real item 21).
//   gacha/exchange/top and gacha/exchange/pointlist send the user's points; gacha/exchange spends an
//   m_gacha_exchange_item's points (its exchange's point), num times (too few: refused), and gives its item;
//   gacha/exchange/history lists the exchanges of cards (its rows show a card). The new user's points are
//   NewUserGachaPoints.
// Shop: shop/lineup lists the m_shop_item rows of the shop type asked for (type, else the jewel shop's
//   item packs) that are on sale now, with the user's bought count and how many of its pack's items the
//   user holds (has_items); shop/buy spends the row's payment item and gives its m_shop_item_pack items
//   (refused past buy_count_max or without enough to pay);
//   shop/history lists the purchases of that shop type (newest first).
// Songs: shop/music/top lists the m_shop_music rows on sale now, bought or not; shop/music/buy spends the
//   row's cost item (a music ticket, m_item type 501, sold in the jewel shop) once and gives the user the
//   song's lives (m_live rows of its music).
// Recycle shop: shop/recycle/top lists the m_shop_recycle rows on sale now with the user's exchange counts;
//   shop/recycle/item spends the row's recycle points (m_item 601) for its item (refused past
//   exchange_count_max or without the points). shop/recycle/point turns the communication items sent
//   (the user's, user_data ccn_item; a new user's NewUserCommunicationItems) into recycle points, each
//   its m_communication_item recycle_point (refused for more than held or past 601's num_max);
//   shop/recycle/cardexp spends recycle points as as much exp for a held card (the live's cardExp), up
//   to its level_max_0's exp; user_data's user_card sends each card's level by its exp (m_card
//   level_growth_type 1-3: 12, 15, 18 x level x (level - 1), as the client counts).
// Jewels for money: stoneShop/list sells the m_stone_shop rows on sale now (a table only the server
//   reads); the store's payment is the billing stand-in's, which answers unpaid, so nothing is bought.
// AP: shop/ap/top sends the recovery with jewels (the m_shop row: its price) and the items that recover AP
//   (m_item type 101); shop/ap/purchase fills the user's AP for that price (refused when full).
//   item/apitem/use spends use_count AP items held for their m_item_effect effect_value each, up to 999
//   past ap_max.
// Items a user gets: a card (m_card) joins its cards (a card held: its luck goes up by its m_card
//   raised_luck_point, up to luck_max), jewels (m_item 3 or 1) its stone (kept for money/record/get), a communication item (m_item type 1001) its communication items, anything else its
//   consumable items.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Server
{
	public partial class ApiServer
	{
		/// <summary>The jewels' item id (m_item 3, free jewels).</summary>
		const int StoneItemId = 3;
		/// <summary>The recycle shop's points (m_item 601).</summary>
		const int RecyclePointItemId = 601;
		/// <summary>The communication items' m_item type (CCN_ITEM), kept apart (user_data ccn_item).</summary>
		const int CommunicationItemType = 1001;

		readonly Random random = new Random();

		/// <summary>A new user's gasha points (m_gacha_point id -> points).</summary>
		public readonly Dictionary<int, int> NewUserGachaPoints = new Dictionary<int, int>();
		/// <summary>A new user's communication items (m_item type 1001, with an m_communication_item row: item id -> count).</summary>
		public readonly SortedDictionary<int, int> NewUserCommunicationItems = new SortedDictionary<int, int>();

		public partial class User
		{
			/// <summary>The user's gasha points (m_gacha_point id -> points); null until first asked for (then NewUserGachaPoints).</summary>
			public Dictionary<int, int> gachaPoints;
			/// <summary>The rolls (gacha/history rows) and exchanges (gacha/exchange/history rows) made, newest first.</summary>
			public readonly List<Dictionary<string, object>> gachaHistory = new List<Dictionary<string, object>>();
			public readonly List<Dictionary<string, object>> exchangeHistory = new List<Dictionary<string, object>>();
			/// <summary>How many of each m_shop_item the user has bought, and each purchase (shop/history rows with the shop type), newest first.</summary>
			public readonly Dictionary<int, int> shopBought = new Dictionary<int, int>();
			public readonly List<(int type, Dictionary<string, object> row)> shopHistory = new List<(int type, Dictionary<string, object> row)>();
			/// <summary>The m_shop_music songs the user has bought.</summary>
			public readonly HashSet<int> musicBought = new HashSet<int>();
			/// <summary>How many times the user has made each m_shop_recycle exchange.</summary>
			public readonly Dictionary<int, int> recycled = new Dictionary<int, int>();
			/// <summary>The communication items the user holds (item id -> count); null until first asked for (then NewUserCommunicationItems).</summary>
			public SortedDictionary<int, int> communicationItems;
			/// <summary>The jewels gained and spent (money/record/get, money/record/lost rows), newest first.</summary>
			public readonly List<Dictionary<string, object>> moneyGained = new List<Dictionary<string, object>>();
			public readonly List<Dictionary<string, object>> moneySpent = new List<Dictionary<string, object>>();
		}

		static string Now() { return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"); }

		[UserData]
		void Money(Dictionary<string, object> userData, User user)
		{
			userData["user_money"] = new Dictionary<string, object> { { "amount", user.stone }, { "free", user.stone }, { "charge", 0 } };
		}

		Dictionary<int, int> GachaPoints(User user)
		{
			return user.gachaPoints ?? (user.gachaPoints = new Dictionary<int, int>(NewUserGachaPoints));
		}

		/// <summary>The user's points of each m_gacha_point row (point_before: before the last change, when given).</summary>
		List<object> GachaPointRows(User user, Dictionary<int, int> before = null)
		{
			var rows = new List<object>();
			foreach (var mst in MasterRows("m_gacha_point"))
			{
				int id = mst["gacha_point_id"].GetInt32();
				GachaPoints(user).TryGetValue(id, out int point);
				int was = before != null && before.TryGetValue(id, out int b) ? b : point;
				rows.Add(new Dictionary<string, object> { { "gacha_point_id", id }, { "point", point }, { "point_before", was }, { "is_expired", false } });
			}
			return rows;
		}

		static bool OnNow(Dictionary<string, JsonElement> row)
		{
			return DateTime.Parse(row["valid_from"].GetString()) <= DateTime.Now && DateTime.Now <= DateTime.Parse(row["valid_to"].GetString());
		}

		/// <summary>Jewels: m_item 3 (free jewels) and 1 (jewels, as the AP recovery and the game's own spending modals name them).</summary>
		static bool IsStone(int itemId) { return itemId == StoneItemId || itemId == 1; }

		/// <summary>How many of an item the user holds (jewels: its stone; a title or avatar part held: 1; a studio item: its furniture count).</summary>
		int Held(User user, int itemId)
		{
			if (IsStone(itemId)) return user.stone;
			if (user.titles.Contains(itemId) || user.avatarItems.Contains(itemId)) return 1;
			if (user.furniture.TryGetValue(itemId, out int pieces)) return pieces;
			user.consumableItems.TryGetValue(itemId, out int n);
			return n;
		}

		/// <summary>Takes num of an item from the user (jewels: kept as spent for the money record).</summary>
		void Spend(User user, int itemId, int num, string why)
		{
			if (!IsStone(itemId)) { user.consumableItems[itemId] = Held(user, itemId) - num; return; }
			user.stone -= num;
			user.moneySpent.Insert(0, new Dictionary<string, object> { { "datetime", Now() }, { "reason", why }, { "num", num } });
		}

		/// <summary>Jewels gained, kept for the money record (money/record/get).</summary>
		static void Gained(User user, int num, string why)
		{
			user.moneyGained.Insert(0, new Dictionary<string, object> { { "datetime", Now() }, { "reason", why }, { "num", num } });
		}

		/// <summary>A card the user holds got again, num times: its luck raised by its m_card raised_luck_point each, up to luck_max (the result's luck-up badge); the luck raised.</summary>
		int RaiseLuck(User user, int cardId, int num)
		{
			var mst = CardRow(cardId);
			CardState state = user.Card(cardId);
			int raised = Math.Max(0, Math.Min(mst["raised_luck_point"].GetInt32() * num, mst["luck_max"].GetInt32() - mst["luck_value"].GetInt32() - state.luck));
			state.luck += raised;
			return raised;
		}

		/// <summary>Gives an item to the user: a card joins its cards (a card held: its luck raised), jewels (item types 1-3) its stone, a look-in item its communication items, an event's gasha item (m_event_box) its event items, a growth item (m_growth_item) its growth items, a title (m_user_title) its titles, an avatar part (m_avatar_item) its avatar parts, a home background (m_background_item) its backgrounds, a studio item (m_furniture) its furniture, anything else its consumables. True when it is a card not held before.</summary>
		bool Give(User user, int itemId, int num, string why)
		{
			if (MasterRows("m_card").Any(c => c["item_id"].GetInt32() == itemId))
			{
				if (user.cards.Contains(itemId)) { RaiseLuck(user, itemId, num); return false; }
				user.cards.Add(itemId);
				return true;
			}
			int type = ItemType(itemId);
			if (IsStone(itemId) || (type >= 1 && type <= 3))
			{
				user.stone += num;
				Gained(user, num, why);
			}
			else if (type == CommunicationItemType) CommunicationItems(user)[itemId] = CommunicationItems(user).GetValueOrDefault(itemId) + num;
			else if (MasterRows("m_event_box").Exists(r => r["gacha_item_id"].GetInt32() == itemId)) user.eventItems[itemId] = user.eventItems.GetValueOrDefault(itemId) + num;
			else if (GrowthItem(itemId) != null) user.growthItems[itemId] = user.growthItems.GetValueOrDefault(itemId) + num;
			else if (MasterRows("m_user_title").Exists(r => r["item_id"].GetInt32() == itemId)) { GiveNewUserHoldings(user); if (!user.titles.Contains(itemId)) user.titles.Add(itemId); }
			else if (AvatarItem(itemId) != null) { GiveNewUserHoldings(user); if (!user.avatarItems.Contains(itemId)) user.avatarItems.Add(itemId); }
			else if (MasterRows("m_background_item").Exists(r => r["item_id"].GetInt32() == itemId)) { GiveNewUserHoldings(user); if (!user.backgrounds.Contains(itemId)) user.backgrounds.Add(itemId); }
			else if (MasterRows("m_furniture").Exists(r => r["item_id"].GetInt32() == itemId)) Studio(user).furniture[itemId] = user.furniture.GetValueOrDefault(itemId) + num;
			else user.consumableItems[itemId] = Held(user, itemId) + num;
			return false;
		}

		/// <summary>An m_gacha row's rolls: roll count -> payment id (m_gacha_roll, the first payment of its group).</summary>
		Dictionary<int, int> GachaRolls(Dictionary<string, JsonElement> gacha)
		{
			var rolls = new SortedDictionary<int, int>();
			foreach (var roll in MasterRows("m_gacha_roll").Where(r => r["gacha_roll_id"].GetInt32() == gacha["gacha_roll_id"].GetInt32()))
			{
				var pay = MasterRows("m_gacha_payment_group").FirstOrDefault(p => p["payment_group_id"].GetInt32() == roll["payment_group_id"].GetInt32());
				if (pay != null) rolls[roll["roll_count"].GetInt32()] = pay["payment_id"].GetInt32();
			}
			return new Dictionary<int, int>(rolls);
		}

		/// <summary>The gachas open now: the m_gacha rows with an m_gacha_schedule row whose period holds now.</summary>
		List<Dictionary<string, JsonElement>> OpenGachas()
		{
			var schedules = MasterRows("m_gacha_schedule").Where(OnNow).Select(s => s["gacha_id"].GetInt32()).ToList();
			return MasterRows("m_gacha").Where(g => schedules.Contains(g["gacha_id"].GetInt32())).ToList();
		}

		/// <summary>A gasha's lineup (m_gacha_lineup rows: card_item_id, weight), which its rolls draw from.</summary>
		List<Dictionary<string, JsonElement>> Lineup(int gachaId)
		{
			return MasterRows("m_gacha_lineup").Where(l => l["gacha_id"].GetInt32() == gachaId).ToList();
		}

		/// <summary>The odds of each roll count a gasha offers (roll_number, rarity_table: each m_item rarity's share, card_table: each card's), from its lineup's weights, each share a percentage times the client's divisor (m_define probability_change 1: 1000, else 100).</summary>
		List<object> DrawingInfo(Dictionary<string, JsonElement> gacha)
		{
			var lineup = Lineup(gacha["gacha_id"].GetInt32());
			double total = lineup.Sum(l => l["weight"].GetInt32()), scale = MasterRows("m_define").Any(r => r["name"].GetString() == "probability_change" && r["value"].GetString() == "1") ? 1000 : 100;
			Dictionary<string, object> Shares(Func<Dictionary<string, JsonElement>, int> key) => lineup.GroupBy(key).ToDictionary(g => g.Key.ToString(), g => (object)(int)Math.Round(g.Sum(l => l["weight"].GetInt32()) * 100 * scale / total));
			int Rarity(Dictionary<string, JsonElement> l) => MasterRows("m_item").First(i => i["item_id"].GetInt32() == l["card_item_id"].GetInt32())["rarity"].GetInt32();
			if (total == 0) return new List<object>();
			return GachaRolls(gacha).Keys.Select(n => (object)new Dictionary<string, object> { { "roll_number", n }, { "rarity_table", Shares(Rarity) }, { "card_table", Shares(l => l["card_item_id"].GetInt32()) } }).ToList();
		}

		[Answers("gacha/top", "gacha/exchange/top", "gacha/exchange/pointlist", "gacha/result", "gacha/exchange", "gacha/history", "gacha/exchange/history", "money/spend/estimate", "money/record/get", "money/record/lost")]
		string Gacha(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			switch (command)
			{
			case "gacha/top":
				var gachas = new List<object>();
				foreach (var gacha in OpenGachas())
				{
					var rolls = GachaRolls(gacha).Select(r => (object)new Dictionary<string, object> { { "roll_count", r.Key }, { "payment_id", r.Value } }).ToList();
					gachas.Add(new Dictionary<string, object> { { "gacha_id", gacha["gacha_id"].GetInt32() }, { "gacha_roll_info", rolls }, { "gacha_drawing_info", DrawingInfo(gacha) } });
				}
				result["gacha_info_array"] = gachas;
				result["gacha_points"] = GachaPointRows(user);
				return Answer(user, result, true);
			case "gacha/exchange/top":
				result["point_array"] = GachaPointRows(user);
				return Answer(user, result, true);
			case "gacha/exchange/pointlist":
				result["gacha_points"] = GachaPointRows(user);
				return Answer(user, result);
			case "money/spend/estimate":
				// Free jewels first, the rest paid: this user holds free ones only.
				int num = Number(action, "num");
				result["estimate"] = new Dictionary<string, object> { { "free", Math.Min(num, user.stone) }, { "charge", Math.Max(0, num - user.stone) } };
				return Answer(user, result);
			case "money/record/get":
			case "money/record/lost":
				result["records"] = command == "money/record/get" ? user.moneyGained : user.moneySpent;
				return Answer(user, result);
			case "gacha/result":
				return GachaRoll(user, action, result);
			case "gacha/exchange":
				return GachaExchange(user, action, result);
			case "gacha/history":
				result["gacha_history"] = user.gachaHistory.Skip(Math.Max(Number(action, "page_no") - 1, 0) * 100).Take(100).ToList();
				return Answer(user, result);
			case "gacha/exchange/history":
				result["history"] = user.exchangeHistory.Where(h => MasterRows("m_card").Any(c => c["item_id"].GetInt32() == (int)h["item_id"])).ToList();
				return Answer(user, result);
			}
			return null;
		}

		/// <summary>gacha/result: a roll of an open gacha paid as its roll asks, roll_count cards drawn from its lineup.</summary>
		string GachaRoll(User user, JsonElement action, Dictionary<string, object> result)
		{
			int gachaId = Number(action, "gacha_id"), count = Number(action, "roll_count"), paymentId = Number(action, "payment_id");
			var gacha = OpenGachas().FirstOrDefault(g => g["gacha_id"].GetInt32() == gachaId);
			if (gacha == null || !GachaRolls(gacha).TryGetValue(count, out int rollPayment) || rollPayment != paymentId)
				return Error(STATUS_ERROR, "GACHA_NOT_AVAILABLE", "1");
			var payment = MasterRows("m_gacha_payment").First(p => p["payment_id"].GetInt32() == paymentId);
			int payItem = payment["item_id"].GetInt32(), payNum = payment["num"].GetInt32();
			var lineup = Lineup(gachaId);
			if (lineup.Count == 0) return Error(STATUS_ERROR, "GACHA_NOT_AVAILABLE", "1");
			if (Held(user, payItem) < payNum) return Error(STATUS_ERROR, "ITEM_NOT_ENOUGH", "1");
			Spend(user, payItem, payNum, "ガシャ");
			int total = lineup.Sum(l => l["weight"].GetInt32());
			var items = new List<object>();
			for (int i = 0; i < count; i++)
			{
				int pick = random.Next(total), card = 0;
				foreach (var l in lineup)
					if ((pick -= l["weight"].GetInt32()) < 0) { card = l["card_item_id"].GetInt32(); break; }
				int luck = user.Card(card).luck;
				bool isNew = Give(user, card, 1, "ガシャ");
				items.Add(new Dictionary<string, object> { { "item_id", card }, { "card_item_id", card }, { "num", 1 }, { "response_param", isNew ? 1 : 0 } });
				user.gachaHistory.Insert(0, new Dictionary<string, object> { { "gasha_id", gachaId }, { "roll_count", count }, { "date", Now() }, { "item_id", card }, { "item_num", 1 }, { "real_item_id", isNew ? card : 21 }, { "real_item_num", isNew ? 1 : user.Card(card).luck - luck } });
			}
			var before = new Dictionary<int, int>(GachaPoints(user));
			var schedule = MasterRows("m_gacha_schedule").First(s => s["gacha_id"].GetInt32() == gachaId);
			int pointId = schedule["gacha_point_id"].GetInt32();
			GachaPoints(user)[pointId] = (before.TryGetValue(pointId, out int had) ? had : 0) + count;
			result["gacha_id"] = gachaId;
			result["get_items"] = new Dictionary<string, object> { { "item", items } };
			result["gacha_roll_info"] = GachaRolls(gacha).Select(r => (object)new Dictionary<string, object> { { "roll_count", r.Key }, { "payment_id", r.Value } }).ToList();
			result["gacha_points"] = GachaPointRows(user, before).Where(r => (int)((Dictionary<string, object>)r)["gacha_point_id"] == pointId).ToList();
			return Answer(user, result, true);
		}

		/// <summary>gacha/exchange: an m_gacha_exchange_item (exchange id, list no), num times (1 when not sent: the card detail's exchange), for its points.</summary>
		string GachaExchange(User user, JsonElement action, Dictionary<string, object> result)
		{
			int exchangeId = Number(action, "gacha_exchange_id"), listNo = Number(action, "list_no"), times = Math.Max(Number(action, "num"), 1);
			var exchange = MasterRows("m_gacha_exchange").FirstOrDefault(e => e["gacha_exchange_id"].GetInt32() == exchangeId);
			var item = exchange == null ? null : MasterRows("m_gacha_exchange_item").FirstOrDefault(i => i["exchange_list_id"].GetInt32() == exchange["exchange_list_id"].GetInt32() && i["list_no"].GetInt32() == listNo);
			if (item == null) return Error(STATUS_ERROR, "EXCHANGE_NOT_FOUND", "1");
			int pointId = exchange["gacha_point_id"].GetInt32(), cost = item["gacha_point"].GetInt32() * times;
			var before = new Dictionary<int, int>(GachaPoints(user));
			before.TryGetValue(pointId, out int had);
			if (had < cost) return Error(STATUS_ERROR, "POINT_NOT_ENOUGH", "1");
			GachaPoints(user)[pointId] = had - cost;
			int itemId = item["item_id"].GetInt32(), num = item["num"].GetInt32() * times;
			bool isNew = Give(user, itemId, num, "ガシャポイント交換");
			user.exchangeHistory.Insert(0, new Dictionary<string, object> { { "gacha_exchange_id", exchangeId }, { "gacha_point_id", pointId }, { "gacha_point", cost }, { "item_id", itemId }, { "num", num }, { "datetime", Now() } });
			result["gacha_points"] = GachaPointRows(user, before);
			result["get_items"] = new Dictionary<string, object> { { "item", new List<object> { new Dictionary<string, object> { { "item_id", itemId }, { "num", num }, { "response_param", isNew ? 1 : 0 } } } } };
			return Answer(user, result, true);
		}

		/// <summary>The m_shop_item rows of a shop type on sale now.</summary>
		List<Dictionary<string, JsonElement>> ShopItems(int type)
		{
			return MasterRows("m_shop_item").Where(s => s["shop_type"].GetInt32() == type && OnNow(s)).ToList();
		}

		Dictionary<string, object> ShopRow(User user, Dictionary<string, JsonElement> row)
		{
			int id = row["shop_item_id"].GetInt32(), max = row["buy_count_max"].GetInt32();
			user.shopBought.TryGetValue(id, out int bought);
			var held = MasterRows("m_shop_item_pack").Where(p => p["shop_item_pack_id"].GetInt32() == row["shop_item_pack_id"].GetInt32()).Select(p => (object)new Dictionary<string, object> { { "item_id", p["item_id"].GetInt32() }, { "num", Held(user, p["item_id"].GetInt32()) } }).ToList();
			return new Dictionary<string, object> { { "shop_item_id", id }, { "bought_count", bought }, { "is_available", max <= 0 || bought < max }, { "has_items", held } };
		}

		[Answers("shop/lineup", "shop/buy", "shop/history")]
		string Shop(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			// The jewel shop asks without a type: its item packs (shop type 3).
			int type = Number(action, "type") != 0 ? Number(action, "type") : 3;
			if (command == "shop/lineup")
			{
				result["lineup"] = ShopItems(type).Select(r => (object)ShopRow(user, r)).ToList();
				return Answer(user, result);
			}
			if (command == "shop/history")
			{
				result["historys"] = user.shopHistory.Where(h => h.type == type).Select(h => (object)h.row).ToList();
				return Answer(user, result);
			}
			int shopId = Number(action, "shop_id") != 0 ? Number(action, "shop_id") : Number(action, "shop_item_id");
			int count = Math.Max(Number(action, "buy_count"), 1);
			var shop = MasterRows("m_shop_item").FirstOrDefault(s => s["shop_item_id"].GetInt32() == shopId && OnNow(s));
			if (shop == null) return Error(STATUS_ERROR, "SHOP_ITEM_NOT_FOUND", "1");
			int max = shop["buy_count_max"].GetInt32(), payItem = shop["payment_item_id"].GetInt32(), price = shop["payment_item_num"].GetInt32() * count;
			user.shopBought.TryGetValue(shopId, out int bought);
			if (max > 0 && bought + count > max) return Error(STATUS_ERROR, "SHOP_BUY_LIMIT", "1");
			if (Held(user, payItem) < price) return Error(STATUS_ERROR, "ITEM_NOT_ENOUGH", "1");
			Spend(user, payItem, price, "ショップ");
			user.shopBought[shopId] = bought + count;
			user.shopHistory.Insert(0, (shop["shop_type"].GetInt32(), new Dictionary<string, object> { { "shop_id", shopId }, { "buy_count", count }, { "created_at", Now() } }));
			var items = new List<object>();
			foreach (var pack in MasterRows("m_shop_item_pack").Where(p => p["shop_item_pack_id"].GetInt32() == shop["shop_item_pack_id"].GetInt32()))
			{
				Give(user, pack["item_id"].GetInt32(), pack["num"].GetInt32() * count, "ショップ");
				items.Add(new Dictionary<string, object> { { "item_id", pack["item_id"].GetInt32() }, { "num", pack["num"].GetInt32() * count } });
			}
			result["get_items"] = new Dictionary<string, object> { { "item", items } };
			result["lineup"] = ShopRow(user, shop);
			return Answer(user, result, true);
		}

		[Answers("stoneShop/list")]
		string JewelProducts(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			// The jewels sold for money (m_stone_shop, a table only the server reads) on sale now; the store's payment is the billing stand-in's, which answers unpaid, so none is ever bought (purchase_count 0).
			result["products"] = MasterRows("m_stone_shop").Where(OnNow).Select(r => (object)new Dictionary<string, object>
			{
				{ "product_id", r["product_id"].GetString() }, { "sales_schedule_id", r["sales_schedule_id"].GetInt32() }, { "name", r["name"].GetString() }, { "price", r["price"].GetString() },
				{ "item_count", r["item_count"].GetInt32() }, { "sale_type", r["sale_type"].GetString() }, { "valid_from", r["valid_from"].GetString() }, { "valid_to", r["valid_to"].GetString() },
				{ "purchase_count_max", r["purchase_count_max"].GetInt32() }, { "purchase_count", 0 },
			}).ToList();
			return Answer(user, result);
		}

		[Answers("shop/ap/top", "shop/ap/purchase")]
		string ApRecovery(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			// The recovery with jewels is the m_shop row (its price in jewels); the items that recover AP are the m_item rows of type 101.
			var shop = MasterRows("m_shop").FirstOrDefault(r => command == "shop/ap/top" || r["shop_id"].GetInt32() == Number(action, "shop_id"));
			if (shop == null) return Error(STATUS_ERROR, "SHOP_ITEM_NOT_FOUND", "1");
			if (command == "shop/ap/top")
			{
				result["shop_data"] = new Dictionary<string, object> { { "shop_id", shop["shop_id"].GetInt32() }, { "virtual_money_num", shop["virtual_money_num"].GetInt32() } };
				result["item_id"] = MasterRows("m_item").Where(i => i["item_type"].GetInt32() == 101).Select(i => (object)i["item_id"].GetInt32()).ToList();
				return Answer(user, result);
			}
			// shop/ap/purchase: the AP filled to its maximum for the price; refused when full or without the jewels.
			int price = shop["virtual_money_num"].GetInt32();
			if (user.ap >= user.apMax) return Error(STATUS_ERROR, "AP_FULL", "101205");
			if (user.stone < price) return Error(STATUS_ERROR, "ITEM_NOT_ENOUGH", "1");
			Spend(user, StoneItemId, price, "AP回復");
			user.ap = user.apMax;
			return Answer(user, result, true);
		}

		[Answers("item/apitem/use")]
		string ApItem(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			// use_count of an AP item (m_item type 101) held: its m_item_effect's effect_value each, up to 999 past ap_max (the client's LIVE_OVER_COUNT_MAX).
			int itemId = Number(action, "item_id"), count = Number(action, "use_count");
			var item = MasterRows("m_item").FirstOrDefault(r => r["item_id"].GetInt32() == itemId && r["item_type"].GetInt32() == 101);
			var effect = item == null ? null : MasterRows("m_item_effect").FirstOrDefault(e => e["item_effect_id"].GetInt32() == item["item_effect_id"].GetInt32());
			if (effect == null || count <= 0 || Held(user, itemId) < count) return Error(STATUS_ERROR, "ITEM_NOT_ENOUGH", "1");
			int ap = effect["effect_value"].GetInt32() * count;
			if (user.ap + ap > user.apMax + 999) return Error(STATUS_ERROR, "AP_LIMIT_OVER", "101205");
			Spend(user, itemId, count, "AP回復");
			user.ap += ap;
			return Answer(user, result, true);
		}

		[Answers("shop/recycle/top", "shop/recycle/item", "shop/recycle/point", "shop/recycle/cardexp")]
		string Recycle(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			if (command == "shop/recycle/point") return RecycleItems(user, action, result);
			if (command == "shop/recycle/cardexp") return RecycleCardExp(user, action, result);
			// The recycle shop's exchanges (m_shop_item rows of m_shop_recycle on sale now), paid with recycle points (m_item 601).
			if (command == "shop/recycle/top")
			{
				result["exchange_data_array"] = MasterRows("m_shop_recycle").Where(OnNow).Select(r => (object)RecycleRow(user, r["shop_recycle_id"].GetInt32())).ToList();
				return Answer(user, result, true);
			}
			return RecycleExchange(user, action, result, itemId => true, (itemId, count) =>
			{
				Give(user, itemId, count, "リサイクル");
				return new List<object> { new Dictionary<string, object> { { "item_id", itemId }, { "num", count } } };
			});
		}

		/// <summary>A recycle shop exchange (shop_recycle_id, num): refused for a row not on sale or not allowed (by its item id), past exchange_count_max or without the recycle points (m_item 601); else the points spent and give hands on the item id and count, answering the get_items rows.</summary>
		string RecycleExchange(User user, JsonElement action, Dictionary<string, object> result, Func<int, bool> allowed, Func<int, int, List<object>> give)
		{
			int id = Number(action, "shop_recycle_id"), num = Math.Max(Number(action, "num"), 1);
			var row = MasterRows("m_shop_recycle").FirstOrDefault(r => r["shop_recycle_id"].GetInt32() == id && OnNow(r));
			if (row == null || !allowed(row["item_id"].GetInt32())) return Error(STATUS_ERROR, "SHOP_ITEM_NOT_FOUND", "1");
			int max = row["exchange_count_max"].GetInt32(), price = row["recycle_point"].GetInt32() * num;
			user.recycled.TryGetValue(id, out int done);
			if (max > 0 && done + num > max) return Error(STATUS_ERROR, "SHOP_BUY_LIMIT", "1");
			if (Held(user, RecyclePointItemId) < price) return Error(STATUS_ERROR, "ITEM_NOT_ENOUGH", "1");
			Spend(user, RecyclePointItemId, price, "リサイクル");
			user.recycled[id] = done + num;
			var items = give(row["item_id"].GetInt32(), row["num"].GetInt32() * num);
			result["exchange_data"] = RecycleRow(user, id);
			result["get_items"] = new Dictionary<string, object> { { "item", items } };
			return Answer(user, result, true);
		}

		/// <summary>shop/recycle/point: the communication items sent (items: item_id, num) turned into recycle points, each its m_communication_item recycle_point a piece; refused for none sent, an item without points, more than held, or points past m_item 601's num_max.</summary>
		string RecycleItems(User user, JsonElement action, Dictionary<string, object> result)
		{
			var sold = new List<(int item, int num)>();
			if (action.ValueKind == JsonValueKind.Object && action.TryGetProperty("items", out JsonElement items) && items.ValueKind == JsonValueKind.Array)
				foreach (JsonElement item in items.EnumerateArray()) sold.Add((Number(item, "item_id"), Number(item, "num")));
			if (sold.Count == 0) return Error(STATUS_ERROR, "ITEM_NOT_ENOUGH", "1");
			int points = 0;
			foreach (var (item, num) in sold)
			{
				var mst = MasterRows("m_communication_item").FirstOrDefault(r => r["item_id"].GetInt32() == item);
				CommunicationItems(user).TryGetValue(item, out int held);
				if (mst == null || mst["recycle_point"].GetInt32() <= 0 || num <= 0 || held < num) return Error(STATUS_ERROR, "ITEM_NOT_ENOUGH", "1");
				points += mst["recycle_point"].GetInt32() * num;
			}
			var max = MasterRows("m_item").First(r => r["item_id"].GetInt32() == RecyclePointItemId)["num_max"].GetInt32();
			if (Held(user, RecyclePointItemId) + points > max) return Error(STATUS_ERROR, "ITEM_LIMIT_OVER", "1");
			foreach (var (item, num) in sold) CommunicationItems(user)[item] -= num;
			Give(user, RecyclePointItemId, points, "リサイクル");
			result["get_items"] = new Dictionary<string, object> { { "item", new List<object> { new Dictionary<string, object> { { "item_id", RecyclePointItemId }, { "num", points } } } } };
			return Answer(user, result, true);
		}

		/// <summary>shop/recycle/cardexp: point recycle points spent as as much exp for a held card (item_id), up to its maximum level's exp.</summary>
		string RecycleCardExp(User user, JsonElement action, Dictionary<string, object> result)
		{
			int card = Number(action, "item_id"), point = Number(action, "point");
			var mst = MasterRows("m_card").FirstOrDefault(r => r["item_id"].GetInt32() == card);
			user.cardExp.TryGetValue(card, out int exp);
			if (mst == null || !user.cards.Contains(card) || point <= 0 || Held(user, RecyclePointItemId) < point) return Error(STATUS_ERROR, "ITEM_NOT_ENOUGH", "1");
			if (exp + point > NeedCardExp(mst, mst["level_max_0"].GetInt32())) return Error(STATUS_ERROR, "CARD_LEVEL_MAX", "1");
			Spend(user, RecyclePointItemId, point, "リサイクル");
			user.cardExp[card] = exp + point;
			return Answer(user, result, true);
		}

		/// <summary>The exp a card needs for a level: its growth type's step (m_card level_growth_type 1, 2, 3: 12, 15, 18) x level x (level - 1), as the client counts it.</summary>
		static int NeedCardExp(Dictionary<string, JsonElement> card, int level)
		{
			int step = 9 + 3 * card["level_growth_type"].GetInt32();
			return step * level * (level - 1);
		}

		/// <summary>A card's level by its exp (at most m_card level_max_0: the server breaks no card's limit).</summary>
		static int CardLevel(Dictionary<string, JsonElement> card, int exp)
		{
			int level = 1;
			while (level < card["level_max_0"].GetInt32() && NeedCardExp(card, level + 1) <= exp) level++;
			return level;
		}

		SortedDictionary<int, int> CommunicationItems(User user)
		{
			return user.communicationItems ?? (user.communicationItems = new SortedDictionary<int, int>(NewUserCommunicationItems));
		}

		/// <summary>The user's communication items (user_data ccn_item, each held or spent to 0) and its cards' levels by their exp.</summary>
		[UserData]
		void RecycleUserData(Dictionary<string, object> userData, User user)
		{
			userData["ccn_item"] = CommunicationItems(user).Select(i => (object)new Dictionary<string, object> { { "item_id", i.Key }, { "num", i.Value } }).ToList();
			foreach (Dictionary<string, object> row in (List<object>)userData["user_card"])
			{
				int id = (int)row["item_id"];
				if (user.cardExp.TryGetValue(id, out int exp)) row["card_level"] = CardLevel(MasterRows("m_card").First(r => r["item_id"].GetInt32() == id), exp);
			}
		}

		static Dictionary<string, object> RecycleRow(User user, int id)
		{
			user.recycled.TryGetValue(id, out int done);
			return new Dictionary<string, object> { { "shop_recycle_id", id }, { "exchange_count", done } };
		}

		[Answers("shop/music/top", "shop/music/buy")]
		string MusicShop(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			// The songs on sale (m_shop_music rows on sale now), each bought once for its cost item; a bought song's lives (m_live of its music) become the user's.
			if (command == "shop/music/top")
			{
				result["shop_array"] = MasterRows("m_shop_music").Where(OnNow).Select(r => (object)new Dictionary<string, object> { { "shop_music_id", r["shop_music_id"].GetInt32() }, { "purchased", user.musicBought.Contains(r["shop_music_id"].GetInt32()) } }).ToList();
				return Answer(user, result, true);
			}
			int id = Number(action, "shop_music_id");
			var row = MasterRows("m_shop_music").FirstOrDefault(r => r["shop_music_id"].GetInt32() == id && OnNow(r));
			if (row == null) return Error(STATUS_ERROR, "SHOP_ITEM_NOT_FOUND", "1");
			if (user.musicBought.Contains(id)) return Error(STATUS_ERROR, "SHOP_BUY_LIMIT", "1");
			int costItem = row["cost_item_id"].GetInt32(), cost = row["cost_item_num"].GetInt32(), musicId = row["music_id"].GetInt32();
			if (Held(user, costItem) < cost) return Error(STATUS_ERROR, "ITEM_NOT_ENOUGH", "1");
			Spend(user, costItem, cost, "楽曲");
			user.musicBought.Add(id);
			var lives = MasterRows("m_live").Where(l => l["music_id"].GetInt32() == musicId).Select(l => l["live_id"].GetInt32()).Where(l => !user.lives.Contains(l)).ToList();
			user.lives.AddRange(lives);
			result["new_music_ids"] = new List<object> { musicId };
			result["new_live_ids"] = lives.Cast<object>().ToList();
			return Answer(user, result, true);
		}
	}
}
