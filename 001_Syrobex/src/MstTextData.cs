/*
 * Wraps one text master row and reads the group name, text number and text value from it on each
 * access.
 */
using UnityEngine;

public class MstTextData {
	public MstTextData(AppData appData){
		this.appData = appData;
	}
	
	public AppData appData{get;protected set;}
	
	public string group_name{
		get{
			return (string)appData["group_name"];
		}
	}
	
	public int no{
		get{
			return (int)appData["text_no"];
		}
	}
	
	public string message{
		get{
			return (string)appData["text_value"];
		}
	}
}
