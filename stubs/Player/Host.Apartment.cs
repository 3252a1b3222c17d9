// The host's part for the apartment group: what the real prefabs of the apartment hold. The
// building (Building001, the default exterior) holds its rooms, each an ApartmentRoomView with its
// serialized room number (ApartmentView.GetRoomListArray takes them from under the building).
using System.Linq;
using UnityEngine;

namespace Player
{
	public static partial class Host
	{
		/// <summary>The default building's rooms, by their serialized room numbers (neighbours differ by one, as CharaDataView reads them).</summary>
		static readonly int[] BuildingRooms = { 1, 2, 3, 4, 5, 6 };

		[HostParts]
		static void ApartmentParts()
		{
			// A room's interior art (SDRoom<resource>, of the interiors' m_item resource ids) holds its room view.
			PrefabParts["SDRoom001"] = new[] { typeof(SDRoomView) };
			PrefabParts["SDRoom002"] = new[] { typeof(SDRoomView) };
			// The SD figures of the new user's other characters (their costumes 201, 301) as the first's.
			PrefabParts["sd_chara_c02_0001"] = new[] { typeof(SDCharaView) };
			PrefabParts["sd_chara_c03_0001"] = new[] { typeof(SDCharaView) };
			// The apartment's scroll view is the game's UniScrollRect (the focus room takes it back as one).
			PrefabParts["ApartmentView.scroll"] = new[] { typeof(UniScrollRect) };
			// The focus room's shortcut (peek) button greys itself through its canvas group.
			PrefabParts["ApartmentFocusRoomPanelController.shorcutButton"] = new[] { typeof(Syrobex.AppendCanvasGroup) };
			// The heart that flies from a touched character to the closeness gauge is an image.
			PrefabParts["ApartmentFocusRoomPanelController.effectPrefab"] = new[] { typeof(UnityEngine.UI.Image) };
			// The building is loaded as the game loads it (with its view, PrefabParts' "Building001"), then given its rooms.
			Placeholder.Parts["Building001"] = PrefabParts["Building001"];
			var building = Resources.Load<GameObject>("Prefabs/Apartment/Building/Building001");
			foreach (int no in BuildingRooms)
			{
				var room = Placeholder.Prefab("Room" + no, typeof(ApartmentRoomView));
				room.transform.SetParent(building.transform, false);
				FieldOf(typeof(ApartmentRoomView), "roomNumber").SetValue(room.GetComponent<ApartmentRoomView>(), no);
			}
		}
	}
}
