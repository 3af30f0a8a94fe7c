using System;
using UnityEngine;

public static class UrlRedirector
{
	/// <summary>
	/// Opens the page, adding "http://" when the address has no scheme (for example "example.com").
	/// </summary>
	public static void AddHttp(string url)
	{
		if (string.IsNullOrEmpty(url))
			return;
		if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) == false
			&& url.StartsWith("https://", StringComparison.OrdinalIgnoreCase) == false)
			url = "http://" + url;
		Application.OpenURL(url);
	}

	/// <summary>
	/// True for an absolute http or https address.
	/// </summary>
	public static bool IsValidURL(string url)
	{
		Uri uri;
		return Uri.TryCreate(url, UriKind.Absolute, out uri)
			&& (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
	}
}
