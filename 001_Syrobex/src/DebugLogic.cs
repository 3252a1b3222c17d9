/*
 * Converts tabular debug data between shapes. RemakeJson turns a JSON array of flat objects into a
 * list of column names plus a list of value rows, then logs the re-serialized result. The two CSV
 * loaders read a text resource line by line and split each line on tabs or commas. They treat the
 * first line as the header and build TreeData maps keyed by the trimmed header names. LoadCsvData
 * returns null for a missing resource and adds a csv_key field taken from the first column.
 * LoadCsvTreeData can collapse a single data row into one map.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using System.Collections.Generic;
using MiniJSON;

public class DebugLogic {

	/// <summary>インスタンス生成</summary>
	public DebugLogic () {

	}

	/// <summary>通常作成</summary>
	public static void Create() {

	}

	/// <summary>Json再作成</summary>
	public static void RemakeJson() {
		Debug.Log(DEFINE_FILE.TEMP_PATH);
		
		string testCsv = "";
		testCsv += "[";

		testCsv += "{\"item_id\":\"30001001\",\"parent_item_id\":\"30001\",\"offset_z\":\"0\",\"offset_x\":\"0\",\"offset_y\":\"0\",\"depth\":\"5\",\"width\":\"1\",\"height\":\"1\",}";
		testCsv += "{\"item_id\":\"30001002\",\"parent_item_id\":\"30001\",\"offset_z\":\"0\",\"offset_x\":\"1\",\"offset_y\":\"0\",\"depth\":\"1\",\"width\":\"3\",\"height\":\"1\",}";
		
		testCsv += "\n]";

		RemakeJson(testCsv);
	}

	/// <summary>Json再作成</summary>
	public static void RemakeJson(string jsonText) {
		AppData treeData = MiniJsonData.Deserialize(jsonText);
		List<object> colList = new List<object>();
		List<object> row2Dlist = new List<object>();

		// Column names come only from the first object, so later objects must list the same keys
		// in the same order for values to line up with cols.
		bool isMakeCols = true;
		foreach (AppData orgRowData in treeData) {
			List<object> colObjList = new List<object>();
			foreach (KeyValuePair<object,object> keyValue in orgRowData) {
				string val = (string)(AppData)keyValue.Value;
				colObjList.Add(val);
				if (isMakeCols) {
					colList.Add((string)keyValue.Key);
				}
			}
			row2Dlist.Add(colObjList);
			if (isMakeCols) {
				isMakeCols = false;
			}
		}
		Dictionary<string, object> output = new Dictionary<string, object>();
		output.Add("cols",colList);
		output.Add("rows",row2Dlist);
		// The logged shape is {"cols":[names],"rows":[[values],...]}, with each row's values in
		// key order.
		Debug.LogError (MiniJSON.Json.Serialize (output));
	}

	/// <summary>CSVパースツールでロードする Enable</summary>
	public static AppData LoadCsvData(string filePath,bool isArray=true) {
		
		string[] header = new string[]{};
		List<string[]> rowList = new List<string[]>();
		
		TextAsset csv = Resources.Load(filePath) as TextAsset;
		if(csv == null) {
			return null;
		}
		
		StringReader reader = new StringReader (csv.text);
		
		int cnt = 0;
		while (reader.Peek () > -1) {
			string line = reader.ReadLine ();
			
			string[] session;
			// The separator is chosen per line: any tab makes the whole line tab-separated,
			// otherwise it is split on commas, with no handling of quoted fields.
			if(line.Contains("\t")) {
				session = line.Split ('\t');
			} else {
				session = line.Split (',');
			}
			if(cnt == 0) {
				header = session;
			} else {
				rowList.Add(session);
			}
			cnt++;
		}
		
		AppData ret;
		if(isArray) {
			ret = TreeData.Array;
		} else {
			ret = TreeData.Map;
		}
		foreach(string[] row in rowList) {
			TreeData nd = TreeData.Map;
			
			for(int r = 0;r < row.Length;r++) {
				string val = row[r].Trim();
				// Fields are matched to the header by position, so a row with more fields than the
				// header throws IndexOutOfRangeException, while a shorter row simply leaves the
				// remaining keys unset.
				string key = header[r].Trim();
				nd[key] = val;
			}
			// In map mode rows are keyed by their first column, so duplicate first-column values
			// overwrite each other; for example, rows "1,a" and "1,b" leave only the second under
			// "1".
			string csv_key = row[0].Trim();
			nd["csv_key"] = csv_key;
			if(isArray) {
				ret[-1] = nd;
			} else {
				ret[csv_key] = nd;
			}
		}
		return ret;
	}
	
	/// <summary>CSVパースツールでロードする TreeData版 Enable</summary>
	public static TreeData LoadCsvTreeData(string filePath,bool isMap=false) {
		
		string[] header = new string[]{};
		List<string[]> rowList = new List<string[]>();
		
		AppDebug.Log("Load.CSVData:"+filePath,"Develop");
		
		TextAsset csv = Resources.Load(filePath) as TextAsset;
		
		StringReader reader = new StringReader (csv.text);
		
		int cnt = 0;
		while (reader.Peek () > -1) {
			string line = reader.ReadLine ();
			
			string[] session;
			if(line.Contains("\t")) {
				session = line.Split ('\t');
			} else {
				session = line.Split (',');
			}
			if(cnt == 0) {
				header = session;
			} else {
				rowList.Add(session);
			}
			cnt++;
		}
		
		//単数マップにする場合
		if(rowList.Count == 1 && isMap) {
			// Only exactly one data row with isMap set yields a bare map. Zero rows or several
			// rows fall through to the array form below.
			TreeData md = TreeData.Map;
			string[] row = rowList[0];
			for(int r = 0;r < row.Length;r++) {
				string val = row[r].Trim();
				string key = header[r].Trim();
				md[key] = val;
			}
			return md;
		}

		TreeData ret = TreeData.Array;
		foreach(string[] row in rowList) {
			TreeData nd = TreeData.Map;
			for(int r = 0;r < row.Length;r++) {
				string val = row[r].Trim();
				string key = header[r].Trim();
				nd[key] = val;
			}
			ret[-1] = nd;
		}
		return ret;
	}
}
