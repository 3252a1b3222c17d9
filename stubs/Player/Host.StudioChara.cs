// The host's part for a studio character's detail (STUDIO_CHARA_DETAIL): what its real prefab
// holds. Its help line is a linked view (the apartment's help view, which OnCreateLinkPrefab takes),
// and the character it shows (its StudioChara) is what a costume of its list is dropped on (tagged
// Room, the tag the page drops on). The studio's panel (StudioPanelController) is set to stay active
// when a page opens over it (its isAutoInActive off): the studio and its characters stand on under
// the character's detail, whose decide dresses the studio's character before going back.
using UnityEngine;

namespace Player
{
	public static partial class Host
	{
		[HostParts]
		static void StudioCharaParts()
		{
			PrefabValues.Add(("Prefabs/Panel/STUDIO/StudioPanelController", "<isAutoInActive>k__BackingField", false));
			const string detail = "Prefabs/Panel/STUDIO/StudioCharaDetailPanelController";
			PrefabLinks.Add((detail, "StudioCharaDetailPanelController", "Prefabs/Apartment/Parts/ApartmentHelpView", 0));
			var page = Resources.Load<GameObject>(detail).GetComponent<StudioCharaDetailPanelController>();
			((Component)FieldOf(typeof(StudioCharaDetailPanelController), "studioChara").GetValue(page)).gameObject.tag = "Room";
		}
	}
}
