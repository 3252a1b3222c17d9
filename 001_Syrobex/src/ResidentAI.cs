/*
 * Decides each turn what an apartment resident does next and queues it as skit commands.
 * ResidentAIFactory picks an AI from the character's master personality, and each AI fills an
 * action table keyed by action name and a sleep range from ResidentSetting once. Execute either
 * sends the resident to sleep, or draws an action weighted by rate among those its ap and intimacy
 * allow and spends that action's ap. For VisitRoom it then draws a target room weighted by
 * friendship, partner, adjacency and, for the positive AI, shared rooms. Commands reach
 * resident.skit in play order: wake up, return to the room, then the action.
 */
using UnityEngine;
using System.Collections.Generic;
using Syrobex;
using static AppDefine;

public static class ResidentAIFactory
{
	/// <summary>
	/// Null data skips the master lookup and yields a normal AI; a personality outside the three
	/// cases also falls through to the normal AI.
	/// </summary>
	public static ResidentAI Create (UserCharaData data)
	{
		if( null != data )
		{
			MstCharaData mst_data = Cache.mst.GetCharaData (data.charaId);
			switch( mst_data.personality )
			{
			case (int)CHARA_PERSONALITY.NORMAL:
				return new ResidentNormalAI (data);
			case (int)CHARA_PERSONALITY.POSITIVE:
				return new ResidentPositiveAI (data);
			case (int)CHARA_PERSONALITY.NEGATIVE:
				return new ResidentNegativeAI (data);
			}
		}

		return new ResidentNormalAI (data);
	}
}

public abstract class ResidentAI
{
	protected UserCharaData data = null;
	/// <summary>
	/// The settings entry this AI's action table and sleep range are taken from in the subclass
	/// constructors.
	/// </summary>
	protected Syrobex.ResidentSetting.AIData aiData = null;
	protected Range sleepRange = new Range ();
	/// <summary>
	/// Keyed by action name; Execute looks up "VisitRoom" here by that exact string.
	/// </summary>
	protected Dictionary< string, Syrobex.ResidentSetting.AIAction > aiAction = new Dictionary<string, Syrobex.ResidentSetting.AIAction> ();

	public ResidentAI(UserCharaData _data)
	{
		data = _data;
	}

	/// <summary>
	/// One weighted candidate in the room draw: the room and its weight.
	/// </summary>
	protected struct LotteyData
	{
		public int value;
		public ApartmentRoomView room;

		public LotteyData (int _value, ApartmentRoomView _room)
		{
			value = _value;
			room = _room;
		}
	}

	protected abstract AppDefine.AIType aiType { get; }
	/**
	 * これから寝る時間か
	 */
	public bool IsWaitingSleep (int hour, int ap)
	{
		// Sleep is due when the hour falls in sleepRange or ap is used up; ap of 0 or below counts
		// even in waking hours.
		return sleepRange.InRange (hour) || ap <= 0;
	}
	public abstract void Execute (Resident resident);
}

public class ResidentNormalAI : ResidentAI
{
	public ResidentNormalAI (UserCharaData _data) : base(_data)
	{
		// The first settings entry with this AI's type is used; action names must be unique within
		// it, because Dictionary.Add throws on a repeated key.
		foreach( ResidentSetting.AIData ai_data in ResidentSetting.Instance.dataArray )
		{
			if( aiType == ai_data.aiType )
			{
				this.aiData = ai_data;

				foreach( ResidentSetting.AIAction ai_action in ai_data.actions )
				{
					aiAction.Add (ai_action.name, ai_action);
				}
				break;
			}
		}

		// Read after the loop, so ResidentSetting needs an entry of this type for aiData to be set
		// here.
		sleepRange = aiData.sleepRange;
	}

	protected override AppDefine.AIType aiType {
		get { return AppDefine.AIType.NORMAL; }
	}

