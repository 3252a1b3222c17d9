/*
 * Copies a tip's id, type and text from the row at construction. A key the row lacks leaves its
 * property at the default, 0 or null.
 */
using UnityEngine;

public class MstTipsData 
{
	public MstTipsData(AppData appData){
		this.appData = appData;

		// keyが入っているか、存在確認
		appData.GetData("id",( AppData val )=> { id = (int)val; });
		appData.GetData("type",( AppData val )=> { type = (int)val; });
		appData.GetData("text",( AppData val )=> { text = (string)val; });
	}
	
	public AppData appData{get;protected set;}

	public int id{get;set;}
	public int type{get;set;}
	public string text{get;set;}
}
