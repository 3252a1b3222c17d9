/*
 * Adds the Drama page to the debug menu, where one button clears the two drama bulk-download flags
 * kept in the user key-value store.
 */
using UnityEngine;

namespace Syrobex
{
	//-----------------------------------------------------------
	public class DebugMenuContents_Drama : DebugMenuContents
	{

		//-----------------------------------------------------------
		public DebugMenuContents_Drama()
		{
		}

		//-----------------------------------------------------------
		public override string	Name	{get{return "Drama";}}

		//-----------------------------------------------------------
		public override void	Initialize()
		{
			Priority = 4;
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
			if (GUILayout.Button("ドラマの一括DLフラグを削除"))
			{
				// Both flags are cleared together, so the store records the bulk download as
				// neither shown nor done.
				AppKvsManager.user.isDramaDownloadShow = false;
				AppKvsManager.user.isDramaDownloaded = false;
			}
		}
	}
	//-----------------------------------------------------------
}
