/*
 * Adds the Gasha page to the debug menu. Select replaces openGashaList with a new empty list, and
 * DrawContents draws nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Syrobex
{
	//-----------------------------------------------------------
	public class DebugMenuContents_Gasha : DebugMenuContents
	{
		//-----------------------------------------------------------
		private Vector2 m_ScrollPosLogDetail = Vector2.zero;// ﾛｸ内容表示領域のｽｸﾛｰﾙ位置

		//開催中のガシャIDリスト
		private List<MstGashaData> openGashaList = new List<MstGashaData>();

		//-----------------------------------------------------------
		public DebugMenuContents_Gasha()
		{
		}

		//-----------------------------------------------------------
		public override string	Name	{get{return "Gasha";}}

		//-----------------------------------------------------------
		public override void	Initialize()
		{
			Priority = 5;
		}

		//-----------------------------------------------------------
		public override void	Select()
		{
			// A new list is created on each selection rather than clearing the old one, so nothing
			// from an earlier selection carries over.
			openGashaList = new List<MstGashaData>();
		}

		//-----------------------------------------------------------
		public override void	DrawHeader()
		{
		}

		//-----------------------------------------------------------
		public override void	DrawContents(Rect area)
		{
		}
	}
	//-----------------------------------------------------------
}
