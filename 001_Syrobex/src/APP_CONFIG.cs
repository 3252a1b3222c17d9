/*
 * Sets up where the app connects and how its data is encrypted. Init must run before
 * currentServerPathSetting is read: it takes the server base URL from an environment variable,
 * falls back to a built-in default, and derives the API and resource paths from it. SECURITY
 * derives its AES key, IV and database key from one build constant. Its encryptor and decryptor
 * properties build a new transform on each read.
 */
using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// アプリの接続先と暗号の設定. 値はこのビルドのもの.
/// 接続先は環境変数 SYROBEX_SERVER_URL（無ければ http://127.0.0.1:8080）のサーバで、
/// API は "/api/"、リソースは "/resource/"（バージョン付きは "/resource/バージョン/"）の下.
/// </summary>
public static class APP_CONFIG
{
	const string SERVER_URL_ENV = "SYROBEX_SERVER_URL";
	const string DEFAULT_SERVER_URL = "http://127.0.0.1:8080";

	public enum SERVER_TYPE
	{
		/// <summary>この端末のサーバ.</summary>
		LOCAL,
	}

	/// <summary>
	/// サーバのパス. resourcePathRoot はバージョンを {0} に入れる書式.
	/// </summary>
	[Serializable]
	public class ServerPathSetting
	{
		public SERVER_TYPE serverType;
		public string apiPathBase;
		public string apiPathSSLBase;
		public string resourcePathRoot;
		public string resourcePathNoVersion;
		/// <summary>リソースを CDN から読む（URL にキャッシュ避けの引数を付けない）.</summary>
		public bool isCDNServer;
	}

	/// <summary>Init で決まる接続先.</summary>
	public static ServerPathSetting currentServerPathSetting { get; private set; }

	/// <summary>
	/// 接続先を決める.
	/// </summary>
	public static void Init()
	{
		string url = Environment.GetEnvironmentVariable(SERVER_URL_ENV);
		if (string.IsNullOrEmpty(url))
		{
			url = DEFAULT_SERVER_URL;
		}
		// Trailing slashes are stripped so the appended paths never double them; a base ending in
		// "/" still yields base + "/api/" with a single slash.
		url = url.TrimEnd('/');

		var setting = new ServerPathSetting();
		setting.serverType = SERVER_TYPE.LOCAL;
		setting.apiPathBase = url + "/api/";
		setting.apiPathSSLBase = url + "/api/";
		// This is a format string whose {0} takes the resource version; resourcePathNoVersion is
		// the same root without it.
		setting.resourcePathRoot = url + "/resource/{0}/";
		setting.resourcePathNoVersion = url + "/resource/";
		setting.isCDNServer = false;
		currentServerPathSetting = setting;
		AppDebug.Log("server: " + url, AppDebug.DEVELOP_TAG);
	}

	/// <summary>
	/// 暗号の設定. データは AES-256-CBC（PKCS7）で、鍵は BUILD_SECRET の SHA-256、IV はその MD5.
	/// データベースの鍵は BUILD_SECRET + ":db" の SHA-256 の16進文字列.
	/// </summary>
	public static class SECURITY
	{
		/// <summary>このビルドの秘密. 保存データとサーバのデータはこれで暗号化する.</summary>
		const string BUILD_SECRET = "syrobex-local-build";

		/// <summary>キーチェーンに保存する値の名前.</summary>
		public const string KEY_UUID = "uuid";
		public const string KEY_USERID = "user_id";
		public const string KEY_USERCODE = "user_code";

		/// <summary>
		/// Computed once at type initialisation: the SHA-256 of the UTF-8 bytes of the build
		/// constant followed by ":db", written as 64 lowercase hex characters.
		/// </summary>
		public static readonly string KEY_DB_DECRYPT_STR = ToHex(SHA256.HashData(Encoding.UTF8.GetBytes(BUILD_SECRET + ":db")));

		/// <summary>使うたびに新しく作る（変換はスレッドをまたいで共有できないため）.</summary>
		public static ICryptoTransform ENCRYPTOR_TRANSFORM
		{
			// Each read builds its own Aes and disposes it when the using block ends; the
			// transform created from it goes to the caller and is not shared with other reads.
			get { using (var aes = CreateAes()) { return aes.CreateEncryptor(); } }
		}

		public static ICryptoTransform DECRYPTOR_TRANSFORM
		{
			get { using (var aes = CreateAes()) { return aes.CreateDecryptor(); } }
		}

		static Aes CreateAes()
		{
			var secret = Encoding.UTF8.GetBytes(BUILD_SECRET);
			var aes = Aes.Create();
			aes.Mode = CipherMode.CBC;
			aes.Padding = PaddingMode.PKCS7;
			aes.Key = SHA256.HashData(secret);
			// The 16-byte MD5 digest matches the AES block size an IV needs, and the 32-byte
			// SHA-256 digest gives a 256-bit key.
			aes.IV = MD5.HashData(secret);
			return aes;
		}

		static string ToHex(byte[] bytes)
		{
			var sb = new StringBuilder(bytes.Length * 2);
			foreach (var b in bytes)
			{
				// "x2" writes two lowercase hex digits per byte, so byte 10 becomes "0a" and the
				// string is twice the byte count.
				sb.Append(b.ToString("x2"));
			}
			return sb.ToString();
		}
	}
}
