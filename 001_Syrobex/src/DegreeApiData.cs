/*
 * Builds the user's titles and decoration frames from a server response, each keyed by item id and
 * paired with master data found through Cache.mst. UpdateData replaces both dictionaries
 * wholesale. A response without "user_title" or "decoration_frame" therefore leaves that
 * collection empty instead of keeping earlier entries. Entries whose master record is missing are
 * logged and dropped. The rest are re-inserted in ascending orderNo so that enumeration follows
 * that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class DegreeApiData
{
	public DegreeApiData( AppData appData )
	{
		this.UpdateData( appData );
	}

	public Dictionary<int, UserDegree> userDegrees { get; private set; }

	public Dictionary<int, UserDegreeFrame> userDegreeFrames { get; private set; }

	public void UpdateData( AppData appData )
	{
		this.userDegrees      = new Dictionary<int, UserDegree>();
		this.userDegreeFrames = new Dictionary<int, UserDegreeFrame>();

		// ユーザー称号
		if ( appData.ContainsKey( "user_title" ) ) {
			UserDegree tmpUd;
			foreach ( AppData data in appData["user_title"].getArray ) {
				tmpUd = new UserDegree( data );
				if ( tmpUd.degreeData != null ) {
					// Add throws ArgumentException if the response lists the same item_id twice.
					this.userDegrees.Add( tmpUd.itemId, tmpUd );
				} else {
					AppDebug.Log( "称号マスタが取得できませんでした：" + tmpUd.itemId, "Develop" );
				}
			}

			// 称号のソート（orderNo）
			this.userDegrees = this.userDegrees.OrderBy( d => d.Value.degreeData.orderNo ).ToDictionary( d => d.Key, d => d.Value );
		}

		// デコレーションフレーム
		if ( appData.ContainsKey( "decoration_frame" ) ) {
			UserDegreeFrame tmpUdf;
			foreach ( AppData data in appData["decoration_frame"].getArray ) {
				tmpUdf = new UserDegreeFrame( data );
				// Like titles, entries without frame master data are skipped so the sort
				// below never dereferences null.
				if ( tmpUdf.degreeFrameData != null ) {
					this.userDegreeFrames.Add( tmpUdf.itemId, tmpUdf );
				} else {
					AppDebug.Log( "フレームマスタが取得できませんでした：" + tmpUdf.itemId, "Develop" );
				}
			}

			// フレームマスタでのソート（orderNo）
			this.userDegreeFrames = this.userDegreeFrames.OrderBy( d => d.Value.degreeFrameData.orderNo ).ToDictionary( d => d.Key, d => d.Value );
		}
	}

	#region class
	public class UserDegree
	{
		public UserDegree( AppData appData )
		{
			// Without item_id, itemId stays 0 and both master lookups are skipped. degreeData is
			// then null, so UpdateData discards the entry.
			if ( appData.ContainsKey( "item_id" ) ) {
				this.itemId       = (int)appData["item_id"];
				this.degreeData   = Cache.mst.GetDegreeData( this.itemId );
				this.itemData = Cache.mst.GetItemData( this.itemId );
			}

			if ( appData.ContainsKey( "param_int" ) ) {
				this.paramInt = (int)appData["param_int"];
			}

			if ( appData.ContainsKey( "param_str" ) ) {
				this.paramStr = (string)appData["param_str"];
			}

			if ( appData.ContainsKey( "created_at" ) ) {
				// DateTime.Parse uses the current culture and throws FormatException on text it
				// cannot read.
				this.createdAt = DateTime.Parse( (string)appData["created_at"] );
			}
		}

		public int itemId { get; private set; }

		public int paramInt { get; private set; }

		public string paramStr { get; private set; }

		public DateTime createdAt { get; private set; }

		public MstDegreeData degreeData { get; private set; }

		public MstItemData itemData { get; private set; }
	}

	public class UserDegreeFrame
	{
		public UserDegreeFrame( AppData appData )
		{
			// As with titles, a missing item_id leaves degreeFrameData null, and UpdateData skips
			// the entry.
			if ( appData.ContainsKey( "item_id" ) ) {
				this.itemId          = (int)appData["item_id"];
				this.degreeFrameData = Cache.mst.GetDegreeFrameData( this.itemId );
				this.itemData        = Cache.mst.GetItemData( this.itemId );
			}

			if ( appData.ContainsKey( "created_at" ) ) {
				this.createdAt = DateTime.Parse( (string)appData["created_at"] );
			}
		}

		public int itemId { get; private set; }

		public DateTime createdAt { get; private set; }

		public MstDegreeFrameData degreeFrameData { get; private set; }

		public MstItemData itemData { get; private set; }
	}
	#endregion
}