	public override void Execute (Resident resident)
	{
		int gametime_hour = GameTimeManager.Hour;
		int ap = resident.myData.ap;

		int total = 0;

		List<ResidentSetting.AIAction> list = new List<ResidentSetting.AIAction> ();
		// Filters the table into the draw list and sums the kept rates. A positive minAp keeps an
		// action only while ap is at most minAp, a positive maxAp only while ap is at least maxAp,
		// and a positive minIntimacy only while intimacy reaches it. A rate of 0 or less always
		// drops it. Example: minAp 30 with ap 50 drops the action; with ap 20 it stays.
		foreach( KeyValuePair< string, Syrobex.ResidentSetting.AIAction > pair in aiAction )
		{
			ResidentSetting.AIAction ai_action = pair.Value;
			bool isAdd = true;
			if( 0 < ai_action.minAp)
			{
				if (ai_action.minAp < ap)
				{
					isAdd = false;
				}
			}

			if( 0 < ai_action.maxAp)
			{
				if (ai_action.maxAp > ap)
				{
					isAdd = false;
				}
			}

			if( ai_action.minIntimacy > 0 )
			{
				if (ai_action.minIntimacy > resident.myData.intimacy )
				{
					isAdd = false;
				}
			}

			if (0 >= ai_action.rate)
			{
				isAdd = false;
			}

			if( isAdd )
			{
				total += ai_action.rate;
				list.Add (ai_action);
			}
		}

		ApartmentRoomView visit_room = null;

		ISkitCommand command = null;
		List< ApartmentRoomView > room_list = null;

		// Sleeping refills ap to maxAp right away, and ResetWish runs with every sleep.
		if( IsWaitingSleep(gametime_hour, ap) )
		{
			// 部屋に戻らずに眠るのは強制的に戻してから

			// 戻るコマンド
			if( !resident.myData.isInRoom )
			{
				command = SkitCommandFactory.CreateCommand (typeof(SkitBackRoomCommand), resident);
				resident.skit.AddCommand (command);
			}
			resident.myData.ap = resident.myData.maxAp;
			// 寝るコマンド
			command = SkitCommandFactory.CreateCommand (typeof( SkitCharaSleepCommand ), resident);
			resident.skit.AddCommand (command);

			// お願いのリセット処理
			resident.ResetWish();
		}
		else
		{
			// 10時くらいになるまで眠ってる時がある
			if( resident.CheckState( "Sleep" ) )
			{
				// 起きるコマンド
				command = SkitCommandFactory.CreateCommand (typeof(SkitCharaWakeUpCommand), resident);
				resident.skit.AddCommand (command);
			}

			// visit_room is first set to the resident's own living room and is not cleared while
			// visiting stays possible, so a non-visit action drawn below gets that living room as
			// its room argument.
			if( aiAction.ContainsKey( "VisitRoom" ) )
			{
				visit_room = ApartmentManager.GetRoom (resident.livingRoomNo);
				// The list is fetched only when the living room is not flagged isVisitor;
				// otherwise room_list stays null and counts as 0 rooms.
				if (!visit_room.isVisitor)
				{
					room_list = ApartmentManager.Instance.GetVisitRoomList (resident.livingRoomNo);
				}
				
				int visit_room_count = (null != room_list ? room_list.Count : 0);
				
				// 訪問できる部屋がない 自室にお願いしてる
				if ( 0 >= visit_room_count || resident.isReadyToWish )
				{
					ResidentSetting.AIAction visit_action = aiAction ["VisitRoom"];
					// Remove returns false when the filter already dropped VisitRoom, whose rate
					// then never entered total, so subtracting only on success keeps total equal
					// to the sum of list rates.
					if (list.Remove (visit_action)) total -= visit_action.rate;
					visit_room = null;
				}
			}
			
			// 抽選
			int index = Lottery (list, total);
			
			// 抽選で選ばれたデータを取得
			ResidentSetting.AIAction action = list [index];
			
			// ap is spent before the same-room check, so an early return still costs it; ap can go
			// negative, e.g. 10 minus 15 leaves -5, and the next Execute then sleeps.
			resident.myData.ap -= action.ap;
			
			// 徘徊なら対象の部屋を抽選
			if( action.name == "VisitRoom" )
			{
				// If the drawn room is the one the resident is staying in, nothing is queued and
				// Execute ends.
				visit_room = LotteryVisitRoom (resident, room_list);
				// 同じ部屋
				if (visit_room.RoomNumber == resident.stayRoomNo)
				{
					return;
				}
			}
			
			if (!resident.isInRoom)
			{
				// 戻るコマンド
				command = SkitCommandFactory.CreateCommand (typeof(SkitBackRoomCommand), resident);
				resident.skit.AddCommand (command);
			}
			
			// 実行
			command = SkitCommandFactory.CreateCommand (action.command, resident, visit_room, action.state);
			resident.skit.AddCommand (command);
		}
	}

