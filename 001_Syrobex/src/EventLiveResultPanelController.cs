/*
 * Shows the live result screen for an event and picks a result sub-view by the event type of the
 * result's event id. ViewActionInstantiate hides the event page's switchable objects, reads the
 * arguments and sets the map spot background. It then either loads the view prefab or refreshes
 * the view it already holds. Live item and raid events share the liveItemView field but load
 * different prefabs, while growth events use their own view. doAction is pointed at the chosen
 * view's tap handler, and the full-screen button forwards every tap to it. Later appearances call
 * ViewWillApper again on the matching view.
 */
using UnityEngine;
using System;

public class EventLiveResultPanelController : PanelController
{
	private EventLiveResultLiveItemView liveItemView = null;
	private EventLiveResultGrowthView growthView = null;
	[DisplayName("TapScreen")][SerializeField] private ButtonComponent screenButton = null;

	/// <summary>
	/// Resolved from the page manager on first use and then cached for the panel's lifetime.
	/// </summary>
	private EventPageController _page = null;
	private EventPageController page
	{
		get
		{
			if (null == _page)
			{
				_page = Syrobex.PageManager.GetCurrentPage<EventPageController>();
			}
			return _page;
		}
	}

	private MstEventData mstEventData = null;
	private Action doAction = null;

	private void Awake()
	{
		// Registered in Awake, before any view exists; until doAction is set, a tap does nothing.
		screenButton.SetBtnInit( OnTapScreen );
	}
	//------------------------------------------------------------
	protected override void Update(){
	}
	//------------------------------------------------------------
	protected override void ViewActionInstantiate(){
		// Hides the objects in the event page's dispChangeList so they do not show behind the
		// result panel.
		if(null != page)
			page.SetActive( false );

		UserUnitData unitData   = GetArgument<UserUnitData>();
		LiveResultApiData resultApiData = GetArgument<LiveResultApiData>();
		MstLiveData liveData = GetArgument<MstLiveData>();
		MstMapSpotData mapSpotData = GetArgument<MstMapSpotData>();
        ContentsBehaviour<Syrobex.PageManager>.Instance.SetBackGroundImage(mapSpotData.MusicBGImageResource);

		mstEventData = Cache.mst.GetEventData( resultApiData.eventId );

		// Event types other than the three handled below leave doAction unset, so taps are
		// ignored.
		if( mstEventData.eventType == AppDefine.EVENT_TYPE.LIVE_ITEM_EVENT ){
			if (null == liveItemView)
			{
				// doAction is assigned only inside the load callback, so a tap that arrives before
				// the callback runs still reaches the previous doAction.
				PrefabBehaviour.Load<EventLiveResultLiveItemView>("Prefabs/Event/Pages/EventLiveResultLiveItemView", transform, (_view) =>
				{
					liveItemView = _view;
					liveItemView.ViewWillApper();
					liveItemView.SetData( liveData, unitData, resultApiData );
					doAction = liveItemView.OnTapScreen;
				});
			}else{
				liveItemView.SetData( liveData, unitData, resultApiData );
				doAction = liveItemView.OnTapScreen;
			}
			
		}else if( mstEventData.eventType == AppDefine.EVENT_TYPE.GROWTH_EVENT ){

			if (null == growthView)
			{
				PrefabBehaviour.Load<EventLiveResultGrowthView>("Prefabs/Event/Pages/EventLiveResultGrowthView", transform, (_view) =>
				{
					growthView = _view;
					growthView.ViewWillApper();
					growthView.SetData( unitData, resultApiData );
					doAction = growthView.OnTapScreen;
				});
			}else{
				growthView.SetData( unitData, resultApiData );
				doAction = growthView.OnTapScreen;
			}

		}else if( mstEventData.eventType == AppDefine.EVENT_TYPE.RAID_EVENT ){
			if (null == liveItemView)
			{
				// Raid uses a raid-specific prefab, yet stores it in liveItemView, so a panel that
				// already holds a live item view reuses that view instead.
				PrefabBehaviour.Load<EventLiveResultLiveItemView>("Prefabs/Event/Raid/EventRaidLiveResultLiveItemView", transform, (_view) =>
				{
					liveItemView = _view;
					liveItemView.ViewWillApper();
					liveItemView.SetData( liveData, unitData, resultApiData );
					doAction = liveItemView.OnTapScreen;
				});
			}else{
				liveItemView.SetData( liveData, unitData, resultApiData );
				doAction = liveItemView.OnTapScreen;
			}
		}

		// Called after the views are chosen, so the base flow runs with doAction already prepared
		// where possible.
		base.ViewActionInstantiate();
	}

	protected override void ViewActionWillApper()
	{
		// Raid events share the live item view here, so their view also gets a ViewWillApper call
		// on later appearances.
		if( mstEventData.eventType == AppDefine.EVENT_TYPE.LIVE_ITEM_EVENT || mstEventData.eventType == AppDefine.EVENT_TYPE.RAID_EVENT ){ 
			if( null != liveItemView )
				liveItemView.ViewWillApper();

		}else if( mstEventData.eventType == AppDefine.EVENT_TYPE.GROWTH_EVENT ){
			if( null != growthView)
				growthView.ViewWillApper();
		}
		base.ViewActionWillApper();
	}

	/// <summary>
	/// Forwards the screen tap to whichever result view was set up last.
	/// </summary>
	void OnTapScreen()
	{
		if( null != doAction )
			doAction();
	}
}
