using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

/// <summary>
/// The client hash sent with login: a SHA-256 of the game's own code file, so the server can tell
/// which build logs in. Generate gives it as lower-case hex; GenerateHash as bytes.
/// </summary>
public class ClientHashData : GenericSingleton<ClientHashData>, ClientHashGenerator
{
	private byte[] cachedHash;

	/// <summary>
	/// Runs GenerateHash itself, so it needs no nested-coroutine support. onFinish is not called when
	/// the code file cannot be read.
	/// </summary>
	public IEnumerator Generate(Action<string> onFinish)
	{
		string hash = null;
		IEnumerator generating = GenerateHash(bytes => hash = BitConverter.ToString(bytes).Replace("-", string.Empty).ToLowerInvariant());
		while (generating.MoveNext())
			yield return generating.Current;
		if (hash != null)
			onFinish(hash);
	}

	public IEnumerator GenerateHash(Action<byte[]> onFinish)
	{
		if (cachedHash == null)
		{
			// Reading and hashing start on the next frame, so the caller's frame is not held up.
			yield return null;
			try
			{
				using (SHA256 sha = SHA256.Create())
				using (FileStream code = File.OpenRead(typeof(ClientHashData).Assembly.Location))
				{
					cachedHash = sha.ComputeHash(code);
				}
			}
			catch (Exception e)
			{
				Debug.LogWarning("Cannot make the client hash : " + e.Message);
				yield break;
			}
		}
		onFinish(cachedHash);
	}
}
