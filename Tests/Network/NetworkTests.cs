using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's network against the server stand-in (its cipher plugged in as the host does): an API
/// call whose MiniJSON body the server reads and whose answer comes back as AppData, a download of a
/// file into the cache, and the app error for a file the server does not have.
/// </summary>
[Collection("PlayerLoop")]
public class NetworkTests : IDisposable
{
	readonly Server.ApiServer server;

	public NetworkTests()
	{
		PlayerLoop.Reset();
		server = StartHost();
	}

	/// <summary>
	/// The server stand-in that APP_CONFIG points at, and the Main scene's managers that talk to it:
	/// AppManager with its thread manager, the access manager's loaders, the file manager.
	/// </summary>
	internal static Server.ApiServer StartHost()
	{
		var server = CipherServer.Start(Directory.CreateTempSubdirectory().FullName);
		server.FileName = path => FileManager.HashFilename(path, false, false);
		Environment.SetEnvironmentVariable("SYROBEX_SERVER_URL", server.BaseUrl);
		var host = new GameObject("AppManager");
		var app = host.AddComponent<AppManager>();
		app.threadMgr = host.AddComponent<ThreadMonoManager>();
		host.AddComponent<AccessMonoManager>().Init(host.transform);
		// The file manager that the Main scene's start makes (its InitIE also copies the preset bundles
		// shipped in StreamingAssets, which are not here): the loaders save file revisions through it.
		_ = FileManager.Instance;
		APP_CONFIG.Init();
		return server;
	}

	public void Dispose()
	{
		server.Stop();
		PlayerLoop.Reset();
	}

	/// <summary>Frames until the condition holds, waiting on the server between them.</summary>
	internal static bool Until(Func<bool> condition)
	{
		return PlayerLoop.RunUntil(() => { Thread.Sleep(1); return condition(); }, 3000);
	}

	/// <summary>A new user of the server stand-in, logged in as the start does it: registered, then auth/login keeps the auth key.</summary>
	internal static void Login()
	{
		AppData got = null;
		void Call(Access api) { got = null; AccessMonoManager.Instance.AccessSet(api); Assert.True(Until(() => got != null)); }
		Call(new ApiAccess("registration/nonce/", new Dictionary<object, object>(), (a, d) => got = d, null, null));
		string nonce = (string)got["action"]["nonce"];
		Call(new ApiAccess("registration/createUser/", new Dictionary<object, object> { { "nonce", nonce }, { "signature", UtilSecurity.GetNonceSecretValue(nonce) } }, (a, d) => got = d, null, null));
		Call(new LoginAccess("auth/login/", new Dictionary<object, object> { { "uuid", (string)got["action"]["uuid"] } }, (a, d) => got = d, null, null));
		Assert.True(Access.isLogined);
	}

	/// <summary>
	/// Master tables (JSON in the {"columns":[...],"data":[[...]]} form) served by the server stand-in and
	/// downloaded as the start does (AddDbJson through the loaders); MasterDataPack then reads them afresh.
	/// </summary>
	internal static void LoadMasterData(Server.ApiServer server, params (string table, string json)[] tables)
	{
		string folder = Directory.CreateTempSubdirectory().FullName;
		bool done = false;
		var dl = new ResourceDownLoad(_ => done = true);
		foreach (var (table, json) in tables)
		{
			File.WriteAllText(Path.Combine(folder, table + ".json"), json);
			AppMgrs.file.LocalFileDelete(DEFINE_FILE.TEMP_PATH, "master/" + table + ".json");
			dl.AddDbJson(table);
		}
		server.PublishMasterData(folder);
		AccessMonoManager.Instance.AccessKeeperSet(dl, Access.LOADER_TYPE.DownloadProgress);
		Assert.True(Until(() => done));
		MasterDataPack.Reset();
	}

