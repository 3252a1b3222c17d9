using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Apartment job: a character is assigned to a room through ApartmentManager; the server stand-in
/// takes the assignment, the user data follow its answer, and the resident moves into that room's view.
/// </summary>
[Collection("PlayerLoop")]
public class ApartmentTests : IDisposable
{
	static readonly FieldInfo ResidentSettingField = typeof(Syrobex.SyrobexScriptableObject<Syrobex.ResidentSetting>).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static);
	readonly Server.ApiServer server;

	public ApartmentTests()
	{
		PlayerLoop.Reset();
		server = NetworkTests.StartHost();
	}

	public void Dispose()
	{
		// The user's data, the master rows and the prefabs of this test go (as a reset of the app's cache does them).
		Access.AUTH_KEY = string.Empty;
		ResidentSettingField.SetValue(null, null);
		UserDataPack.Reset();
		MasterDataPack.Reset();
		Cache.ResetCacheAll();
		server.Stop();
		PlayerLoop.Reset();
	}

	/// <summary>A prefab as the cache holds it once loaded from its bundle.</summary>
	static T Prefab<T>(string path) where T : Component
	{
		var prefab = Resources.Load<T>("Prefabs/Apartment/" + typeof(T).Name);
		Cache.AddUnityObject(path, prefab.gameObject, Cache.CACHE_TYPE.PANEL);
		return prefab;
	}

	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
	}

	[Fact]
	public void AssignedCharacterMovesIntoTheRoomView()
	{
		NetworkTests.Login();
		// The master rows (Yuri and her costume) and the user's data as the home data brings it: Yuri owned, room 1 empty.
		NetworkTests.LoadMasterData(server,
			("m_chara", "{\"columns\":[\"chara_id\",\"prefix\",\"ai_id\",\"chara_name\"],\"data\":[[3,\"yuri\",1,\"ユリ\"]]}"),
			("ms_costume", "{\"columns\":[\"item_id\",\"chara_id\",\"resource\",\"costume_name\",\"order_no\"],\"data\":[[30001,3,1,\"制服\",1]]}"));
		var chara = TreeData.Map;
		chara["chara_id"] = (TreeData)3;
		chara["costume_item_id"] = (TreeData)30001;
		var emptyRoom = TreeData.Map;
		emptyRoom["room_no"] = (TreeData)1;
		emptyRoom["chara_id"] = (TreeData)0;
		var userData = TreeData.Map;
		userData["user_chara"] = TreeData.Array;
		userData["user_chara"][-1] = chara;
		userData["user_apartment_room"] = TreeData.Array;
		userData["user_apartment_room"][-1] = emptyRoom;
		Cache.user.UpdateUserData(userData);

		// The apartment's art as its bundles hold it: background, building with room 1, foreground, room interior,
		// Yuri's SD figure; the view's scroll content.
		Set(Prefab<ApartmentBackgroundView>("Prefabs/Apartment/Background/Background001"), "skySpriteArray", new Sprite[3]);
		var building = Prefab<ApartmentBuildingView>("Prefabs/Apartment/Building/Building001");
		var room = Resources.Load<ApartmentRoomView>("Prefabs/Apartment/ApartmentRoomView");
		Set(room, "roomNumber", 1);
		room.transform.SetParent(building.transform);
		Prefab<ApartmentForegroundView>("Prefabs/Apartment/Foreground/Foreground001");
		Prefab<SDRoomView>("Prefabs/Apartment/SDRoom/SDRoom001");
		var sd = Resources.Load<SDCharaView>("Prefabs/Characters/SD/SDCharaView");
		Cache.AddUnityObject("Prefabs/Characters/SD/sd_chara_yuri_0001", sd.gameObject, Cache.CACHE_TYPE.PANEL);

		var view = Resources.Load<GameObject>("Prefabs/Apartment/ApartmentView").GetComponent<ApartmentView>();
		var content = new GameObject("content", typeof(RectTransform));
		content.transform.SetParent(view.GetScroll().transform);
		view.GetScroll().content = (RectTransform)content.transform;

		// The residents' settings asset: the AI table (one AI with no actions yet, no states).
		var residentSetting = ScriptableObject.CreateInstance<Syrobex.ResidentSetting>();
		residentSetting.dataArray = new[] { new Syrobex.ResidentSetting.AIData { aiType = AppDefine.AIType.NORMAL } };
		residentSetting.OnAfterDeserialize();
		ResidentSettingField.SetValue(null, residentSetting);

		var manager = UnityEngine.Object.Instantiate(Resources.Load<ApartmentManager>("Prefabs/Apartment/ApartmentManager"));
		var camera = new GameObject("ApartmentCamera").AddComponent<Camera>();
		camera.gameObject.AddComponent<Animation>();
		manager.Init(camera, new GameObject("ApartmentCanvas", typeof(RectTransform)).AddComponent<Canvas>());
		bool ready = false;
		manager.InitApartment(() => ready = true);
		Assert.True(NetworkTests.Until(() => ready));
		var roomView = manager.GetRoomView(1);
		Assert.Null(roomView.CurrentResident);

		bool assigned = false;
		manager.RequestUpdateRoomAssign(1, 3, () => assigned = true);
		Assert.True(NetworkTests.Until(() => assigned));
		Assert.Equal(3, Cache.user.GetUserRoomDataByNumber(1).charaId);
		Assert.Null(roomView.CurrentResident);

		// The screens then rebuild the rooms from the user data: Yuri moves into room 1.

		bool reset = false;
		manager.StartCoroutine(manager.ResetRoom(() => reset = true));
		Assert.True(NetworkTests.Until(() => reset && roomView.CurrentResident != null));
		Assert.Equal(3, roomView.CurrentResident.charaId);
		Assert.Empty(PlayerLoop.Exceptions);
	}
}
