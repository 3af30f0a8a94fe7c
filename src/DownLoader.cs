using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Downloads a file into Application.persistentDataPath/parentPath/fileName and reports the result.
/// Unless the download is forced, a file already saved there is reported as FILE_EXITS without a
/// download. RETRY tries a failed download again, up to MaxRetries more times.
/// </summary>
public class DownLoader : MonoBehaviour
{
	private const int MaxRetries = 2;

	public void DownLoad(string url, string parentPath, string fileName, Action<DownResponse, WWW> callback, DownLoadType type)
	{
		StartCoroutine(DownLoadAux(url, parentPath, fileName, callback, type));
	}

	private IEnumerator DownLoadAux(string url, string parentPath, string fileName, Action<DownResponse, WWW> callback, DownLoadType type)
	{
		string filePath = FileUtile.GetFullPath(parentPath, fileName);
		if (type != DownLoadType.FORCE_DOWNLOAD && File.Exists(filePath))
		{
			callback(DownResponse.FILE_EXITS, null);
			yield break;
		}

		int retries = type == DownLoadType.RETRY ? MaxRetries : 0;
		WWW www;
		while (true)
		{
			www = new WWW(url);
			yield return www;
			if (string.IsNullOrEmpty(www.error))
				break;
			if (retries-- <= 0)
			{
				callback(DownResponse.DOWN_ERROR, www);
				yield break;
			}
		}

		try
		{
			Directory.CreateDirectory(Path.GetDirectoryName(filePath));
		}
		catch (Exception)
		{
			callback(DownResponse.PATH_ERROR, www);
			yield break;
		}

		try
		{
			File.WriteAllBytes(filePath, www.bytes);
		}
		catch (Exception)
		{
			callback(DownResponse.FILE_NOWRITE, www);
			yield break;
		}
		callback(DownResponse.FILE_SAVED, www);
	}
}

/// <summary>
/// Files saved by DownLoader, under Application.persistentDataPath.
/// </summary>
public static class FileUtile
{
	/// <summary>
	/// The file name at the end of a URL's path ("http://host/a/banner.png?v=2" gives "banner.png"),
	/// or an empty string when the path does not end in a name with an extension.
	/// </summary>
	public static string GetPathInFileName(string url)
	{
		if (string.IsNullOrEmpty(url))
			return string.Empty;
		string path = url;
		int end = path.IndexOfAny(new char[] { '?', '#' });
		if (end >= 0)
			path = path.Substring(0, end);
		string name = path.Substring(path.LastIndexOf('/') + 1);
		return name.IndexOf('.') > 0 ? name : string.Empty;
	}

	/// <summary>
	/// The saved file's bytes, or an empty array when it cannot be read.
	/// </summary>
	public static byte[] GetBytes(string parentPath, string fileName)
	{
		try
		{
			return File.ReadAllBytes(GetFullPath(parentPath, fileName));
		}
		catch (Exception)
		{
			return new byte[0];
		}
	}

	public static string GetFullPath(string parentPath, string fileName)
	{
		return Path.Combine(Application.persistentDataPath, parentPath ?? string.Empty, fileName);
	}
}
