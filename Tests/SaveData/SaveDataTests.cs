using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using Xunit;

/// <summary>Save data, its cipher, the game clock's recovery rule and the billing stand-in; one class, as they share the user database.</summary>
public class SaveDataTests
{
	[Fact]
	public void KvsValueIsReadBackAfterTheDatabaseIsClosedAndOpenedAgain()
	{
		AppKvsManager.user.rungameSelectedIndex = 7;
		// After this close, the read below must come from the database opened again, so 7 has to
		// have been stored.
		AppKvsManager.instance.CloseDB();

		Assert.Equal(7, AppKvsManager.user.rungameSelectedIndex);
	}

	[Fact]
	public void OptionFlagsReadTheirDefaultsBeforeTheyAreSavedAndTheSavedValueAfter()
	{
		AppKvsManager.instance.CloseDB();
		LocalSqlite.instance.CloseDB();
		// Deleting the local database file leaves no saved option, so the reads below get the
		// defaults: push on, low battery mode off.
		File.Delete(LocalSqlite.instance.dbPath);

		Assert.True(AppKvsManager.option.isPushOn);
		Assert.False(AppKvsManager.option.isLowBatteryMode);
		AppKvsManager.option.isPushOn = false;
		// Closing between the write and the read makes false come back from the store rather than
		// from the value just set.
		AppKvsManager.instance.CloseDB();
		Assert.False(AppKvsManager.option.isPushOn);
	}

	[Fact]
	public void EncryptedKvsValueIsNotStoredAsPlainTextAndDecryptsBack()
	{
		var breakData = TreeData.Map;
		breakData["music_id"] = (TreeData)1201;
		AppKvsManager.user.SaveBreakData("BREAK_TEST", breakData);
		AppKvsManager.instance.CloseDB();

		string stored = (string)UserSqlite.instance.GetKVS("user", "")["BREAK_TEST"];
		// The key name is searched in both the stored string and the raw file bytes, so it is
		// found plainly in neither.
		Assert.DoesNotContain("music_id", stored);
		Assert.DoesNotContain("music_id", Encoding.UTF8.GetString(File.ReadAllBytes(UserSqlite.instance.dbPath)));
		Assert.Equal(1201, (int)AppKvsManager.user.GetBreakData("BREAK_TEST")["music_id"]);
	}

	[Fact]
	public void LifeRecoversOnePointAnIntervalUpToTheMaximum()
	{
		// The clock is set to now first, so ap_update_time, taken from it, is the start the
		// recovery is counted from.
		AppDateTime.ResetAppDateTime(DateTime.Now);
		var param = new UserParamData();
		var data = TreeData.Map;
		data["rank"] = (TreeData)1;
		data["ap"] = (TreeData)40;
		data["ap_max"] = (TreeData)50;
		data["ap_recover_interval"] = (TreeData)90;
		data["ap_update_time"] = (TreeData)AppDateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
		param.UpdateData(data);
		try
		{
			Assert.Equal(40, param.nowActionPt);
			// 500 s later: 5 whole intervals of 90 s have passed (the 6th is under way).
			AppDateTime.ResetAppDateTime(DateTime.Now.AddSeconds(500));
			Assert.Equal(45, param.nowActionPt);
			// An hour is 40 intervals of 90 s, so 40 + 40 = 80 points, held at ap_max 50.
			AppDateTime.ResetAppDateTime(DateTime.Now.AddHours(1));
			Assert.Equal(50, param.nowActionPt);
		}
		finally
		{
			// Puts the clock back even if an assertion failed, as other tests read the same clock.
			AppDateTime.ResetAppDateTime(DateTime.Now);
		}
	}

