/*
 * Fills one purchasable product row in the shop and routes its button presses back to the caller.
 * Awake wires the purchase and bonus-help buttons to handlers that pass the stored product to the
 * callbacks given in SetInit, so a press before SetInit does nothing. SetInit does all the display
 * work in one pass: labels, sale or normal decorations, remaining time, purchase limit, bonus
 * items or sales talk, button state and gray-out tint. The gray-out colors are recorded once on
 * the first SetInit and reused, so a row can be refilled with another product without the dimming
 * building up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopPurchaseDataView : PrefabBehaviour {
	[SerializeField] private ButtonComponent	button			= null;
	[SerializeField] private Text				itemName		= null;
	[SerializeField] private Text				itemCount		= null;
	[SerializeField] private Text				priceName		= null;
	[SerializeField] private GameObject[]		gmoSaleItemList		= null;
	[SerializeField] private GameObject[]		gmoNormalItemList	= null;
	[SerializeField] private Text				txtSpecialHeaderRoot	= null;
	[SerializeField] private GameObject			gmoRestTime		= null;
	[SerializeField] private Text				txtRestTime		= null;
	[SerializeField] private Text				txtMaxCount		= null;
	[SerializeField] private Text				txtRestCount	= null;
	[SerializeField] private GameObject			gmoBonus		= null;
	[SerializeField] private SwitchItemDataView bonusItemView	= null;
	[SerializeField] private ButtonComponent	btnBonusHelp	= null;
	[SerializeField] private Text				txtSalesTalk	= null;

	[SerializeField] private Graphic[]			grayOutObjects	= null;
	/// <summary>
	/// Original colors of grayOutObjects, by the same index; a null slot keeps the default Color
	/// value.
	/// </summary>
	private Color[]				grayoutDefaultCols;

	private AppProductInfo	product			= null;
	private Action<AppProductInfo>	pushedAction	= null;
	private Action<AppProductInfo>	pushedHelpAction = null;
	
	private const string strFormatRestDate = "あと{0}日";
	private const string strFormatRestHour = "あと{0}時間";
	private const string strFormatRestMinute = "あと{0}分";
	
	//--------------------------------------------------------------------------------

	private void Awake(){
		button.SetBtnInit( OnPushButton );
		btnBonusHelp.SetBtnInit( OnPushBonusHelp );
	}

	//--------------------------------------------------------------------------------

	private void InitGrayoutTargetColor()
	{
		// Only the first call records colors; later calls would otherwise capture colors that are
		// already dimmed.
		if( grayoutDefaultCols != null )	return;

		grayoutDefaultCols = new Color[grayOutObjects.Length];
		for(int i=0;i<grayOutObjects.Length;++i)
		{
			var g = grayOutObjects[i];
			if(g!=null)
			{
				grayoutDefaultCols[i] = g.color;
			}
		}
		
	}
	
	public void	SetInit( AppProductInfo product, Action<AppProductInfo> pushedAction, Action<AppProductInfo> pushedHelp=null ){
		this.product		= product;
		this.pushedAction	= pushedAction;
		this.pushedHelpAction = pushedHelp;

		uGUITextExtension.SetLabel( itemName , product.itemName );
		uGUITextExtension.SetLabel( priceName, product.price );
		uGUITextExtension.SetLabel( itemCount, product.itemCount );

		foreach( var g in gmoNormalItemList )	GameObjectExtension.SafeActive(g,!product.isSalesItem);
		foreach( var g in gmoSaleItemList )		GameObjectExtension.SafeActive(g, product.isSalesItem);

		uGUITextExtension.SetLabel( txtSpecialHeaderRoot, product.strSpecialHeader ); 

		// The countdown shows only for an end time that is not past and is not the
		// indefinite-period marker.
		bool isDispRestTime = product.endTime >= AppDateTime.Now && !AppUtility.IsIndefinitePeriod(product.endTime);
		AppDebug.Log( product.endTime + ":" + AppDateTime.Now + "->" + isDispRestTime , "Develop");
		GameObjectExtension.SafeActive( gmoRestTime, isDispRestTime );
		if(txtRestTime!=null && isDispRestTime )
		{
			TimeSpan span = product.endTime - AppDateTime.Now;
			// Only the largest whole unit is shown: 2 days 5 hours uses the day format with 2, 0
			// days 3 hours uses the hour format with 3, and 0 days 0 hours 45 minutes uses the
			// minute format with 45.
			if( span.Days >= 1 ){
				uGUITextExtension.SetLabel( txtRestTime, string.Format( strFormatRestDate,span.Days ));
			}else if( span.Hours >= 1 ){
				uGUITextExtension.SetLabel( txtRestTime, string.Format( strFormatRestHour,span.Hours ));
			}else{
				uGUITextExtension.SetLabel( txtRestTime, string.Format( strFormatRestMinute,span.Minutes));
			}
		}
		
		// The purchase limit is hidden when the countdown is hidden, even if maxCount is positive.
		bool isDispMaxCount = product.maxCount > 0 && isDispRestTime;
		GameObjectExtension.SafeActive( txtMaxCount , isDispMaxCount);
		
		if( isDispMaxCount )
		{
			uGUITextExtension.SetLabel( txtMaxCount, string.Format("期間中{0}回",product.maxCount) );
		}

		uGUITextExtension.SetLabel( txtRestCount, product.restCount );

		//ボーナス
		var bonusDatas = Cache.mst.GetShopSalesBonusList(product.salesBonusId);
		// Bonus items take priority over sales talk; with neither, the whole bonus area is hidden.
		if( bonusDatas!=null && bonusDatas.Count >0)
		{
			GameObjectExtension.SafeActive(gmoBonus, true);
			GameObjectExtension.SafeActive(txtSalesTalk,false);
			if( bonusItemView!=null )
			{
				var bonus = new List<SwitchItemDataView.Data>();
				foreach( var bonusData in bonusDatas )
				{
					bonus.Add( new SwitchItemDataView.Data(bonusData.mstItem,bonusData.itemNum));
				}
				bonusItemView.Enable();
				bonusItemView.SetData( bonus );
			}
		}
		else
		if( !string.IsNullOrEmpty(product.strSalesTalk))
		{
			GameObjectExtension.SafeActive(gmoBonus, true);
			GameObjectExtension.SafeActive(txtSalesTalk,true);
			uGUITextExtension.SetLabel( txtSalesTalk, product.strSalesTalk ); 
			if( bonusItemView !=null )	bonusItemView.Disable();
		}
		else
		{
			GameObjectExtension.SafeActive(gmoBonus, false);
		}
		
		if( button != null ){
			// A product that can't be bought shows the off state and also stops taking clicks.
			button.State	    = product.canPurchase;
			button.enabled = product.canPurchase;
		}
		
		InitGrayoutTargetColor();
		for(int i=0;i<grayOutObjects.Length;++i)
		{
			var g = grayOutObjects[i];
			if( g!=null){
				// Falls back to white if the recorded array is shorter than grayOutObjects.
				Color col = grayoutDefaultCols.Length>i ? grayoutDefaultCols[i] : Color.white;
				// Halves RGB and keeps alpha, e.g. (0.8, 0.6, 1.0) becomes (0.4, 0.3, 0.5); a
				// purchasable product gets its original color back.
				if(!product.canPurchase)
				{
					col.r *= 0.5f;
					col.g *= 0.5f;
					col.b *= 0.5f;
				}
				g.color = col;
			}
		}
	}

	private void OnPushButton(){
		if( pushedAction != null )	pushedAction( product );
	}

	private void OnPushBonusHelp(){
		if( pushedHelpAction != null )	pushedHelpAction( product );
	}
}
