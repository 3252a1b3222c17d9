/*
 * Turns scenario text in comma- or tab-separated form into TreeData. ParseRows splits the text
 * into rows of raw cells, handling quotes and line endings. ConvertCSVToTreeData then uses the
 * first row as column names and builds one map per later row.
 */
using System.Collections.Generic;
using System.Text;

/// <summary>
/// ADV のユーティリティ
/// </summary>
public static class AdvUtil
{
	/// <summary>
	/// シナリオファイル（1行目が列名の CSV）を TreeData にする。1行が列名をキーにした Map。
	/// "..." で囲んだ値はカンマ・改行を含められ、"" が " になる。タブを含む行はタブ区切り。
	/// 空の値はキーを作らない（未設定の列）。
	/// isArray が false で行が1つだけのときはその Map を、それ以外は Map の Array を返す。
	/// </summary>
	public static TreeData ConvertCSVToTreeData(string csv, bool isArray = true)
	{
		List<List<string>> rows = ParseRows(csv ?? string.Empty);
		TreeData ret = TreeData.Array;
		// Starts at 1 because row 0 holds the column names; cells beyond the header's width are
		// dropped.
		for (int i = 1; i < rows.Count; i++)
		{
			TreeData row = TreeData.Map;
			for (int c = 0; c < rows[i].Count && c < rows[0].Count; c++)
			{
				string key = rows[0][c].Trim();
				string val = rows[i][c].Trim();
				if (key.Length > 0 && val.Length > 0)
				{
					row[key] = new TreeData(val);
				}
			}
			if (!isArray && rows.Count == 2)
			{
				return row;
			}
			ret[-1] = row;
		}
		return ret;
	}

	static List<List<string>> ParseRows(string csv)
	{
		var rows = new List<List<string>>();
		var row = new List<string>();
		var cell = new StringBuilder();
		bool quoted = false;
		bool empty = true;	// 今の行に何もない
		char sep = ',';
		for (int i = 0; i < csv.Length; i++)
		{
			char ch = csv[i];
			if (empty && !quoted)
			{
				// 行の区切り文字は行ごとに決める
				int end = csv.IndexOf('\n', i);
				// The separator is chosen per line: a tab anywhere before the next newline makes
				// the row tab-separated, otherwise it is comma-separated.
				sep = csv.Substring(i, (end < 0 ? csv.Length : end) - i).Contains("\t") ? '\t' : ',';
			}
			if (quoted)
			{
				if (ch == '"' && i + 1 < csv.Length && csv[i + 1] == '"') { cell.Append('"'); i++; }
				else if (ch == '"') quoted = false;
				else cell.Append(ch);
				continue;
			}
			empty = false;
			// A quote opens a quoted cell only at the start of a cell; anywhere else it is kept as
			// text.
			if (ch == '"' && cell.Length == 0) quoted = true;
			else if (ch == sep) { row.Add(cell.ToString()); cell.Length = 0; }
			else if (ch == '\n' || ch == '\r')
			{
				// A CR followed by LF is consumed as a single line break.
				if (ch == '\r' && i + 1 < csv.Length && csv[i + 1] == '\n') i++;
				row.Add(cell.ToString());
				cell.Length = 0;
				if (row.Count > 1 || row[0].Length > 0) rows.Add(row);	// 空行は飛ばす
				row = new List<string>();
				empty = true;
			}
			else cell.Append(ch);
		}
		row.Add(cell.ToString());
		// The last line needs no trailing newline; it is added here under the same rule that skips
		// empty lines.
		if (row.Count > 1 || row[0].Length > 0) rows.Add(row);
		return rows;
	}
}
