/*
 * Builds a room map list from one response: user id, deck number, map name, and one
 * UserApartmentRoomData per element of the rooms array, kept in response order.
 */
using UnityEngine;
using System.Collections.Generic;

public class ApartmentRoomMapListApiData  {

	public List<UserApartmentRoomData> roomsList = new List<UserApartmentRoomData>();
	public int userId {get;set;}
	public int deckNo {get;set;}
	public string name{get;set;}

	public ApartmentRoomMapListApiData(AppData appData){
		//ユーザーID
		userId = (int)appData["user_Id"];
		//配置しているデッキ番号
		deckNo = (int)appData["deck_no"];
		//配置マップ名
		name = (string)appData["name"];
		//アパート情報
		foreach (AppData member in appData["rooms"].getArray){
			var wdata = new UserApartmentRoomData(member);

			roomsList.Add(wdata);
		}
	}
}
