/*
 * Adds the Live page to the debug menu, with DrawContents drawing nothing. RequestChangeAP sends
 * the new AP value to the tools/ap/change endpoint, using one wrapper that it creates lazily and
 * then reuses. CheckLiveFeverDensityCoroutine goes through the always-shown lives and checks one
 * score at a time.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Syrobex
{
	//-----------------------------------------------------------
	public class DebugMenuContents_Live : DebugMenuContents
	{
		//-----------------------------------------------------------
		private int apValue;
		private ApiAccessRapper apiAccessRapper;
		/// <summary>
		/// Both flags start as true.
		/// </summary>
		private bool isLiveChara = true;
		private bool isLiveCharaAnimation = true;

		//-----------------------------------------------------------
		public DebugMenuContents_Live()
		{
		}

		//-----------------------------------------------------------
		public override string	Name	{get{return "Live";}}

		//-----------------------------------------------------------
		public override void	Initialize()
		{
			Priority = 2;
		}

		//-----------------------------------------------------------
		public override void	Select()
		{
		}

		//-----------------------------------------------------------
		public override void	DrawHeader()
		{
		}

		//-----------------------------------------------------------
		public override void	DrawContents(Rect area)
		{

		}

		//-----------------------------------------------------------
		private void RequestChangeAP(int value)
		{
			IDictionary<object, object> dictionary;
			Dictionary<object,object> dictionary2 = new Dictionary<object, object>();
			// The value is sent under after_value.
			dictionary2.Add("after_value",value);
			dictionary = dictionary2;

			// The wrapper is created on the first request and reused for every later one.
			if(apiAccessRapper == null)
			{
				apiAccessRapper = new ApiAccessRapper();
			}
			apiAccessRapper.RequestApiAccess("tools/ap/change", dictionary, this.ResponseSuccessChangeAP);
		}

		//-----------------------------------------------------------
		private void ResponseSuccessChangeAP(ServerAccess access,AppData data)
		{
			 
		}

		//-----------------------------------------------------------
		// 飛び飛びになっているフィーバー譜面密度を取得.
		//-----------------------------------------------------------
		private System.Collections.IEnumerator CheckLiveFeverDensityCoroutine()
		{
			DebugLiveNoteJson liveCheck = new DebugLiveNoteJson();
			// Only lives with isShowAlways set are checked; the rest are skipped.
			foreach( MstLiveData live in  Cache.mst.live.Values )
			{
				if(live.isShowAlways == true)
				{
					bool isGet = false;
					// The coroutine yields each frame until the completion callback sets isGet, so
					// the next live's check starts only after the current one reports back.
					liveCheck.CheckMusicScore(live, ()=>{isGet = true;} );
					while(!isGet)
					{
						yield return null;
					}
				}
			}
		}
	}
	//-----------------------------------------------------------
}
