/*
 * Drives the gallery top panel. Preparation wires the still and card buttons, hides the still NEW
 * badge and requests gallery/top. The response fills stillApiDataDic keyed by main_story_id, turns
 * the badge on when any still is owned but unread, and updates the user's card badge. Only then is
 * ViewPreped called, so preparation ends inside the success callback. The dictionary is later
 * passed unchanged as the argument when the still gallery page opens.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

/// <summary>
/// ギャラリーパネルコントローラー.
/// </summary>
public class GalleryPanelController : PanelController 
{
	[SerializeField]
	private Animator animator;
	[SerializeField, DisplayName("スチルギャラリーボタン")]
	private ButtonComponent btnStill;
	[SerializeField, DisplayName("カードギャラリーボタン")]
	private ButtonComponent btnCard;
	[SerializeField, DisplayName("スチルNewバッジ")]
	private GameObject gmoNewStill;

	/// <summary>
	/// Gallery/top で取得したスチルギャラリーのデータを格納しておくためのもの
	/// </summary>
	private IDictionary<int,StillApiData> stillApiDataDic = new Dictionary<int, StillApiData>();

	//-------------------------------------------------------------------------
	protected override void ViewActionPrep ()
	{
		if(this.btnStill != null) {
			this.btnStill.BtnInit (this.OnStillButton);
		}
		if(this.btnCard != null) {
			this.btnCard.BtnInit (this.OnCardButton);
		}
		if(null != this.gmoNewStill) { this.gmoNewStill.SafeActive (false); }

		//ギャラリートップAPIでスチルギャラリー情報を取得しておく
		base.RequestApiAccess(
			"gallery/top",
			null,
			this.SuccessedGalleryTop
		);
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// 「スチル情報の取得」で成功した際のレスポンスを取得
	/// </summary>
	private void SuccessedGalleryTop(ServerAccess access,AppData appData) {

		//スチル情報をローカルに格納しておく
		if(appData["action"].ContainsKey("still_info")){

			// Entries are keyed by main_story_id; a repeated id replaces the earlier entry, so the
			// last one in the array wins.
			foreach (AppData dat in appData["action"]["still_info"].getArray){
				dat.GetData("main_story_id",delegate(AppData val) {
					int key = (int)val;
					if(stillApiDataDic.ContainsKey(key)){
						stillApiDataDic[key] = new StillApiData(dat);
					} else {
						stillApiDataDic.Add(key,new StillApiData(dat));
					}
				});
			}
		AppDebug.Log("stillApiDataDic count :" + stillApiDataDic.Count.ToString());

		}

		//スチルをNEWデータか確認し、あった場合にNEWバッジを付ける
		if(this.stillApiDataDic.Where (n => n.Value.haveStill == true && n.Value.stillReadFlg == false).Count () > 0) {
			// Shown when at least one entry has haveStill true and stillReadFlg false; otherwise
			// it stays hidden from preparation.
			this.gmoNewStill.SafeActive(true);
		}

		//カード数
		Cache.user.SetCardBadge(appData);

		// Preparation is reported complete only from this success callback.
		this.ViewPreped ();
	}

	//-------------------------------------------------------------------------
	void OnStillButton ()
	{
		AppDebug.Log("スチルボタン押下");
		// The dictionary goes as the page argument; StillGalleryPanelController reads it back with
		// GetArgument.
		Syrobex.PageManager.Open ("STILL_GALLERY",true,stillApiDataDic);
	}

	//-------------------------------------------------------------------------
	public void AnimationStillCallback ()
	{
		// Opens the same page with the same argument as OnStillButton.
		Syrobex.PageManager.Open ("STILL_GALLERY",true,stillApiDataDic);
	}

	//-------------------------------------------------------------------------
	void OnCardButton ()
	{
		// The card gallery uses AddOpen with the GALLERY page state rather than Open.
		Syrobex.PageManager.AddOpen ("CARD_GALLERY",true,AppDefine.CARD_PAGE_STATE.GALLERY);
	}
}