	[Fact]
	public void AConsumableItemNotYetHeldIsSavedWhenIncreased()
	{
		// m_item's life recover item 9101 (item_type 101); the local user data holds no consumable item yet.
		string master = Path.Combine(DEFINE_FILE.TEMP_PATH, FileManager.HashFilename("master/m_item.json", false));
		Directory.CreateDirectory(Path.GetDirectoryName(master));
		// One master row, item 9101 of type 101, encrypted the way the master files are stored.
		File.WriteAllBytes(master, UtilSecurity.EncryptionBytes(Encoding.UTF8.GetBytes("{\"columns\":[\"item_id\",\"item_type\"],\"data\":[[9101,101]]}")));
		MasterDataPack.Reset();
		Cache.user.localData.GetTreeData(AppKvsLocalUserData.KEY.USER_CONSUMABLE_ITEM);
		// This line and the next leave the user holding none of the item, both in the local data
		// and in the cache.
		Cache.user.localData.RemoveKey(AppKvsLocalUserData.KEY.USER_CONSUMABLE_ITEM);
		Cache.user.consumableItem.Remove(9101);
		try
		{
			Cache.user.localData.IncreaseItem(9101, 2);
			Assert.Equal(2, Cache.user.consumableItem[9101].itemCount);
		}
		finally
		{
			// Removes the one-row table again so other tests do not see it.
			File.Delete(master);
			MasterDataPack.Reset();
		}
	}

	[Fact]
	public void PurchaseThroughTheBillingStandInEndsUnpaid()
	{
		var product = TreeData.Map;
		product["product_id"] = (TreeData)"jewel_pack_1";
		product["sales_schedule_id"] = (TreeData)3;
		int stone = Cache.user.param.stone;
		bool ended = false;

		PurchaseManager.instance.Purchase(new AppProductInfo(product), () => ended = true);

		Assert.True(ended);
		Assert.Contains("jewel_pack_1", Billing.StoreBilling.Requested);
		Assert.False(PurchaseManager.isPurchasing);
		Assert.Equal(PurchaseManager.PurchaseLogData.STATUS.END, AppKvsManager.user.GetPurchaseLogData("jewel_pack_1").status);
		Assert.True(AppKvsManager.user.isCleanPurchaseLog);
		// The stone count is unchanged: the purchase ends without paying out.
		Assert.Equal(stone, Cache.user.param.stone);
	}

	[Fact]
	public void ServerStandInSpeaksTheGamesCipherAndChecksTheNonceSignature()
	{
		var server = CipherServer.Start(Path.Combine(Path.GetTempPath(), "cipher-server"));
		try
		{
			JsonElement nonce = Call(server, "registration/nonce/", "{}");
			string sent = nonce.GetProperty("action").GetProperty("nonce").GetString();
			JsonElement refused = Call(server, "registration/createUser/", "{\"nonce\":\"" + sent + "\",\"signature\":\"0\"}");
			Assert.Equal(500, refused.GetProperty("common").GetProperty("status").GetInt32());

			sent = Call(server, "registration/nonce/", "{}").GetProperty("action").GetProperty("nonce").GetString();
			// The signature comes from the same UtilSecurity.GetNonceSecretValue that CipherServer
			// gives the server, so the two agree.
			JsonElement user = Call(server, "registration/createUser/", "{\"nonce\":\"" + sent + "\",\"signature\":\"" + UtilSecurity.GetNonceSecretValue(sent) + "\"}");
			Assert.Equal(200, user.GetProperty("common").GetProperty("status").GetInt32());
			Assert.NotNull(server.FindUser(user.GetProperty("action").GetProperty("uuid").GetString()));
		}
		finally
		{
			server.Stop();
		}
	}

	/// <summary>POSTs an API call as ServerAccess sends it (body encrypted) and decrypts the answer.</summary>
	static JsonElement Call(Server.ApiServer server, string api, string action)
	{
		byte[] body = UtilSecurity.EncryptionBytes(Encoding.UTF8.GetBytes("{\"common\":{},\"action\":" + action + "}"));
		using var http = new HttpClient();
		byte[] answer = http.PostAsync(server.BaseUrl + "/api/" + api, new ByteArrayContent(body)).Result.Content.ReadAsByteArrayAsync().Result;
		// Clone gives an element that stays usable on its own, apart from the parsed document.
		return JsonDocument.Parse(UtilSecurity.DecryptionBytes(answer)).RootElement.Clone();
	}
}
