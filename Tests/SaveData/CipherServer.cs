using Server;

/// <summary>
/// The host's part for the server stand-in: its body cipher and createUser's nonce signature are the
/// game's own (UtilSecurity with this build's key), as the server project does not reference the game.
/// </summary>
public static class CipherServer
{
	public static ApiServer Start(string fileRoot)
	{
		var server = new ApiServer(fileRoot)
		{
			Encrypt = bytes => UtilSecurity.EncryptionBytes(bytes),
			Decrypt = bytes => UtilSecurity.DecryptionBytes(bytes),
			NonceSignature = UtilSecurity.GetNonceSecretValue,
		};
		server.Start();
		return server;
	}
}
