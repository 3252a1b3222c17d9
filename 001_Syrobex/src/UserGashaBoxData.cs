/*
 * Holds a user's box gacha state: the current box, the draw and remaining counts, and a draw count
 * for each lineup entry. UpdateData reads the box fields and picks the master box for gashaId and
 * boxNo from Cache.mst. It rebuilds the lineup from master data unless the same box comes back
 * with drawn entries, then applies the server's draw counts. lineUpList turns the dictionary
 * values into a cached list.
 */
using System;
using System.Collections.Generic;

public class UserGashaBoxData : BaseUserData
{
    public int gashaId;
    public int boxNo;
    public int drawCount;
    public bool isEnableReset;
    public int remainCount;

    public MstGashaBoxData gashaBoxData;
    public Dictionary<int, UserGashaBoxLineUpData> dicContentsInfo = new Dictionary<int, UserGashaBoxLineUpData>();

    List<UserGashaBoxLineUpData> _lineupList = new List<UserGashaBoxLineUpData>();

    public UserGashaBoxData(AppData appData)
    {
        UpdateData(appData);
    }



    /// <summary>
    /// ガシャボックスラインナップリスト
    /// </summary>
    /// <value>The line up list.</value>
    public List<UserGashaBoxLineUpData> lineUpList
    {
        get
        {
			// UpdateData empties _lineupList whenever it rebuilds the dictionary, so the next read
			// refills it. Draw-count changes need no rebuild, because the list and the dictionary
			// share the same entry objects.
			if (this._lineupList.Count != this.dicContentsInfo.Count) {

				this._lineupList = new List<UserGashaBoxLineUpData>(this.dicContentsInfo.Count);

				foreach (var data in this.dicContentsInfo.Values) {
					this._lineupList.Add (data);
				}
			}
            return this._lineupList;
        }
    }

    /// <summary>
    /// ガシャの総数(消化済み含む)
    /// </summary>
    /// <value>The total count.</value>
    public int totalCount
    {
        get
        {
            // For example, 4 drawn and 6 remaining give a total of 10.
            return this.drawCount + this.remainCount;
        }
    }

    public override void UpdateData(AppData appData)
    {
        appData.GetData("gacha_id", (val) => this.gashaId = (int)val);
        appData.GetData("box_no", (val) => this.boxNo = (int)val);
        appData.GetData("draw_count", (val) => this.drawCount = (int)val);
        appData.GetData("is_enable_reset", (val) => this.isEnableReset = (bool)val);
        appData.GetData("remain_count", (val) => this.remainCount = (int)val);

		bool isNew = true;
		// boxNo counts from 1. A number past the last box is clamped to it, so with 3 boxes, boxNo
		// 5 uses index 2.
		int boxIndex = this.boxNo - 1;

		var boxList = Cache.mst.GetGashaBoxList( gashaId );
		if (boxIndex >= boxList.Count)
		{
			boxIndex = boxList.Count - 1;
		}

		int lineupCount = 0;
		if (appData.ContainsKey("drawn_array"))
		{
			lineupCount = appData["drawn_array"].Count.Value;
		}

		if (null == this.gashaBoxData) {
			this.gashaBoxData = boxList [boxIndex];
		} else {
			// The current lineup is kept only for the same gacha and box when the server also sent
			// drawn entries. Any other update starts it fresh.
			if ( this.gashaId == this.gashaBoxData.gashaId && (boxIndex+1) == this.gashaBoxData.boxNo && 0 < lineupCount)
			{
				isNew = false;
			}
			this.gashaBoxData = boxList[boxIndex];
		}

		if (isNew && null != this.gashaBoxData) {
			this._lineupList.Clear ();
			this.dicContentsInfo.Clear();
			var lineUpList = Cache.mst.GetGashaBoxLineUpData (this.gashaBoxData.lineupId);
            // ラインナップを初期化
            foreach (var lineup in lineUpList) {
                // If master data repeats a lineupNo, only the first entry is kept.
                if (!this.dicContentsInfo.ContainsKey (lineup.lineupNo)) {
                    this.dicContentsInfo.Add (lineup.lineupNo, new UserGashaBoxLineUpData (lineup));
                }
            }
		}

		if (0 < lineupCount)
		{
			foreach (AppData data in appData["drawn_array"])
			{
				int lineupNo = (int)(data["lineup_no"]);
				int drawCount = (int)(data["draw_count"]);

				// Drawn entries whose lineupNo is not in the lineup are ignored.
				if (this.dicContentsInfo.ContainsKey(lineupNo))
				{
					this.dicContentsInfo[lineupNo].UpdateData(drawCount);
				}
			}
		}
    }
}