	/// <summary>
	/// Cumulative pick: random is drawn from 0 to total minus 1, and the first action whose running
	/// rate sum exceeds it wins. Example: rates 50, 30, 20 give total 100; random 65 passes 50 and
	/// stops at 80, so index 1. total must equal the sum of the list's rates for every value to
	/// land in some entry.
	/// </summary>
	private int Lottery (List<ResidentSetting.AIAction> list, int total)
	{
		int index = 0;
		
		int random = Random.Range (0, total);
		int tmp = 0;
		
		int list_count = list.Count;
		for (int j = 0; j < list_count; j++)
		{
			ResidentSetting.AIAction action = list [j];
			tmp += action.rate;
			if (random < tmp)
			{
				index = j;
				break;
			}
		}
		
		return index;
	}
	
	/// <summary>
	/// Each room starts at weight 100. It gains the friendship ratio times 100, truncated, plus 50
	/// if its current resident is the partner from combiCharaId, and 50 if its number is one above
	/// or below the living room. Example: room 5 for a resident living in 4, held by the partner at
	/// 30 of 100 friendship, weighs 100 + 30 + 50 + 50 = 230.
	/// </summary>
	private ApartmentRoomView LotteryVisitRoom (Resident resident, List< ApartmentRoomView > list)
	{
		int living_room_no = resident.livingRoomNo;
		MstCharaData mst_data = Cache.mst.GetCharaData (resident.charaId);
		// With no master entry the partner id is 0, so only an occupant with chara id 0 gets the
		// partner bonus.
		int partner_chara_id = (null != mst_data ? mst_data.combiCharaId : 0);
		
		int basic = 100;
		int visit_value = basic;
		int total = 0;
		
		List<LotteyData> l = new List<LotteyData> ();
		
		foreach (ApartmentRoomView room_view in list)
		{
			visit_value = basic;
			
			Resident tmp_resident = room_view.CurrentResident;
			if ( null != tmp_resident )
			{
				UserCharaFriendship friend_data = Cache.user.GetUserCharaFriendshipData (resident.charaId, tmp_resident.charaId);
				if (null != friend_data)
				{
					visit_value += (int)((float)friend_data.friendshipPoint / (float)friend_data.maxFriendshipPoint * basic);
				}

				// パートナー
				if( partner_chara_id == tmp_resident.charaId )
				{
					visit_value += basic / 2;
				}
			}
			
			// 同じフロア 上か下
			if ((living_room_no - 1 == room_view.RoomNumber || living_room_no + 1 == room_view.RoomNumber))
			{
				visit_value += basic / 2;
			}
			
			l.Add (new LotteyData (visit_value, room_view));
			
			total += visit_value;
		}

		// Same cumulative pick as Lottery with an explicit lower bound: rooms weighing 230 and 100
		// give total 330, and random 250 lands in the second room.
		int random = Random.Range (0, total);
		int index = 0;
		int tmp = 0;
		
		int list_count = l.Count;
		for (int i = 0; i < list_count; i++)
		{
			if (random >= tmp)
			{
				if (random < tmp + l [i].value)
				{
					index = i;
					break;
				}
			}
		
		
			tmp += l [i].value;
		}
		return l [index].room;
	}
}

public class ResidentPositiveAI : ResidentAI
{
	public ResidentPositiveAI (UserCharaData _data) : base(_data)
	{
		foreach( ResidentSetting.AIData ai_data in ResidentSetting.Instance.dataArray )
		{
			if( AppDefine.AIType.NORMAL == ai_data.aiType )
			{
				this.aiData = ai_data;

				foreach( ResidentSetting.AIAction ai_action in ai_data.actions )
				{
					aiAction.Add (ai_action.name, ai_action);
				}
				break;
			}
		}

		sleepRange = aiData.sleepRange;
	}

	protected override AppDefine.AIType aiType {
		get { return AppDefine.AIType.POSITIVE; }
	}
		