	[Fact]
	public void ApiCallSendsItsMiniJsonBodyAndTheAnswerComesBackAsAppData()
	{
		AppData got = null;
		AccessMonoManager.Instance.AccessSet(new ApiAccess("registration/nonce/", new Dictionary<object, object>(), (a, d) => got = d, null, null));
		Assert.True(Until(() => got != null));
		string nonce = (string)got["action"]["nonce"];
		Assert.False(string.IsNullOrEmpty(nonce));
		Assert.Equal(200, (int)got["common"]["status"]);

		// The server takes the new user only if the nonce and its signature arrive intact in the body.
		got = null;
		var body = new Dictionary<object, object> { { "nonce", nonce }, { "signature", UtilSecurity.GetNonceSecretValue(nonce) } };
		AccessMonoManager.Instance.AccessSet(new ApiAccess("registration/createUser/", body, (a, d) => got = d, null, null));
		Assert.True(Until(() => got != null));
		var user = server.FindUser((string)got["action"]["uuid"]);
		Assert.Equal(user.userId, (string)got["action"]["user_id"]);
		Assert.Equal(new[] { "registration/nonce/", "registration/createUser/" }, server.Received);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void AWholeNumberInAnAnswerReadsAsAFloatOrADouble()
	{
		// A float field (an adv command's "speed", a modal's "width") that the JSON writes as 2, not 2.0.
		AppData got = MiniJsonData.Deserialize("{\"speed\":2,\"width\":1.5}");
		Assert.Equal(2f, (float)got["speed"]);
		Assert.Equal(2.0, (double)got["speed"]);
		Assert.Equal(1.5f, (float)got["width"]);
	}

	[Fact]
	public void DownloadPutsTheFileIntoTheCache()
	{
		byte[] served = Serve("master/m_test.json", "{\"columns\":[\"id\"],\"data\":[[1]]}");
		AppMgrs.file.LocalFileDelete(DEFINE_FILE.TEMP_PATH, "master/m_test.json");
		Assert.False(AppMgrs.file.LocalFileIsIn(DEFINE_FILE.TEMP_PATH, "master/m_test.json"));
		bool done = false;
		var dl = new ResourceDownLoad(_ => done = true);
		dl.AddDbJson("m_test");
		AccessMonoManager.Instance.AccessKeeperSet(dl, Access.LOADER_TYPE.DownloadProgress);

		Assert.True(Until(() => done));
		Assert.True(AppMgrs.file.LocalFileIsIn(DEFINE_FILE.TEMP_PATH, "master/m_test.json"));
		Assert.Equal(served, FileManager.LocalFileRead(DEFINE_FILE.TEMP_PATH, "master/m_test.json", false));

		// A zip's download (ZipAccess) tells its caller the zip's name once it is extracted.
		var zip = new MemoryStream();
		using (var archive = new System.IO.Compression.ZipArchive(zip, System.IO.Compression.ZipArchiveMode.Create, true))
		using (var entry = new StreamWriter(archive.CreateEntry("a.txt").Open())) entry.Write("a");
		var file = Path.Combine(server.FileRoot, FileManager.HashFilename("zip/test.zip", false, false));
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		File.WriteAllBytes(file, UtilSecurity.EncryptionBytes(zip.ToArray()));
		string unzipped = null;
		AccessMonoManager.Instance.AccessSet(new ZipAccess("test.zip", name => unzipped = name, null));
		Assert.True(Until(() => unzipped == "test.zip"));
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void MissingFileGivesTheDownloadAppErrorAndCancels()
	{
		AppException.RemoveAppError(DEFINE_APP.ERROR.FE21105);
		bool done = false, canceled = false;
		var dl = new ResourceDownLoad(_ => done = true);
		dl.SetCancelCallback(() => canceled = true);
		dl.AddDbJson("m_none");
		AccessMonoManager.Instance.AccessKeeperSet(dl, Access.LOADER_TYPE.DownloadProgress);

		Assert.True(Until(() => canceled));
		Assert.False(done);
		Assert.Contains(DEFINE_APP.ERROR.FE21105, AppException.GetAppErrorList());
		Assert.Empty(PlayerLoop.Exceptions);
	}

	/// <summary>A file of the server's folder, encrypted and under the hashed name the client asks for.</summary>
	byte[] Serve(string path, string text)
	{
		var file = Path.Combine(server.FileRoot, FileManager.HashFilename(path, false, false));
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		byte[] bytes = UtilSecurity.EncryptionBytes(Encoding.UTF8.GetBytes(text));
		File.WriteAllBytes(file, bytes);
		return bytes;
	}
}
