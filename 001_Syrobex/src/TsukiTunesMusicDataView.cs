/*
 * Shows one song on sale in the music shop and forwards its play, info and buy buttons to
 * callbacks that receive the stored shop record. SetData stores the record and callbacks, then
 * fills cost, new icon, jacket, title and artist. DispMusicPlaying is called separately to light
 * the playing icons when the given live music matches this row's song.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TsukiTunesMusicDataView : PrefabBehaviour
{
	[SerializeField] private GameImageView jacketImg = null;
	[SerializeField] private Text txtMusicName = null;
	[SerializeField] private Text txtArtistName = null;
	[SerializeField] private Text txtConsumeCnt = null;
	[SerializeField] private GameObject gmoNewIcon = null;
	[SerializeField] private GameObject[] gmoPlayingIcons = null;
	[SerializeField] private ButtonComponent playButton = null;
	[SerializeField] private ButtonComponent buyButton = null;
	[SerializeField] private ButtonComponent infoButton = null;
	
	MstShopMusicData shopMusicData = null;
	Action<MstShopMusicData> playAction = null;
	Action<MstShopMusicData> infoAction = null;
	/// <summary>
	/// Called by the buy button, not by a select button.
	/// </summary>
	Action<MstShopMusicData> selectAction = null;

	//------------------------------------------------------------
	void Awake()
	{
		playButton.SetBtnInit(OnPushPlayButton);
		infoButton.SetBtnInit(OnPushInfoButton);
		buyButton.SetBtnInit(OnPushBuyButton);
	}
	
	//------------------------------------------------------------
	public void SetData(MstShopMusicData _shopMusicData, DateTime latestDate, Action<MstShopMusicData> _playAction, Action<MstShopMusicData> _infoAction, Action<MstShopMusicData> _selectAction)
	{
		shopMusicData = _shopMusicData;
		playAction = _playAction;
		infoAction = _infoAction;
		selectAction = _selectAction;

		uGUITextExtension.SetLabel( txtConsumeCnt, shopMusicData.costItemNum );
		// New when the song became valid at or after latestDate; a song valid from the same moment
		// as latestDate still counts as new.
		bool isNew = shopMusicData.validFrom >= latestDate;
		GameObjectExtension.SafeActive( gmoNewIcon, isNew );
		
		var musicData = shopMusicData.releaseMusicDat;
		// With no release music data, the jacket, title and artist keep whatever they showed
		// before.
		if (musicData != null)
		{
			if( jacketImg!=null )
				jacketImg.LoadImageName( musicData.jacketImageResource );
			uGUITextExtension.SetLabel( txtMusicName, musicData.musicName );
			uGUITextExtension.SetLabel( txtArtistName, musicData.groupName );
		}
	}
	
	//------------------------------------------------------------
	void OnPushPlayButton()
	{
		if(playAction!=null)playAction(shopMusicData);
	}
	
	//------------------------------------------------------------
	void OnPushBuyButton()
	{
		if(selectAction!=null)selectAction(shopMusicData);
	}
	
	//------------------------------------------------------------
	void OnPushInfoButton()
	{
		if(infoAction!=null)infoAction(shopMusicData);
	}
	
	//------------------------------------------------------------
	public void DispMusicPlaying(MstLiveMusicData musicData)
	{
		// Icons turn off when either side is null or the music ids differ.
		bool isPlaying = false;
		if (musicData!=null && shopMusicData!=null)
			isPlaying = shopMusicData.musicId == musicData.musicId;
			
		foreach (var gmoPlayingIcon in gmoPlayingIcons)
		{
			GameObjectExtension.SafeActive( gmoPlayingIcon, isPlaying );
		}
	}
	
}
