/*
 * Base for the friend list panels. It holds one list of FriendParamData, the three row callbacks
 * and the sort direction, and hands the sorted list to a scrolling list view.
 * InitFriendSystemListController stores the direction and callbacks, calls the subclass's
 * FriendSystemListCreate, then FriendSortDataViewInit. Subclasses call FriendSortDataViewInit
 * again after refilling the list. Entries are ordered by last login time, ascending or descending,
 * and each visible row is set up through the subclass's FriendSystemListSetting.
 */
using System.Collections.Generic;
using System;

public abstract class FriendSystemSubController : PrefabBehaviour
{
	//プリハブに項目を持たせる
	[UnityEngine.SerializeField, DisplayName("フレンド系リストビュー管理")]
	private DataViewListScrollComponent friendSystemDataView = null;

	protected bool isSortAsc = false;

	/// <summary>
	/// Filled by subclasses and sorted in place, so its order is exactly what the view shows.
	/// </summary>
	protected List<FriendParamData> friendSystemList = new List<FriendParamData>();

	protected System.Action<FriendParamData> OtherPlayerInfoCallBack = null;
	protected System.Action<FriendParamData> CancelCallBack = null;
	protected System.Action<FriendParamData> OkCallBack = null;

	public abstract void FriendSystemListCreate();
	public abstract void FriendSystemListSetting(PrefabBehaviour prefabComponent, System.Object data);

	/// <summary>
	/// 各フレンドシステム作成のタイミングでFriendSortDataViewInit相当を呼び出して
	/// 各フレンドシステムリスト作成(少しややこしいかも、ここからapi呼ぶのはよくないのか)
	/// 呼ばれるごとに並び替え
	/// リストはフレンドシステムの種類ごとに順番を保持しているので
	/// 基本切り替えてapi読んだり、更新したときに更新される
	/// 
	/// なぜBaseの方で作成することをやらないかというと
	/// 各フレンドリストを作成するタイミングで微妙に作り方が違い
	/// その差分を吸収するのが面倒だったためそういった形をとっている
	/// </summary>
	public void InitFriendSystemListController(bool isSortAsc, System.Action<FriendParamData> OtherPlayerInfoCallBack,
	                                           System.Action<FriendParamData> CancelCallBack, System.Action<FriendParamData> OkCallBack = null)
	{
		this.isSortAsc = isSortAsc;

		this.OtherPlayerInfoCallBack = OtherPlayerInfoCallBack;
		this.CancelCallBack = CancelCallBack;
		this.OkCallBack = OkCallBack;

		FriendSystemListCreate();

		FriendSortDataViewInit(isSortAsc);

	}

	protected void FriendSortDataViewInit(bool isSortAsc)
	{
		this.isSortAsc = isSortAsc;
		
		// Sorting happens before InitData, so the view receives an already ordered list; the path
		// names the row prefab created per entry.
		LoginSortCallBack(this.friendSystemList);

		//Viewにデータを渡す
		this.friendSystemDataView.InitData(this.friendSystemList, "Prefabs/Friend/Parts/FriendListDataView", FriendSystemListSetting);
	}

	private bool ListDataInCheck()
	{
		return this.friendSystemList.Count > 0 ? true : false;
	}

	//昇順ならAsc, 降順ならDesc
	private void LoginSortCallBack(List<FriendParamData> friendlist)
	{
		if (this.isSortAsc) friendlist.Sort(AscSort);
		else
			friendlist.Sort(DescSort);
	}

	//昇順
	private int AscSort(FriendParamData a = null, FriendParamData b = null)
	{
		var aDate = a.lastLogin;
		var bDate = b.lastLogin;
		
		//年で比較
		if (aDate.Year != bDate.Year)
		{
			return aDate.Year - bDate.Year;
		}
		
		//月で比較
		if (aDate.Month != bDate.Month)
		{
			return aDate.Month - bDate.Month;
		}
		
		//日で比較
		if (aDate.Day != bDate.Day)
		{
			return aDate.Day - bDate.Day;
		}
		
		//時で比較
		if (aDate.Hour != bDate.Hour)
		{
			return aDate.Hour - bDate.Hour;
		}
		
		//分で比較
		if (aDate.Minute != bDate.Minute)
		{
			return aDate.Minute - bDate.Minute;
		}
		
		//秒で比較
		if (aDate.Second != bDate.Second)
		{
			return aDate.Second - bDate.Second;
		}
		
		//ミリ秒で比較
		if (aDate.Millisecond != bDate.Millisecond)
		{
			return aDate.Millisecond - bDate.Millisecond;
		}

		return 0;
	}

	private int DescSort(FriendParamData a = null, FriendParamData b = null)
	{
		// Negating the ascending result reverses the order; ties stay 0.
		return AscSort(a, b) * -1;
	}
}