	/// <summary>
	/// Follows the same steps as ResidentNormalAI.Execute; the sleep test below is written inline
	/// but has the same condition as IsWaitingSleep.
	/// </summary>
	public override void Execute (Resident resident)
	{
		int gametime_hour = GameTimeManager.Hour;
		int ap = resident.myData.ap;

		int total = 0;

		List<ResidentSetting.AIAction> list = new List<ResidentSetting.AIAction> ();
		foreach (KeyValuePair<string, ResidentSetting.AIAction> pair in aiAction)
		{
			ResidentSetting.AIAction ai_action = pair.Value;
			bool isAdd = true;
			if (0 < ai_action.minAp)
			{
				if (ai_action.minAp < ap)
				{
					isAdd = false;
				}
			}
		
			if (0 < ai_action.maxAp)
			{
				if (ai_action.maxAp > ap)
				{
					isAdd = false;
				}
			}

			if( ai_action.minIntimacy > 0 )
			{
				if (ai_action.minIntimacy > resident.myData.intimacy )
				{
					isAdd = false;
				}
			}
		
			if (0 >= ai_action.rate)
			{
				isAdd = false;
			}
		
			if (isAdd)
			{
				total += ai_action.rate;
				list.Add (ai_action);
			}
		}
		
		ApartmentRoomView visit_room = null;
		
		ISkitCommand command = null;
		List< ApartmentRoomView > room_list = null;
		// 行動しない
		if (sleepRange.InRange( gametime_hour ) || 0 >= ap )
		{
			// 部屋に戻らずに眠るのは強制的に戻してから
			
			// 戻るコマンド
			if( !resident.myData.isInRoom )
			{
				command = SkitCommandFactory.CreateCommand (typeof(SkitBackRoomCommand), resident);
				resident.skit.AddCommand (command);
			}
			resident.myData.ap = resident.myData.maxAp;
			// 寝るコマンド
			command = SkitCommandFactory.CreateCommand (typeof( SkitCharaSleepCommand ), resident);
			resident.skit.AddCommand (command);
			
			// お願いのリセット処理
			resident.ResetWish();
		}
		// 行動開始
		else
		{
			// 10時くらいになるまで眠ってる時がある
			if( resident.CheckState( "Sleep" ) )
			{
				// 起きるコマンド
				command = SkitCommandFactory.CreateCommand (typeof(SkitCharaWakeUpCommand), resident);
				resident.skit.AddCommand (command);
			}

			if( aiAction.ContainsKey("VisitRoom") )
			{
				visit_room = ApartmentManager.GetRoom (resident.livingRoomNo);
				if (!visit_room.isVisitor)
				{
					room_list = ApartmentManager.Instance.GetVisitRoomList (resident.livingRoomNo);
				}
				
				int visit_room_count = ( null != room_list ? room_list.Count : 0 );
				
				// 訪問できる部屋がない 自室にお願いしてる
				if ( 0 >= visit_room_count || resident.isReadyToWish )
				{
					ResidentSetting.AIAction visit_action = aiAction ["VisitRoom"];
					// Subtracts the rate only when VisitRoom was really in the list, keeping total
					// equal to the sum of list rates.
					if (list.Remove (visit_action)) total -= visit_action.rate;
					visit_room = null;
				}
				else
				{
				// ここではお願いしない
				}
			}
			
			// 抽選
			int index = Lottery(list, total);
			
			// 抽選で選ばれたデータを取得
			ResidentSetting.AIAction action = list[index];

			// As in the normal AI, ap is spent before the same-room early return.
			resident.myData.ap -= action.ap;
			
			// 徘徊なら対象の部屋を抽選
			if( action.name == "VisitRoom" )
			{
				visit_room = LotteryVisitRoom (resident, room_list);
				// 同じ部屋
				if (visit_room.RoomNumber == resident.stayRoomNo)
				{
					return;
				}
			}
			
			if (!resident.isInRoom)
			{
				// 戻るコマンド
				command = SkitCommandFactory.CreateCommand (typeof(SkitBackRoomCommand), resident);
				resident.skit.AddCommand (command);
			}

			// 実行
			command = SkitCommandFactory.CreateCommand (action.command, resident, visit_room, action.state);
			resident.skit.AddCommand (command);
		}
	}

	/// <summary>
	/// The same cumulative rate draw as the normal AI's Lottery.
	/// </summary>
	private int Lottery (List<ResidentSetting.AIAction> list, int total)
	{
		int index = 0;

		int random = Random.Range (0, total);
		int tmp = 0;

		int list_count = list.Count;
		for (int j = 0; j < list_count; j++)
		{
			ResidentSetting.AIAction action = list[j];
			tmp += action.rate;
			if (random < tmp)
			{
				index = j;
				break;
			}
		}

		return index;
	}

