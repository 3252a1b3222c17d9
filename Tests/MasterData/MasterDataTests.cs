using System;
using System.Collections;
using System.IO;
using System.Threading;
using Xunit;

/// <summary>
/// Master data as the start loads it: the server stand-in serves a small data set written here, each
/// table is downloaded with ResourceDownLoad.AddDbJson's access and MasterDataPack reads it back.
/// In the PlayerLoop collection as the story test: both point the game's server address at their own server.
/// </summary>
[Collection("PlayerLoop")]
public class MasterDataTests : IClassFixture<MasterDataTests.Downloaded>
{
	public class Downloaded : IDisposable
	{
		readonly Server.ApiServer server;

		public Downloaded()
		{
			string folder = Directory.CreateTempSubdirectory().FullName;
			File.WriteAllText(Path.Combine(folder, "m_chara.json"), "{\"columns\":[\"chara_id\",\"chara_name\",\"prefix\"],\"data\":[[1,\"Ichika\",\"t01\"],[2,\"Futaba\",\"t02\"]]}");
			File.WriteAllText(Path.Combine(folder, "m_chara_rank.json"), "{\"columns\":[\"chara_id\",\"chara_rank\",\"attr_red\"],\"data\":[[1,1,10],[1,2,20],[2,1,30]]}");
			File.WriteAllText(Path.Combine(folder, "m_card_skill.json"), "{\"columns\":[\"card_skill_id\",\"skill_level\",\"order_no\"],\"data\":[[101,1,3]]}");
			server = new Server.ApiServer(Path.Combine(folder, "served"))
			{
				Encrypt = bytes => UtilSecurity.EncryptionBytes(bytes),
				FileName = path => FileManager.HashFilename(path, false, false),
			};
			server.PublishMasterData(folder);
			server.Start();
			Environment.SetEnvironmentVariable("SYROBEX_SERVER_URL", server.BaseUrl);
			APP_CONFIG.Init();

			var downloader = new ResourceDownLoad();
			foreach (string table in server.MasterTables)
			{
				FileManager.Instance.LocalFileDelete(DEFINE_FILE.TEMP_PATH, "master/" + table + ".json");
				downloader.AddDbJson(table);
			}
			foreach (ResourceAccess access in downloader.accessList.Values)
			{
				Assert.True(access.Sending());
				Run(access.Requesting());
				Assert.Equal(Access.Status.Success, access.status);
			}
			MasterDataPack.Reset();
		}

		/// <summary>Runs a coroutine to its end, waiting out the request it polls.</summary>
		static void Run(IEnumerator routine)
		{
			while (routine.MoveNext())
			{
				if (routine.Current is IEnumerator inner) Run(inner);
				else Thread.Sleep(1);
			}
		}

		public void Dispose()
		{
			server.Stop();
		}
	}

	[Fact]
	public void RowsComeBackByIdFromTheDownloadedTables()
	{
		Assert.Equal("Ichika", Cache.mst.GetCharaData(1).charaName);
		Assert.Equal("t02", Cache.mst.GetCharaData(2).resourcePrefix);
		Assert.Equal(3, Cache.mst.skillData[101][1].orderNo);
	}

	[Fact]
	public void AMissingIdOrTableGivesNull()
	{
		Assert.Null(Cache.mst.GetCharaData(3));
		Assert.Null(Cache.mst.GetItemData(1));
	}

	[Fact]
	public void ATableKeyedByTwoFieldsAnswersEachPair()
	{
		Assert.Equal(20, Cache.mst.GetCharaRankData(1, 2).attrRed);
		Assert.Equal(30, Cache.mst.GetCharaRankData(2, 1).attrRed);
		Assert.Null(Cache.mst.GetCharaRankData(2, 2));
	}
}
