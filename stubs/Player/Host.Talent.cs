// The host's part of the Unity player for the talent group: what the talent screens' prefabs hold
// besides the component named like them.
using UnityEngine;

namespace Player
{
	public static partial class Host
	{
		/// <summary>The unit top's centring (CenterOnChild) sits on its unit list's scroll content, where the list puts the unit views (so the centring after a swipe reaches each unit); a data view list's scroll is the game's UniScrollRect (which tells the centring when a swipe ends, and which several pages take the list's scroll as), the unit top's scrolling sideways only (its units side by side, paged left and right); the growth board's release check modal carries its controller (GrowthBoardReleaseModalController, named otherwise than the prefab); the growth board's panel view (GrowthBoardPanel, its GrowthBoardPanelDataView in PrefabParts) does not carry the board page's controller GrowthBoardPanelController that its name would give it; the card detail's luck view's buttons hold their ON and OFF looks (which a button's State reads: the decide button takes a tap only when on); a costume button of the card detail its three labels (base, awakened, extra rarity; it shows the one of its costume); the SD figures of the spare card's costumes (301, 302) their SDCharaView, as the start card's.</summary>
		[HostParts]
		static void TalentParts()
		{
			PrefabSharedParts.Add(("Prefabs/Panel/TALENT/TalentTopPanelController", "centerOn", "dataViewList._scrollRect.m_Content"));
			PrefabParts["GrowthBoardReleaseCheckModal"] = new[] { typeof(GrowthBoardReleaseModalController) };
			Placeholder.NotByName.Add("GrowthBoardPanel");
			PrefabParts["DataViewListScrollComponent._scrollRect"] = new[] { typeof(UniScrollRect) };
			PrefabValues.Add(("Prefabs/Panel/TALENT/TalentTopPanelController", "dataViewList._scrollRect.m_Vertical", false));
			PrefabArrays.Add(("Prefabs/Card/CardCostumeChangeButton", "gmoButtonTextList", 3));
			PrefabParts["sd_chara_c03_0001"] = new[] { typeof(SDCharaView) };
			PrefabParts["sd_chara_c03_0002"] = new[] { typeof(SDCharaView) };
			foreach (var button in new[] { "decideButton", "btnMax", "btnMin" }) PrefabDeepParts.Add(("Prefabs/Panel/TALENT/TalentCardDetailPanelController", "dataview.fashionableView." + button));
		}
	}
}