	/// <summary>
	/// Weights rooms like the normal AI and adds another 100 for any ApartmentShareRoomView, so an
	/// empty, non-adjacent shared room weighs 200 against 100 for any other empty, non-adjacent
	/// room.
	/// </summary>
	private ApartmentRoomView LotteryVisitRoom (Resident resident, List< ApartmentRoomView > list)
	{
		int living_room_no = resident.livingRoomNo;
		MstCharaData mst_data = Cache.mst.GetCharaData (resident.charaId);
		int partner_chara_id = ( null != mst_data ? mst_data.combiCharaId : 0 );

		int basic = 100;
		int visit_value = basic;
		int total = 0;

		List<LotteyData> l = new List<LotteyData> ();

		foreach (ApartmentRoomView room_view in list)
		{
			visit_value = basic;

			// 共同部屋を優先
			if (room_view is ApartmentShareRoomView)
			{
				visit_value += basic * 1;
			}

			Resident tmp_resident = room_view.CurrentResident;
			if ( null != tmp_resident )
			{
				UserCharaFriendship friend_data = Cache.user.GetUserCharaFriendshipData (resident.charaId, tmp_resident.charaId);
				if (null != friend_data)
				{
					visit_value += (int)((float)friend_data.friendshipPoint / (float)friend_data.maxFriendshipPoint * basic);
				}

				// パートナー
				if( partner_chara_id == tmp_resident.charaId )
				{
					visit_value += basic / 2;
				}
			}

			// 同じフロア 上か下
			if ((living_room_no - 1 == room_view.RoomNumber || living_room_no + 1 == room_view.RoomNumber))
			{
				visit_value += basic / 2;
			}

			l.Add (new LotteyData (visit_value, room_view));

			total += visit_value;
		}

		int random = Random.Range (0, total);
		int index = 0;
	    int tmp = 0;

		int list_count = l.Count;
		for (int i = 0; i < list_count; i++)
		{
			if (random >= tmp)
			{
				if (random < tmp + l [i].value)
				{
					index = i;
					break;
				}
			}


			tmp += l [i].value;
		}

		return l [index].room;
	}
}

public class ResidentNegativeAI : ResidentAI
{
	public ResidentNegativeAI (UserCharaData _data) : base(_data)
	{
		foreach( ResidentSetting.AIData ai_data in ResidentSetting.Instance.dataArray )
		{
			if( aiType == ai_data.aiType )
			{
				this.aiData = ai_data;

				foreach( ResidentSetting.AIAction ai_action in ai_data.actions )
				{
					aiAction.Add (ai_action.name, ai_action);
				}
				break;
			}
		}

		sleepRange = aiData.sleepRange;
	}

	protected override AppDefine.AIType aiType {
		get { return AppDefine.AIType.NEGATIVE; }
	}

