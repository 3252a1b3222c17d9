/*
 * When its view is instantiated, this modal loads a fixed event dialog image into cardsView and
 * then runs the base ModalController instantiation.
 */
using UnityEngine;
using UnityEngine.UI;
using Syrobex;

/// <summary>
/// 特攻カード一覧モーダルダイアログ.
/// </summary>
public class EventSpecialModalController : ModalController{
	#region declarations
	/// <summary>
	/// 特攻カード一覧管理.
	/// </summary>
	[SerializeField] [DisplayName("特攻カード一覧管理")] DataViewListScrollComponent dataView;

	[SerializeField] [DisplayName("特攻カード画像")]GameImageView cardsView;
	#endregion

	override protected void ViewActionInstantiate(){
		cardsView.LoadImageName ("event/dialog/event_dialog.png");
		base.ViewActionInstantiate ();
	}
}
