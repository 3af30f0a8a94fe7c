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
        // Parsing runs before the success check, so a non-numeric or empty version throws even on
        // failed responses.
        int current = int.Parse(rgx.Replace(Application.version, string.Empty));
        int target = int.Parse(rgx.Replace(MiniJSON.JsonUtil.GetStringValue(dic, "version", "0"), string.Empty));
        // Comparison is greater-or-equal, so a build newer than the server's version also counts
        // as current. Digits are joined without separators, so "1.2.10" becomes 1210 and "1.3.0"
        // becomes 130, making 1.2.10 compare as newer.
        bool isEqual = current >= target;

        if (isSuccess)
        {
            onSuccess.Invoke(isEqual);
        }
        else
        {
            onFailed.Invoke(new GameServerError(code));
        }
    }
}