	/// <summary>
	/// Same decision flow as the normal AI, using this class's own action table and sleep range.
	/// </summary>
	public override void Execute (Resident resident)
	{
		int gametime_hour = GameTimeManager.Hour;
		int ap = resident.myData.ap;

		int total = 0;

		List<ResidentSetting.AIAction> list = new List<ResidentSetting.AIAction> ();
		foreach( KeyValuePair< string, Syrobex.ResidentSetting.AIAction > pair in aiAction )
		{
			ResidentSetting.AIAction ai_action = pair.Value;
			bool isAdd = true;
			if( 0 < ai_action.minAp)
			{
				if (ai_action.minAp < ap)
				{
					isAdd = false;
				}
			}

			if( 0 < ai_action.maxAp)
			{
				if (ai_action.maxAp > ap)
				{
					isAdd = false;
				}
			}

			if( ai_action.minIntimacy > 0 )
			{
				if (ai_action.minIntimacy > resident.myData.intimacy )
				{
					isAdd = false;
				}
			}

			if (0 >= ai_action.rate)
			{
				isAdd = false;
			}

			if( isAdd )
			{
				total += ai_action.rate;
				list.Add (ai_action);
			}
		}

		ApartmentRoomView visit_room = null;

		ISkitCommand command = null;
		List< ApartmentRoomView > room_list = null;

		if( IsWaitingSleep(gametime_hour, ap) )
		{
			// 部屋に戻らずに眠るのは強制的に戻してから

			// 戻るコマンド
			if( !resident.myData.isInRoom )
			{
				command = SkitCommandFactory.CreateCommand (typeof(SkitBackRoomCommand), resident);
				resident.skit.AddCommand (command);
			}
			resident.myData.ap = resident.myData.maxAp;
			// 寝るコマンド
			command = SkitCommandFactory.CreateCommand (typeof( SkitCharaSleepCommand ), resident);
			resident.skit.AddCommand (command);

			// お願いのリセット処理
			resident.ResetWish();
		}
		else
		{
			// 10時くらいになるまで眠ってる時がある
			if( resident.CheckState( "Sleep" ) )
			{
				// 起きるコマンド
				command = SkitCommandFactory.CreateCommand (typeof(SkitCharaWakeUpCommand), resident);
				resident.skit.AddCommand (command);
			}
			
			if( aiAction.ContainsKey( "VisitRoom" ) )
			{
				visit_room = ApartmentManager.GetRoom (resident.livingRoomNo);
				if (!visit_room.isVisitor)
				{
					room_list = ApartmentManager.Instance.GetVisitRoomList (resident.livingRoomNo);
				}
				
				int visit_room_count = (null != room_list ? room_list.Count : 0);
				
				// 訪問できる部屋がない 自室にお願いしてる
				if ( 0 >= visit_room_count || resident.isReadyToWish )
				{
					ResidentSetting.AIAction visit_action = aiAction ["VisitRoom"];
					// Keeps total in step with the list only when VisitRoom was really removed.
					if (list.Remove (visit_action)) total -= visit_action.rate;
					visit_room = null;
				}
			}
			
			// 抽選
			int index = Lottery (list, total);
			
			// 抽選で選ばれたデータを取得
			ResidentSetting.AIAction action = list [index];
			
			// Spent before the same-room return below, and may drop under 0, which makes the next
			// Execute sleep.
			resident.myData.ap -= action.ap;
			
			// 徘徊なら対象の部屋を抽選
			if( action.name == "VisitRoom" )
			{
				visit_room = LotteryVisitRoom (resident, room_list);
				// 同じ部屋
				if (visit_room.RoomNumber == resident.stayRoomNo)
				{
					return;
				}
			}
			
			if (!resident.isInRoom)
			{
				// 戻るコマンド
				command = SkitCommandFactory.CreateCommand (typeof(SkitBackRoomCommand), resident);
				resident.skit.AddCommand (command);
			}
			
			// 実行
			command = SkitCommandFactory.CreateCommand (action.command, resident, visit_room, action.state);
			resident.skit.AddCommand (command);
		}
	}

	private int Lottery (List<ResidentSetting.AIAction> list, int total)
	{
		int index = 0;
		
		int random = Random.Range (0, total);
		int tmp = 0;
		
		int list_count = list.Count;
		for (int j = 0; j < list_count; j++)
		{
			ResidentSetting.AIAction action = list [j];
			tmp += action.rate;
			if (random < tmp)
			{
				index = j;
				break;
			}
		}
		
		return index;
	}
	
	private ApartmentRoomView LotteryVisitRoom (Resident resident, List< ApartmentRoomView > list)
	{
		int living_room_no = resident.livingRoomNo;
		MstCharaData mst_data = Cache.mst.GetCharaData (resident.charaId);
		int partner_chara_id = (null != mst_data ? mst_data.combiCharaId : 0);
		
		// Declared const here, but the weights match the normal AI's room draw.
		const int basic = 100;
		int visit_value = basic;
		int total = 0;
		
		List<LotteyData> l = new List<LotteyData> ();
		
		foreach (ApartmentRoomView room_view in list)
		{
			visit_value = basic;
			
			Resident tmp_resident = room_view.CurrentResident;
			if ( null != tmp_resident )
			{
				UserCharaFriendship friend_data = Cache.user.GetUserCharaFriendshipData (resident.charaId, tmp_resident.charaId);
				if (null != friend_data)
				{
					visit_value += (int)((float)friend_data.friendshipPoint / (float)friend_data.maxFriendshipPoint * basic);
				}
				
				// パートナー
				if( partner_chara_id == tmp_resident.charaId )
				{
					visit_value += basic / 2;
				}
			}
			
			// 同じフロア 上か下
			if ((living_room_no - 1 == room_view.RoomNumber || living_room_no + 1 == room_view.RoomNumber))
			{
				visit_value += basic / 2;
			}
			
			l.Add (new LotteyData (visit_value, room_view));
			
			total += visit_value;
		}
		
		int random = Random.Range (0, total);
		int index = 0;
		int tmp = 0;
		
		int list_count = l.Count;
		for (int i = 0; i < list_count; i++)
		{
			if (random >= tmp)
			{
				if (random < tmp + l [i].value)
				{
					index = i;
					break;
				}
			}
			
			
			tmp += l [i].value;
		}
		
		return l [index].room;
	}
}
