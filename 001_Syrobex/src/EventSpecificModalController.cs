/*
 * Builds the list of bonus cards for one event, grouped by card group. Cards without extra rarity
 * go under their own group id. Cards with extra rarity are filed under the group of the matching
 * base record. Each group then loads one of two row prefabs into the scroll content, chosen by the
 * group's isDisplayAllcard flag.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// 期間限定イベント特攻カード表示
/// </summary>
public class EventSpecificModalController : ModalController {

	[SerializeField][DisplayName("特攻カード一覧管理")]private DataViewListScrollComponent dataView;

	/// <summary>
	/// 特攻カードデータ設定
	/// </summary>
	/// <param name="eventId">Event identifier.</param>
	public void InitData(int eventId) {

		// Keys are card group ids, and each value keeps the order in which cards were read from
		// the master data.
		Dictionary<int, List<MstEventSpecificCard>> allMasterCardData = new Dictionary<int, List<MstEventSpecificCard>>();

		IDictionary<int, List<MstEventSpecificCard>> masterSpecificCardData = Cache.mst.GetEventSpecificCardData(eventId);

		foreach (var item in masterSpecificCardData) {

			foreach (var card in item.Value) {
				// 特殊レアリティ以外
				if(!card.isCardExtraRarity) {

					if(!allMasterCardData.ContainsKey(card.cardGroupId)) {
						allMasterCardData.Add(card.cardGroupId, new List<MstEventSpecificCard>());
					}

					allMasterCardData[card.cardGroupId].Add(card);
				}
				// 特殊レアリティ
				else {
					// An extra-rarity card is found again with 0 as the third key, and the group
					// of that record decides where the card is listed. If no such record exists,
					// the card is left out.
					var targetCard = Cache.mst.GetEventSpecificCard(eventId, card.cardId, 0);

					if(targetCard == null) {
						continue;
					}

					if(!allMasterCardData.ContainsKey(targetCard.cardGroupId)) {
						allMasterCardData.Add(targetCard.cardGroupId, new List<MstEventSpecificCard>());
					}

					allMasterCardData[targetCard.cardGroupId].Add(card);
				}
			}
		}


		if (allMasterCardData.Count >= 0 || allMasterCardData != null) {
			var parent = dataView.scrollRect.content.transform;
			// Each loaded view receives the group master and its card list in its callback, so the
			// rows fill in as their prefabs finish loading.
			foreach (var kvp in allMasterCardData) {
				var specificCardGroup = Cache.mst.GetEventSpecificCardGroup(eventId, kvp.Key);

				if (specificCardGroup.isDisplayAllcard) {
					PrefabBehaviour.Load<SpecificTopGroupDataView>("Prefabs/Event/Parts/SpecificTopGroupDataView", parent, ( SpecificTopGroupDataView view )=> {
						view.InitSpecialTopDataView(specificCardGroup, kvp.Value);
						view.ViewWillApper();
					});
				}
				else {
					PrefabBehaviour.Load<SpecificGroupDataView>("Prefabs/Event/Parts/SpecificGroupDataView", parent, ( SpecificGroupDataView view )=> {
						view.InitSpecialDataView(specificCardGroup, kvp.Value);
						view.ViewWillApper();
					});
				}
			}
		}
	}
}
