/*
 * Builds a crash report from an exception message and stack trace, adds device, app and player
 * details, and posts it as a request whose reply is ignored. The body is serialized once in the
 * constructor, so the device data and player id are those at construction time.
 */
using MiniJSON;
using System.Collections.Generic;
using UnityEngine;


public class SendException : RequestHandler {
    public const string pageName = "norratia_crash.php";

    private readonly System.Action<string> onSuccess;
    private readonly ErrorResponse onError;

    private const string MESSAGE = "message";
    private const string STACK_TRACE = "stackTrace";
    private const string DEVICE_NAME = "deviceName";
    private const string DEVICE_MODEL = "deviceModel";
    private const string OS = "os";
    private const string USER_ID = "userId";
    private const string USER_DATA = "userData";
    private const string APP_VERSION = "appVersion";
    private const string TIME = "time";

    public SendException(string message, string stackTrace) {
        this.messageBody = CreateMessage(message, stackTrace);
    }

    public string messageBody {
        get;
        private set;
    }

    private string CreateMessage(string message, string stackTrace) {
        var root = new Dictionary<string, object>(9);
        root.Add(MESSAGE, message);
        root.Add(STACK_TRACE, stackTrace);
        root.Add(DEVICE_NAME, SystemInfo.deviceName);
        root.Add(DEVICE_MODEL, SystemInfo.deviceModel);
        root.Add(OS, SystemInfo.operatingSystem);
        root.Add(APP_VERSION, Application.version);
        // time and userData are always sent as explicit nulls.
        root.Add(TIME, null);
        // A non-positive local player id is sent as 0, so -1 becomes 0 while 42 stays 42.
        root.Add(USER_ID, (PassiveSingleton<LocalPlayerController>.Instance.id <= 0) ? 0 : PassiveSingleton<LocalPlayerController>.Instance.id);
        root.Add(USER_DATA, null);
        return Json.Serialize(root);
    }

    /// <summary>
    /// Empty: no callback runs, whatever the server answers.
    /// </summary>
    public void OnResponse(bool isSuccess, string response, int code) {
    }


    string RequestHandler.pageName {
        get { return SendException.pageName; }
    }

    int[] RequestHandler.normalCodes {
        get { return SendException.normalCodes; }
    }

    /// <summary>
    /// A single element whose value is 0.
    /// </summary>
    public static readonly int[] normalCodes = new int[1];
}
