using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// 暗号のユーティリティ. 保存データ、API の本文、ダウンロードしたファイルの暗号化と復号.
/// 変換を渡さなければ APP_CONFIG.SECURITY のもの（このビルドの鍵）を使う. 文字列は UTF-8 で、暗号文は Base64.
/// </summary>
public static class UtilSecurity
{
	public static byte[] EncryptionBytes(byte[] bytes, ICryptoTransform transform = null)
	{
		if (transform == null)
		{
			transform = APP_CONFIG.SECURITY.ENCRYPTOR_TRANSFORM;
		}
		return transform.TransformFinalBlock(bytes, 0, bytes.Length);
	}

	/// <summary>
	/// 復号. このビルドの鍵で暗号化されていないデータは CryptographicException.
	/// </summary>
	public static byte[] DecryptionBytes(byte[] bytes, ICryptoTransform transform = null)
	{
		if (transform == null)
		{
			transform = APP_CONFIG.SECURITY.DECRYPTOR_TRANSFORM;
		}
		return transform.TransformFinalBlock(bytes, 0, bytes.Length);
	}

	public static string EncryptionString(string text, ICryptoTransform transform = null)
	{
		return Convert.ToBase64String(EncryptionBytes(Encoding.UTF8.GetBytes(text), transform));
	}

	public static string DecryptionString(string text, ICryptoTransform transform = null)
	{
		return Encoding.UTF8.GetString(DecryptionBytes(Convert.FromBase64String(text.Trim()), transform));
	}

	/// <summary>
	/// ファイルを復号する変換. ファイルはどれもこのビルドの鍵で暗号化されている
	/// （ZipAccess が展開したファイルも ENCRYPTOR_TRANSFORM で書いて同じ名前で読み戻す）ので、名前で鍵は変わらない.
	/// 変換はスレッドをまたいで共有できないので呼ぶたびに作る.
	/// </summary>
	public static ICryptoTransform MakeDecryptorTransform(string fileName)
	{
		return APP_CONFIG.SECURITY.DECRYPTOR_TRANSFORM;
	}

	/// <summary>
	/// ユーザ登録で nonce に付ける署名. このビルドの鍵で暗号化した nonce の SHA-256（16進小文字）.
	/// </summary>
	public static string GetNonceSecretValue(string nonce)
	{
		byte[] hash = SHA256.HashData(EncryptionBytes(Encoding.UTF8.GetBytes(nonce)));
		return Convert.ToHexString(hash).ToLowerInvariant();
	}
}
