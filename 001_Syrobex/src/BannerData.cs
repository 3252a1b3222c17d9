/*
 * Holds one banner read from a response through GetData callbacks; the parameterless constructor
 * leaves every field at its default.
 */
using System;
using UnityEngine;

 public class BannerData  { 	
//API用　バナー情報
	public int id;
	public string title;
	public string resource;
	public string transition;
	public AppData transition_param;
	public int disp_place;
	public int order_no;
	public DateTime valid_from;
	public DateTime valid_to;

	public BannerData(){}

	/// <summary>
	/// Each field keeps its default unless GetData passes a value for its key; note the key is
	/// banner_id and display_place while the fields are id and disp_place.
	/// </summary>
	public BannerData(AppData appData) {
		appData.GetData("banner_id", val => id = (int)val);
		appData.GetData("title", val => title = (string)val);
		appData.GetData("resource", val => resource = (string)val);
		appData.GetData("transition", val => transition = (string)val);
		appData.GetData("transition_param", val => transition_param = val);
		appData.GetData("display_place", val => disp_place = (int)val);
		appData.GetData("order_no", val => order_no = (int)val);
		appData.GetData("valid_from", val => valid_from = (DateTime)val);
		appData.GetData("valid_to", val => valid_to = (DateTime)val);
    }

	public AppData getData{
		get{
			return TreeData.Map;
		}
	}

	/// <summary>
	/// Ordinal, case-sensitive match: only a transition of exactly "NEWS" counts, so "news" does
	/// not.
	/// </summary>
	public bool isNotification{
		get{
			return transition == "NEWS";
		}
	}
}
