/*
 * Draws the App page of the debug menu: IDs read from the keychain, a server switch button, an
 * hour picker for the game clock, and a scroll area of reset and maintenance buttons. The IDs,
 * server type and current hour are read again on each draw, so they follow changes made elsewhere.
 * Buttons that open a debug modal hide the debug menu after opening it. The tutorial skip reboots
 * the app from its server success callback.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Syrobex
{
	//-----------------------------------------------------------
	public class DebugMenuContents_App : DebugMenuContents
	{
		//-----------------------------------------------------------
		Vector2[] scrolls = new Vector2[1];

		/// <summary>
		/// Sets how many entries of scrolls Initialize resets, and matches that array's length.
		/// </summary>
		const int MAX_SCROLL = 1;


		//-----------------------------------------------------------
		public DebugMenuContents_App()
		{
		}

		//-----------------------------------------------------------
		public override string	Name	{get{return "App";}}

		//-----------------------------------------------------------
		public override void	Initialize()
		{
			Priority = 0;

			for(int i = 0;i < MAX_SCROLL;i++)
			{
				scrolls[i] = Vector2.zero;
			}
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
			GUIStyle style = new GUIStyle(GUI.skin.box);

			string uuid = KeyChainAccess.BindGetKeyChainUser(APP_CONFIG.SECURITY.KEY_UUID);
			string usercode = KeyChainAccess.BindGetKeyChainUser(APP_CONFIG.SECURITY.KEY_USERCODE);
			string userid = KeyChainAccess.BindGetKeyChainUser(APP_CONFIG.SECURITY.KEY_USERID);

			GUILayout.BeginHorizontal();
			GUILayout.Box("App Version: "+ApplicationSetting.DevelopmentVersion);
			GUILayout.Box("User ID: "+userid);
			GUILayout.Box("User Code: "+usercode);
			GUILayout.EndHorizontal();

			GUILayout.Box("UUID: "+uuid);

			string strLabel = "SERVER: "+Access.serverPathSetting.serverType.ToString();
			if(	GUILayout.Button(strLabel) )
			{
				// The modal is opened first and the debug menu is hidden after it, so the menu
				// doesn't cover the server switch screen.
				ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Debug/DebugSwitchServerModal"));
				DebugMenu.ChangeVisible(false, false);
			}

			if( null != ContentsBehaviour<GameTimeManager>.Instance )
			{
				GUILayout.BeginHorizontal();
				GUILayout.Label("Change Game Time "+ContentsBehaviour<GameTimeManager>.Instance.hour);

				if(GUILayout.Button("Next"))
				{
					// The bool picks the direction, with true for the next hour and false for the
					// previous one; the int overload below jumps straight to an hour.
					ContentsBehaviour<GameTimeManager>.Instance.ChageGameTime(true);
				}

				if(GUILayout.Button("Back"))
				{
					ContentsBehaviour<GameTimeManager>.Instance.ChageGameTime(false);
				}
				GUILayout.EndHorizontal();

				// Lays out 24 hour buttons in maxLine rows of max/maxLine = 12. A row opens when
				// i%12 is 0 (i = 0 and 12) and closes when i%12 is 11 (i = 11 and 23), so every
				// Begin has a matching End.
				int max = 24;
				int maxLine = 2;
				Color save = GUI.color;
				for(int i = 0;i < max;i++)
				{
					// Only the button for the current hour is tinted red, and GUI.color is
					// restored after the loop so later controls keep the saved colour.
					if( i == ContentsBehaviour<GameTimeManager>.Instance.hour )
					{
						GUI.color = Color.red;
					}
					else
					{
						GUI.color = save;
					}
					if(0 == i%(max/maxLine))
					{
						GUILayout.BeginHorizontal();
					}
					if(GUILayout.Button(i.ToString(),GUILayout.Width(30.0f)))
					{
						ContentsBehaviour<GameTimeManager>.Instance.ChageGameTime(i);
					}
					if( (max/maxLine)-1 == i%(max/maxLine) )
					{
						GUILayout.EndHorizontal();
					}
				}
				GUI.color = save;
			}

			//-----------------------------------
			scrolls[0] = GUILayout.BeginScrollView(scrolls[0],style);

			GUILayout.BeginHorizontal();
			if( GUILayout.Button("OpenMenu") )
			{
				ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Debug/DebugMenuModal"));
				DebugMenu.ChangeVisible(false, false);
			}

			// The skip button is shown only while the tutorial is active.
			if (TutorialManager.isTutorial)
			{
				if( GUILayout.Button("SkipTuto") )
				{
					ApiAccessRapper rapper = new ApiAccessRapper();
					rapper.RequestApiAccess("tools/tutorial/complete", null, 
						delegate(ServerAccess _access, AppData _data) {
							// On success the local music break data is reset and the ads side is
							// told the tutorial is complete, before the menu is hidden and the app
							// reboots.
							MusicBreakData.instance.Reset();
							AdvertisementManager.SetTutorialComplete();

							DebugMenu.ChangeVisible(false, false);
							
							AppManager.Reboot(string.Empty, null);
						});
				}
			}
			GUILayout.EndHorizontal();

			if( GUILayout.Button("強制データ更新") )
			{
				ResourceDataPack.instance.ResetResourceDataPack();
			}
			GUILayout.BeginHorizontal();
			if ( GUILayout.Button("実績・ｱｲﾃﾑｼｮｯﾌﾟ確認時刻をリセット") ) 
			{
				// Sets both check times back to DateTime.MinValue, replaces the checked shop id
				// list with an empty one and removes the limited achievement banner data.
				AppKvsManager.user.lastCheckedJewelShop = System.DateTime.MinValue;
				AppKvsManager.user.checkedJewelShopIdList = new List<int>();
				AppKvsManager.user.lastCheckedLimitedAchievement = System.DateTime.MinValue;
				AppKvsManager.user.RemoveAchievementLimitedBannerData();
			}
			if ( GUILayout.Button("選択誕生月をリセット") ) 
			{
				AppKvsManager.user.jewelMonth = 0;
			}
			GUILayout.EndHorizontal();
			if ( GUILayout.Button("強制リソース更新") ) 
			{
				// Resets both the master version and the resource version.
				ResourceDataPack.instance.ResetMasterVersion();
				ResourceDataPack.instance.ResetResourceVersion();
			}
			GUILayout.BeginHorizontal();
			if ( GUILayout.Button("ｻﾌﾞﾁｭｰﾄをﾘｾｯﾄ") ) 
			{
				AppKvsManager.user.ResetPanelLooked();
			}
			if ( GUILayout.Button("ｻﾌﾞﾁｭｰﾄのﾊﾞｰｼﾞｮﾝをﾘｾｯﾄ") ) 
			{
				AppKvsManager.user.ResetPanelLookedVersion();
			}
			GUILayout.EndHorizontal();

			if( GUILayout.Button("Reset Memory") )
			{
				// Unity frees the loaded assets that nothing references any more.
				Resources.UnloadUnusedAssets();
			}

			GUILayout.BeginHorizontal();
			// The toast buttons appear only when the current scene is an AppScene, and the empty
			// horizontal group is still opened and closed so the layout stays paired.
			AppScene scene = AppSceneManager.CurrentScene<AppScene>();
			if(null != scene)
			{
				if( GUILayout.Button("Toast Regist") )
				{
					scene.ToastRegist("Toast Debug Display");
				}
				if( GUILayout.Button("Toast Show") )
				{
					scene.ToastShow();
				}
			}
			GUILayout.EndHorizontal();

			GUILayout.EndScrollView();

		}

	}
	//-----------------------------------------------------------
}
