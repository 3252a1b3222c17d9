/*
 * Adds the Event page to the debug menu. Select reads the user's position in the active sugoroku
 * event into lap and mass and copies it into preLap and preMass, while DrawContents draws nothing.
 */
using UnityEngine;

namespace Syrobex
{
	//-----------------------------------------------------------
	public class DebugMenuContents_Event : DebugMenuContents
	{
		//-----------------------------------------------------------
		private ApiAccessRapper apiAccessRapper;
		/// <summary>
		/// After a Select that finds an active event, preLap and preMass hold the same values as
		/// lap and mass.
		/// </summary>
		private int preLap;
		private int preMass;
		private int lap;
		private int mass;

		//-----------------------------------------------------------
		public DebugMenuContents_Event()
		{
		}

		//-----------------------------------------------------------
		public override string	Name	{get{return "Event";}}

		//-----------------------------------------------------------
		public override void	Initialize()
		{
			Priority = 5;
		}
		
		//-----------------------------------------------------------
		public override void	Select()
		{
			// If no sugoroku event is active, all four fields keep the values they had before.
			MstEventData activeEvent = Cache.mst.GetActiveEvent(AppDefine.EVENT_TYPE.SUGOROKU_EVENT);
			if(activeEvent != null)
			{
				UserSugorokuData userSugorokuData = Cache.user.GetSugorokuData(activeEvent.eventId);
				if (userSugorokuData == null)
				{
					// Without stored user data for the event, the position defaults to lap 1 and
					// mass 0.
					lap = preLap = 1;
					mass = preMass = 0;
				}
				else
				{
					lap = preLap = userSugorokuData.lap;
					mass = preMass = userSugorokuData.mass;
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
		}
	}
	//-----------------------------------------------------------
}
