// The host's parts of the gasha and shop screens (and the card detail's training view, which spends the
// recycle shop's points): what their prefabs hold besides the component
// named like them, and the gasha effect's clip events.
using UnityEngine;

namespace Player
{
	public static partial class Host
	{
		/// <summary>The gasha top's normal roll buttons, one for each roll count of a gasha (1 and 10), each with its rarity marks (a link numbered as the button), the step view's rarity view (1000, a number the top leaves to the view); a result card's rarity stars, one for each rarity (1-4: GashaResultCardDataView lights as many as the card's rarity), as the odds modal's rarity rows, as a continuation point shop row's (AppDefine.NORMAL_MAX_RARITY) and a gasha history row's, with the row's three status images (new, luck up, replaced).</summary>
		[HostParts]
		static void GashaParts()
		{
			// The item exchange's buttons (the gasha points', the recycle shop's), labelled on the prefab (the class names them m_text Apartment 0, ""), and its slider's step buttons.
			foreach (var (field, label) in new[] { ("decideButton", "決定"), ("cancelButton", "キャンセル"), ("slider.btnMax", "＋"), ("slider.btnMin", "－") }) PrefabButtons.Add(("Prefabs/Modal/Common/ItemExchangeModal", field, label));
			// The prefabs whose controller is named otherwise than the prefab: the exchange's confirmation (BuyItemModalController) and its history (GashaExchageHistoryModalController, spelled so, and its rows' GashaExchageHistoryDataView).
			PrefabParts["GashaExchangeConfilmModal"] = new[] { typeof(BuyItemModalController) };
			// The item exchange's confirmation (the unlimited point's list, the recycle shop) shows an item and holds no card view (SetData fills the card view where one is, the card confirmation's above).
			PrefabValues.Add(("Prefabs/Modal/Shop/BuyItemModal", "cardView", null));
			PrefabParts["GashaExchangeHistoryModal"] = new[] { typeof(GashaExchageHistoryModalController) };
			PrefabParts["GashaExchangeHistoryDataView"] = new[] { typeof(GashaExchageHistoryDataView) };
			// The jewel shop's rows, its confirmation (the jewel spending modal in its own layout) with the pack's rows, and its result list with its rows.
			PrefabParts["JewelShopListView"] = new[] { typeof(JewelShopListDataView) };
			// A row's purchases left and limit sit in its limit's holder, hidden for an unlimited pack (the row fills them for a limited one only).
			Inside<JewelShopListDataView>("Prefabs/Shop/Parts/JewelShopListView", "gmoLimit", "txtRestNum", "txtMaxNum");
			PrefabParts["JewelShopConsumptionView"] = new[] { typeof(RewardListBaseDataView) };
			PrefabParts["StoneConsumptionModal_JewelShop"] = new[] { typeof(StoneConsumptionModalController) };
			PrefabParts["JewelShopResultListModal"] = new[] { typeof(JewelShopResultModalController) };
			PrefabParts["JewelShopResultListDataView"] = new[] { typeof(RewardListBaseDataView) };
			// The music shop's song rows, its buying confirmation and its result.
			PrefabParts["TsukiTunesMusicView"] = new[] { typeof(TsukiTunesMusicDataView) };
			PrefabParts["TsukiTunesBuyModal"] = new[] { typeof(TsukiTunesBuyModalController) };
			PrefabParts["TsukiTunesResultModal"] = new[] { typeof(TsukiTunesResultModalController) };
			// The gasha top's schedule (a help page), the result's bonus got (GetItemModalController).
			PrefabParts["GashaScheduleModal"] = new[] { typeof(HelpContentModalController) };
			PrefabParts["GashaGetBonusModal"] = new[] { typeof(GetItemModalController) };
			// The jewel shop's pack contents (JewelShopItemListModalController) with its rows.
			PrefabParts["JewelShopRewardListModal"] = new[] { typeof(JewelShopItemListModalController) };
			PrefabParts["JewelShopRewardListDataView"] = new[] { typeof(RewardListBaseDataView) };
			// The music shop's sort and filter.
			PrefabParts["MusicShopSortFilterModal"] = new[] { typeof(MusicSortFilterModalController) };
			// The recycle shop's sale confirmation's rows.
			PrefabParts["SaleItemListView2"] = new[] { typeof(SaleItemListView) };
			// The recycle shop's exchange and conversion views on its Buy and Sale roots (the panel takes them from those objects).
			PrefabParts["RecycleShopPanelController.gmoBuy"] = new[] { typeof(RecycleShopBuyDataView) };
			PrefabParts["RecycleShopPanelController.gmoSale"] = new[] { typeof(RecycleShopSaleDataView) };
			// Its top's 交換 / 変換 buttons (labelled on the prefab: the class names none) and the exchange's badge in its top view (hidden with it in the Buy and Sale views), on the shop's and the studio's page alike.
			foreach (var shop in new[] { "Prefabs/Panel/OTHER/RecycleShopPanelController", "Prefabs/Panel/STUDIO/RecycleShopPanelController" })
			{
				Inside<RecycleShopPanelController>(shop, "gmoTop", "buyButton", "saleButton", "gmoBadge");
				PrefabButtons.AddRange(new[] { (shop, "buyButton", "交換"), (shop, "saleButton", "変換") });
			}
			// The conversion's result (GetItemModalController).
			PrefabParts["ItemExchangeResultModal"] = new[] { typeof(GetItemModalController) };
			// The card detail's training view: its decide button with its ON/OFF parts (the view lights it only when the card can take exp).
			PrefabDeepParts.Add(("Prefabs/Panel/TALENT/TalentCardDetailPanelController", "dataview.trainingView.decideButton"));
			// The card detail parts that no ChangeDisplay sets up (the exchange pages', the gasha's card detail rows) hold its training and fashion views hidden, as its Param mode leaves them (once the Main scene loads).
			UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) =>
			{
				if (scene.name != "Main") return;
				foreach (var prefab in new[] { "Prefabs/Panel/GASHA/GashaExchangeDetailPanelController", "Prefabs/Panel/OTHER/MissionExchangeDetailPanelController", "Prefabs/Panel/SHOP/ContinuePointExchangesDetailPanelController", "Prefabs/Modal/Gasha/GashaTalentDetailDataView" })
				{
					var root = Resources.Load<GameObject>(prefab).GetComponent<PrefabBehaviour>();
					var view = root as CardDetailDataView ?? (CardDetailDataView)Field(root, "dataView");
					foreach (var part in new[] { "trainingView", "fashionableView" }) ((Component)Field(view, part)).gameObject.SetActive(false);
				}
			};
			// The AP items' rows of the AP recovery's item choice.
			PrefabParts["ShopRecoverItemView"] = new[] { typeof(ItemDataView) };
			// The jewel purchase's product rows.
			PrefabParts["ShopItemView"] = new[] { typeof(ShopPurchaseDataView) };
			// A product row's bonus items, their help and its sales talk in its bonus part (hidden with it on a product with neither).
			Inside<ShopPurchaseDataView>("Prefabs/Shop/Pages/ShopItemView", "gmoBonus", "bonusItemView", "btnBonusHelp", "txtSalesTalk");
			// The jewel history's rows.
			PrefabParts["ShopStoneHistoryView"] = new[] { typeof(ShopStoneHistoryDataView) };
			// The jewel history's no-data text in its no-data root (hidden with it when the history has rows), the recycle sale list's empty text in its empty object (so); the exchange top's point buttons and their root in its top view (hidden with it in list mode), their template in a hidden holder (the copies show).
			Inside<ShopStoneHistoryModal>("Prefabs/Modal/Shop/ShopStoneHistoryModal", "noDataObjRoot", "noDataText");
			Inside<SaleItemListModalController>("Prefabs/Modal/Shop/SaleItemListModal", "gmoEmpty", "emptyText");
			Inside<GashaExchangeTopPanelController>("Prefabs/Panel/GASHA/GashaExchangeTopPanelController", "gmoTop", "trnLimitPoint", "noLimitPointButton");
			// The gasha top's step view (with its step detail) and step roll button in its step gasha object (hidden with it on a normal gasha).
			Inside<GashaTopPanelController>("Prefabs/Panel/GASHA/GashaTopPanelController", "stepGashaTopObject", "stepViewController", "stepGashaButton");
			// The point buttons' 交換 (the class names none).
			PrefabButtons.AddRange(new[] { ("Prefabs/Panel/GASHA/GashaExchangeTopPanelController", "limitPointButtonPrefab.button", "交換"), ("Prefabs/Panel/GASHA/GashaExchangeTopPanelController", "noLimitPointButton.button", "交換") });
			EachFrame.Add(() =>
			{
				var template = ((Component)Field(Resources.Load<GameObject>("Prefabs/Panel/GASHA/GashaExchangeTopPanelController").GetComponent<GashaExchangeTopPanelController>(), "limitPointButtonPrefab")).transform;
				if (!template.parent.gameObject.activeSelf) return;
				var holder = new GameObject("limitPointButtonHolder");
				holder.SetActive(false);
				holder.transform.SetParent(template.parent, false);
				template.SetParent(holder.transform, false);
			});
			// The shop's point buttons' grey cover (ShopTransitionButton.gmoGrayOut, drawn after the button) is an image stretched over the whole button: shown, it takes the button's touches.
			PrefabParts["ShopTransitionButton.gmoGrayOut"] = new[] { typeof(UnityEngine.UI.Image) };
			EachFrame.Add(() =>
			{
				foreach (var point in Resources.Load<GameObject>("Prefabs/Panel/SHOP/ShopTopPanelController").GetComponentsInChildren<ShopTransitionButton>(true))
					((RectTransform)((GameObject)Field(point, "gmoGrayOut")).transform).Stretched();
			});
			PrefabArrays.Add(("Prefabs/Panel/GASHA/GashaTopPanelController", "normalGashaButtonList", 2));
			PrefabLinks.Add(("Prefabs/Panel/GASHA/GashaTopPanelController", "normalGashaButtonList0", "Prefabs/Gasha/Parts/RarityView", 0));
			PrefabLinks.Add(("Prefabs/Panel/GASHA/GashaTopPanelController", "normalGashaButtonList1", "Prefabs/Gasha/Parts/RarityView", 1));
			PrefabLinks.Add(("Prefabs/Panel/GASHA/GashaTopPanelController", "linkPrefab", "Prefabs/Gasha/Parts/RarityView", 1000));
			PrefabArrays.Add(("Prefabs/Gasha/Parts/GashaResultCardDataView", "rarityList", 4));
			// The odds modal's rarity rows and their shares (1-4: it shows rarity n's in row n - 1); the top's button to it, labelled on the prefab.
			PrefabArrays.Add(("Prefabs/Modal/Gasha/GashaProbabilityModal", "gmoProbData", 4));
			PrefabArrays.Add(("Prefabs/Modal/Gasha/GashaProbabilityModal", "txtProbList", 4));
			PrefabButtons.Add(("Prefabs/Panel/GASHA/GashaTopPanelController", "btnGashaProb", "確率"));
			PrefabArrays.Add(("Prefabs/Shop/Parts/ContinuePointItemListView", "listRareStar", 4));
			PrefabArrays.Add(("Prefabs/Modal/Gasha/GashaHistoryDataView", "gmoRarity", 4));
			PrefabArrays.Add(("Prefabs/Modal/Gasha/GashaHistoryDataView", "statusImageList", 3));
			// GASHA_EFFECT's clips, from the tap screen's trigger "start": the first stage ends with AnimationStageCheck (one card: the result; more: the trigger
			// "stageTrigger"), whose stage turns each card's silhouette (AnimationCharaChangeFirstCheck, AnimationCharaChangeCheck by index) and ends with AnimationFinished.
			var effectAnimator = FieldOf(typeof(GashaEffectPanelController), "myAnimator");
			var effectViews = FieldOf(typeof(GashaEffectPanelController), "charaEffectDataViewList");
			EachFrame.Add(() =>
			{
				foreach (var effect in Object.FindObjectsOfType<GashaEffectPanelController>())
				{
					var animator = (Animator)effectAnimator.GetValue(effect);
					if (animator == null) continue;
					if (animator.GetBool("start"))
					{
						animator.SetBool("start", false);
						CallGashaClipEvent(effect, "AnimationStageCheck");
					}
					else if (animator.GetBool("stageTrigger"))
					{
						animator.SetBool("stageTrigger", false);
						CallGashaClipEvent(effect, "AnimationCharaChangeFirstCheck");
						for (int i = 0; i < ((System.Collections.ICollection)effectViews.GetValue(effect)).Count; i++) CallGashaClipEvent(effect, "AnimationCharaChangeCheck", i);
						CallGashaClipEvent(effect, "AnimationFinished");
					}
				}
			});
		}

		/// <summary>Puts a prefab's parts (components or objects) under another part of it (each frame: a run loads the prefab anew), so that the game's hiding of that part hides them too.</summary>
		static void Inside<T>(string prefab, string holder, params string[] parts) where T : Component
		{
			EachFrame.Add(() =>
			{
				var view = Resources.Load<GameObject>(prefab).GetComponent<T>();
				Transform TransformOf(string name) => Field(view, name) is GameObject part ? part.transform : ((Component)Field(view, name)).transform;
				var box = TransformOf(holder);
				foreach (var part in parts)
				{
					var child = TransformOf(part);
					if (child.parent != box) child.SetParent(box, false);
				}
			});
		}

		static void CallGashaClipEvent(object target, string method, params object[] args)
		{
			target.GetType().GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(target, args);
		}
	}
}
