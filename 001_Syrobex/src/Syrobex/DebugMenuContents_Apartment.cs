/*
 * Provides the Apartment page of the debug menu. The page lists residents and can run a chosen AI
 * action as a skit command on the ticked residents. It also holds apartment-wide tools for wishes,
 * arrangement save and load, and contact-count resets. Select copies the manager's residents into
 * charaList as Data wrappers, and DrawContents edits their flag and isRoom toggles in place, so
 * the ticks persist from one frame to the next. dicCommand is built once by LoadCommand from the
 * ResidentSetting asset. A resident's Status button sets selResident, which switches DrawContents
 * to a read-only detail view until Back clears it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Syrobex
{
	//-----------------------------------------------------------
	public class DebugMenuContents_Apartment : DebugMenuContents
	{
		/// <summary>
		/// Pairs one payload with two toggle states; resident entries use flag to mark a target and
		/// isRoom to mark the room source, while command entries use flag only, as the selection
		/// mark.
		/// </summary>
		private class Data
		{
			/// <summary>
			/// Holds a Resident in charaList entries and a ResidentSetting.AIAction in dicCommand
			/// entries, and readers cast it to the matching type.
			/// </summary>
			public object param;
			public bool flag;
			public bool isRoom;

			public Data(object _param,bool _flag,bool _room)
			{
				param = _param;
				flag = _flag;
				isRoom = _room;
			}
		}
		//-----------------------------------------------------------
		Vector2[] scrolls = new Vector2[3];
		/// <summary>
		/// Stays empty until Select runs, and each call to Select rebuilds it with every toggle
		/// reset to off.
		/// </summary>
		List<Data> charaList = new List<Data>();
		/// <summary>
		/// Keyed by action name; stays null while ResidentSetting is not loaded, and once
		/// LoadCommand builds it, it is never rebuilt.
		/// </summary>
		Dictionary<string,Data> dicCommand;
		/// <summary>
		/// Points at the command entry ticked most recently; ticking another entry clears the
		/// previous entry's flag, so the list behaves like radio buttons.
		/// </summary>
		Data selCommand = null;

		/// <summary>
		/// When not null, DrawContents shows this resident's status instead of the list and tools.
		/// </summary>
		Resident selResident = null;


		const int	MAX_SAVE_SLOT = 3;
		/// <summary>
		/// Set by the slot buttons to a value from 0 to MAX_SAVE_SLOT-1 and passed to the
		/// arrangement save and load calls.
		/// </summary>
		int saveSlot = 0;

		//-----------------------------------------------------------
		public DebugMenuContents_Apartment()
		{
		}

		//-----------------------------------------------------------
		public override string	Name	{get{return "Apartment";}}

		//-----------------------------------------------------------
		public override void	Initialize()
		{
			Priority = 1;
			// Returns without work if the asset is not loaded yet; DrawContents calls it again
			// every frame, so the command list appears once loading finishes.
			LoadCommand();

			for(int i = 0;i < 3;i++)
			{
				scrolls[i] = Vector2.zero;
			}
		}

		//-----------------------------------------------------------
		public override void	Select()
		{
			charaList.Clear();

			if( null != ContentsBehaviour<ApartmentManager>.Instance )
			{
				// Every resident starts unticked and not marked as the room source.
				List<Resident> list = ContentsBehaviour<ApartmentManager>.Instance.GetResidentList(0,true);	// Residentの取得.

				foreach(Resident resident in list)
				{
					charaList.Add( new Data(resident,false,false) );
				}
			}
		}

		//-----------------------------------------------------------
		public override void	DrawHeader()
		{
		}

		//-----------------------------------------------------------
		public override void	DrawContents(Rect area)
		{
			GUIStyle style = new GUIStyle(GUI.skin.box);

			if( selResident == null )
			{
				GUILayout.BeginHorizontal();
				GUILayout.Label("Name",GUILayout.Width(100));
				GUILayout.Label("State",GUILayout.Width(100));
				GUILayout.Label("Motion",GUILayout.Width(100));
				GUILayout.EndHorizontal();

				scrolls[0] = GUILayout.BeginScrollView(scrolls[0],style,GUILayout.Height(80));
				{
					foreach(Data data in charaList)
					{
						Resident chara = data.param as Resident;
						if( chara != null )
						{
							GUILayout.BeginHorizontal();

							MstCharaData mst = Cache.mst.GetCharaData(chara.charaId);
							if( mst != null )
							{
								// Both toggles are drawn only when master data exists for the
								// chara, so a resident without master data can't be ticked as a
								// target or a room source.
								data.flag = GUILayout.Toggle(data.flag,mst.charaName,GUILayout.Width(100));
								data.isRoom = GUILayout.Toggle(data.isRoom,string.Empty,GUILayout.Width(100));
							}
							GUILayout.Label(chara.State,GUILayout.Width(100));
							GUILayout.Label(chara.Motion,GUILayout.Width(100));
							if( GUILayout.Button("Status") )
							{
								selResident = chara;
							}
							GUILayout.EndHorizontal();
						}
					}
				}
				GUILayout.EndScrollView();

				// コマンド実行部分.
				GUILayout.BeginHorizontal();
				scrolls[1] = GUILayout.BeginScrollView(scrolls[1],style,GUILayout.Height(80));
				// Cheap after the first successful build, because LoadCommand only fills
				// dicCommand while it is null.
				LoadCommand();
				if(dicCommand != null)
				{
					foreach(KeyValuePair<string,Data> pair in dicCommand)
					{
						ResidentSetting.AIAction action = pair.Value.param as ResidentSetting.AIAction;

						pair.Value.flag = GUILayout.Toggle(pair.Value.flag,action.name);

						if(pair.Value.flag)
						{
							// Example: with A selected, ticking B sets A.flag to false and makes B
							// the selCommand, so at most one toggle stays on after the next frame.
							if(	selCommand != null && pair.Value != selCommand )
							{
								selCommand.flag = false;
							}
							selCommand = pair.Value;
						}
					}
				}
				GUILayout.EndScrollView();

				// The background colour is saved here and restored after the row, so the red tint
				// set for Run stays on Run and doesn't spread to later controls.
				Color save = GUI.backgroundColor;
				GUIStyleState state = new GUIStyleState();
				state.background = Texture2D.whiteTexture;

				{
					GUIStyle styleButton = new GUIStyle(GUI.skin.box);

					GUI.backgroundColor = Color.red;
					styleButton.active = state;

					// Run does nothing until a command has been ticked, because selCommand is
					// still null.
					if(GUILayout.Button("Run",styleButton,GUILayout.Height(80)) && selCommand != null )
					{
						ResidentSetting.AIAction action = (ResidentSetting.AIAction)selCommand.param;

						// 部屋のみに起動するコマンドの場合は最初に部屋から処理する.
						ApartmentRoomView room = null;
						// The first resident in list order with isRoom ticked supplies the room
						// from its livingRoomNo. If none is ticked, room stays null and is passed
						// as null.
						foreach(Data data in charaList)
						{
							if( data.isRoom )
							{
								Resident resident = data.param as Resident;
								if(resident != null)
								{
									room = ApartmentManager.GetRoom(resident.livingRoomNo);
									break;
								}
							}
						}

						foreach(Data data in charaList)
						{
							if(	data.flag )
							{
								Resident chara = data.param as Resident;
								if( chara != null )
								{
									// Each ticked resident gets its own command with the arguments
									// resident, room and action.state. Example: with A and B
									// ticked, two commands are built and both skits are started.
									chara.skit.AddCommand( SkitCommandFactory.CreateCommand( action.command,new object[]{chara,room,action.state}));
									chara.SkitRun();
								}
							}
						}
					}
				}

				GUILayout.EndHorizontal();
				GUI.backgroundColor = save;

				// アパートメント全体.
				if(null != ContentsBehaviour<ApartmentManager>.Instance)
				{
					scrolls[2] = GUILayout.BeginScrollView(scrolls[2],style);
					GUILayout.BeginHorizontal();
					// Applies only to residents ticked in the list above.
					if(GUILayout.Button("Start Wish"))
					{
						foreach(Data data in charaList)
						{
							if(	data.flag )
							{
								Resident chara = data.param as Resident;
								if(chara != null)
								{
									chara.Wish(true);
								}
							}
						}
					}

					if(GUILayout.Button("Reset Wish"))
					{
						// Fetches a fresh list from the manager, so the reset reaches every
						// resident whether or not it is ticked, including residents added since
						// Select.
						List<Resident> list = ContentsBehaviour<ApartmentManager>.Instance.GetResidentList(0,true);	// Residentの取得.
						foreach(Resident resident in list)
						{
							resident.ResetWish();
						}
					}
					// Written straight to the manager on every frame, so the toggle always shows
					// the manager's current value.
					ContentsBehaviour<ApartmentManager>.Instance.reversal = GUILayout.Toggle(ContentsBehaviour<ApartmentManager>.Instance.reversal,"Reversal");
					GUILayout.EndHorizontal();

					GUILayout.BeginHorizontal();
					for(int i = 0;i < MAX_SAVE_SLOT;i++)
					{
						if( GUILayout.Button(i.ToString(),GUILayout.Width(30.0f)) )
						{
							saveSlot = i;
						}
					}
					// The label shows the selected slot. Example: after pressing 2, the buttons
					// read "Save Apartment 2" and "Load Apartment 2".
					if(GUILayout.Button("Save Apartment "+(saveSlot)))
					{
						ApartmentManager.SaveArrangement(saveSlot);
					}
					if(GUILayout.Button("Load Apartment "+(saveSlot)))
					{
						ApartmentManager.LoadArrangement(saveSlot);
					}
					GUILayout.EndHorizontal();

					GUILayout.BeginHorizontal();
					if( GUILayout.Button("Reset Contact Count") )
					{
						// Gathers the charaIds of the ticked residents. No request is sent when
						// none are ticked, and the message modal opens only from the success
						// callback.
						List<int> listCharaId = new List<int>();
						foreach(Data data in charaList)
						{
							if(	data.flag )
							{
								Resident chara = data.param as Resident;
								if(chara != null)
								{
									listCharaId.Add(chara.charaId);
								}
							}
						} 

						if( listCharaId.Count > 0 )
						{
							ApiAccessRapper rapper2 = new ApiAccessRapper();
							IDictionary<object, object> dictionary;
							Dictionary<object,object> dictionary2 = new Dictionary<object, object>();
							dictionary2.Add("chara_ids",listCharaId);
							dictionary = dictionary2;
							rapper2.RequestApiAccess("tools/chara/resetcontactcount", dictionary
								, delegate(ServerAccess access, AppData obj)
								{
									ModalMonoManager.OpenMessageModal(string.Empty,"タップで親密度上昇した回数をリセットしました。",BTN_TYPE.CLOSE,null,new BtnOption("閉じる",1,null),TextAnchor.MiddleCenter);
								}
							);

						}
					}
					if( GUILayout.Button("All Reset Contact Count") )
					{
						ApiAccessRapper rapper = new ApiAccessRapper();
						// Sends the same endpoint with no parameters at all, instead of a
						// chara_ids list.
						rapper.RequestApiAccess("tools/chara/resetcontactcount", null
							, delegate(ServerAccess access, AppData obj)
							{
								ModalMonoManager.OpenMessageModal(string.Empty,"タップで親密度上昇した回数をリセットしました。",BTN_TYPE.CLOSE,null,new BtnOption("閉じる",1,null),TextAnchor.MiddleCenter);
							}
						);
					}
					GUILayout.EndHorizontal();
					GUILayout.EndScrollView();
				}
			}
			else
			{
				if(GUILayout.Button("Back"))
				{
					selResident = null;
				}
				// Checked again because Back may have cleared selResident earlier in this same
				// frame.
				if(selResident != null)
				{
					UserCharaData data_ =selResident.myData;
					if(data_ != null)
					{
						// Shares scrolls[2] with the apartment-wide panel, so the scroll offset
						// carries over between the two views.
						scrolls[2] = GUILayout.BeginScrollView(scrolls[2],style);
						GUILayout.Label(string.Format("ID: {0} {1}",data_.charaId,data_.charaName));
						GUILayout.Label("Rank " + data_.charaRank);
						GUILayout.Label(string.Format("Intimacy  {0}/{1}",data_.intimacy,data_.maxIntimacy));
						GUILayout.Label("Living Room " + data_.livingRoomNo);
						GUILayout.Label("Stay Room " + data_.stayRoomNo);
						// The upper limit comes from master data, not from the resident's own
						// record.
						GUILayout.Label(string.Format("Wish Count  {0}/{1}",data_.wishCount,Cache.mst.WishCountMax));
						GUILayout.Label(string.Format("AP {0}/{1}",data_.ap,data_.maxAp));
						GUILayout.Label("Gritter Collect Count " + data_.glitterCollectCount);
						GUILayout.Label("Gritter Collect Last Count " + data_.glitterCollectCountLast);
						GUILayout.Label("Physical Contact Count " + data_.physicalContactCount);
						GUILayout.EndScrollView();
					}
				}
			}

		}

		//-----------------------------------------------------------
		private void	LoadCommand()
		{
			// While the asset is not loaded it leaves dicCommand null, so DrawContents skips the
			// command list. The first build collects every action of every AIData entry, and for
			// duplicate names only the first action met is kept.
			if( ! SyrobexScriptableObject<ResidentSetting>.IsLoaded )
			{
				return;
			}

			if(dicCommand == null)
			{
				dicCommand = new Dictionary<string,Data>();
				foreach(ResidentSetting.AIData data in SyrobexScriptableObject<ResidentSetting>.Instance.dataArray)
				{
					foreach(ResidentSetting.AIAction action in data.actions)
					{
						if(	! dicCommand.ContainsKey(action.name) )
						{
							dicCommand.Add(action.name,new Data(action,false,false));
						}
					}
				}
			}
		}

	}
	//-----------------------------------------------------------
}
