using System.Collections.Generic;
using System.Text.RegularExpressions;
using MiniJSON;
using UnityEngine;
using System;
using Application = UnityEngine.Application;

/// <summary>
/// Answers true when the installed app is at least the server's version.
/// </summary>
public class VersionCheck : RequestHandler
{
    private static readonly string _pageName = "version.txt";
    private static readonly int[] _normalCodes = {};
    public string messageBody { get; private set; }
    public string pageName { get { return _pageName; } }
    public int[] normalCodes { get { return _normalCodes; } }
    private readonly Action<bool> onSuccess;
    private readonly ErrorResponse onFailed;

    public VersionCheck(Action<bool> onSuccess, ErrorResponse onFailed)
    {
        this.onSuccess = onSuccess;
        this.onFailed = onFailed;
    }

    public void OnResponse(bool isSuccess, string response, int code)
    {
        Dictionary<string, object> dic = Json.Deserialize(response) as Dictionary<string, object>;
        Regex rgx = new Regex("[^0-9]");
        // Parsing runs before the success check, so it runs on failed responses too. Each run of
        // digits is one part of the version.
        int[] current = ParseVersion(rgx, Application.version);
        int[] target = ParseVersion(rgx, MiniJSON.JsonUtil.GetStringValue(dic, "version", "0"));
        // Comparison is greater-or-equal, so a build newer than the server's version also counts
        // as current. Each numeric part is compared in order, so "1.3.0" is newer than "1.2.10".
        bool isUpToDate = CompareVersion(current, target) >= 0;

        if (isSuccess)
        {
            onSuccess.Invoke(isUpToDate);
        }
        else
        {
            onFailed.Invoke(new GameServerError(code));
        }
    }

    private static int[] ParseVersion(Regex rgx, string version)
    {
        List<int> parts = new List<int>();
        foreach (string part in rgx.Split(version))
        {
            if (part.Length > 0)
            {
                parts.Add(int.Parse(part));
            }
        }
        return parts.ToArray();
    }

    private static int CompareVersion(int[] a, int[] b)
    {
        for (int i = 0; i < Math.Max(a.Length, b.Length); i++)
        {
            int x = i < a.Length ? a[i] : 0;
            int y = i < b.Length ? b[i] : 0;
            if (x != y)
            {
                return x.CompareTo(y);
            }
        }
        return 0;
    }
}
