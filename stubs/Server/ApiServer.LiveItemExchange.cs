// Stand-in for the game's server, the event exchange (EVENT_EXCHANGE: LiveItemEventExchangesPanelController), of the
// live item event (event type 1) and the raid (event type 5).
// event/exchange/top (event_id) sends the event's user data, the user's event items and the
//   exchanges of the event the user has made (exchange_list: exchange_id, exchange_count).
// event/exchange (event_id, exchange_id, num) trades num times an m_event_exchange row of the event
//   by the sugoroku exchange's rules (TradeExchange, ApiServer.Events.cs): its m_event_exchange_cost
//   rows paid from the user's event items (the macarons the live item event's lives collect, the raid's medals), no points (a row asking
//   points is refused), up to max trades unless is_infinity; gives item_id x num each and sends it
//   (get_items) with the exchanges made and the event items left.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Server
{
	public partial class ApiServer
	{
		[Answers("event/exchange/top", "event/exchange")]
		string LiveItemExchange(string command, User user, JsonElement action, Dictionary<string, object> result)
		{
			int eventId = Number(action, "event_id");
			if (command == "event/exchange")
			{
				var got = new List<object>();
				string refused = TradeExchange(user, eventId, action, 0, user.eventItems, paid => { }, got);
				if (refused != null) return refused;
				result["get_items"] = new Dictionary<string, object> { { "item", got } };
			}
			var ids = MasterRows("m_event_exchange").Where(r => r["event_id"].GetInt32() == eventId).Select(r => r["exchange_id"].GetInt32()).ToList();
			result["event_user_data"] = EventUserData(user, eventId);
			result["exchange_list"] = user.exchanges.Where(e => ids.Contains(e.Key)).Select(e => (object)new Dictionary<string, object> { { "exchange_id", e.Key }, { "exchange_count", e.Value } }).ToList();
			result["event_item"] = EventItemRows(user);
			return Answer(user, result, true);
		}
	}
}
