/*
 * Request handler for the server_condition.txt page. It passes the page's boolean content to
 * onSuccess, or passes a GameServerError built from the status code to onFailed. No status codes
 * are listed as normal.
 */
using System;
using UnityEngine;

public class ServerConditionCheck : RequestHandler
{
    private static readonly string _pageName = "server_condition.txt";
    private static readonly int[] _normalCodes = new int[0];

    private readonly Action<bool> onSuccess;
    private readonly ErrorResponse onFailed;

    public ServerConditionCheck(Action<bool> onSuccess, ErrorResponse onFailed)
    {
        this.onSuccess = onSuccess;
        this.onFailed = onFailed;
    }

    public string messageBody { get; private set; }

    public string pageName
    {
        get { return _pageName; }
    }

    public int[] normalCodes
    {
        get { return _normalCodes; }
    }

    public void OnResponse(bool isSuccess, string response, int code)
    {
        bool serverCondition = false;
        // Text that does not parse as a boolean yields false. GameServerError maps non-negative or
        // undefined codes to INTERNAL_SERVER_ERROR.
        bool.TryParse(response, out serverCondition);

        if (isSuccess)
            onSuccess(serverCondition);
        else
            onFailed(new GameServerError(code));
    }
}
