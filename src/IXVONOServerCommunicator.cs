/*
 * Sends requests to the game server with Unity's WWW and turns each reply into a call on the
 * request's OnResponse handler. SendRequest runs two coroutines in order on the owning
 * MonoBehaviour. SendAndWaitResponse sends the body with a length checksum appended and keeps
 * trying until the timeout runs out. ProcessResponse then strips and checks the checksum and the
 * leading response code. Before the handler runs, the reply's server_condition and device_id
 * fields can close the application behind a popup.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Text;
using System.Collections.Generic;

public class IXVONOServerCommunicator
{
    readonly string serverAddress;
    readonly float timeout;
    readonly StartCoroutineFunc StartCoroutine;

    delegate Coroutine StartCoroutineFunc(IEnumerator routine);

    static readonly Encoding encoding = Encoding.UTF8;

    private const char CODE_SEPERATOR = '&';

    static class CheckSum
    {
        const char CHECKSUM_SEPERATOR = '&';

        /// <summary>
        /// The checksum is the body's character count, so "abc" is sent as "abc&amp;3".
        /// </summary>
        public static string AddCheckSum(string serializedString)
        {
            var checkSum = CalculateCheckSum(serializedString);
            return serializedString + CHECKSUM_SEPERATOR + checkSum;
        }

        static int CalculateCheckSum (string serializedString)
        {
            return serializedString.Length;
        }
		
        public static bool ValidateCheckSum (string serializedString, out string messageBody)
		{
			// The last separator is used because the body may itself contain '&'. For "200&{}&6"
			// the body is "200&{}", whose length of 6 matches.
			int sepIndex = serializedString.LastIndexOf(CHECKSUM_SEPERATOR);

			if (sepIndex < 0) {
				messageBody = null;
				return false;
			}

			string sChecksum = serializedString.Substring (sepIndex + 1);
			string body = serializedString.Substring (0, sepIndex);

			int checksum;
			if (!int.TryParse (sChecksum, out checksum)) {
				messageBody = null;
				return false;
			}
			int calcChecksum = CalculateCheckSum (body);

			if (checksum == calcChecksum) {
				messageBody = body;
				return true;
			} else {
				messageBody = null;
				return false;
			}
		}
    }

    public IXVONOServerCommunicator(MonoBehaviour owner, string serverAddress, float timeout)
    {
        this.serverAddress = serverAddress;
        this.timeout = timeout;
        this.StartCoroutine = owner.StartCoroutine;
    }

    delegate void ServerResponseHandler(bool isSuccess, string response, int code);

    public Coroutine SendRequest(int userId, RequestHandler request)
    {
        return StartCoroutine(SendRequestAux(userId, request));
    }

    IEnumerator SendRequestAux(int userId, RequestHandler request)
    {
        bool isSuccess = false;
        string response = string.Empty;

        {
            // Copies the first coroutine's result into locals that the ProcessResponse step reads
            // once the send has finished.
            Action<bool, string> onResponse = (out_isSuccess, out_response) =>
            {
                isSuccess = out_isSuccess;
                response = out_response;
            };

            yield return StartCoroutine(SendAndWaitResponse(request.pageName, request.messageBody, userId, onResponse));
        }

        yield return StartCoroutine(ProcessResponse(isSuccess, response, request.OnResponse, request.normalCodes, userId));
    }

    private IEnumerator SendAndWaitResponse(string target, string jsonData, int userId, Action<bool, string> response)
    {
        bool noError = true;

        // threshold only decides whether a new attempt is started. Each attempt also has its own
        // timer of the full timeout, counted down by frame time.
        ScheduledTime threshold = ScheduledTime.After(timeout);

        WWW www = null;
        while (threshold.remainedSeconds > 0)
        {
            www = Send(serverAddress + target, jsonData, userId);

            var remainedTime = timeout;
            while (!www.isDone)
            {
                yield return null;

                remainedTime -= Time.deltaTime;
                if (remainedTime <= 0)
                {
                    // An attempt that runs out its timer is disposed, and the loop starts another
                    // if the threshold has not passed.
                    www.Dispose();
                    www = null;
                    break;
                }
            }

            if (www == null)
            {
                continue;
            }

            var isSuccess = string.IsNullOrEmpty(www.error) == noError;
            if (isSuccess)
            {
                response(true, www.text.Trim());
                yield break;
            }
        }

        // A null www means the last attempt timed out. Otherwise the last attempt's error text is
        // reported.
        if (www == null)
        {
            response(false, "request timeout");
        }
        else
        {
            response(false, www.error);
        }
    }

    static WWW Send(string target, string jsonData, int userId)
    {
        if (string.IsNullOrEmpty(jsonData))
        {
            // An empty body is sent as a GET with no checksum. Any other body is posted with its
            // checksum attached.
            return new WWW(target);
        }
        else
        {
            var withCheckSum = CheckSum.AddCheckSum(jsonData);
            return new WWW(target, StringToByte(withCheckSum, userId.ToString()));
        }
    }

    static IEnumerator ProcessResponse(bool succeed, string response, ServerResponseHandler onResponse, int[] normalCodes, int userId)
    {
        // When there are no normal codes, a successful reply goes to the handler raw with code 0,
        // skipping the checksum, code, server_condition and device_id checks.
        var doesNotNeedAnyResponse = (normalCodes == null) || (normalCodes.Length <= 0);
        if (succeed && doesNotNeedAnyResponse)
        {
            if (response != null && onResponse != null)
            {
                onResponse(succeed, response, 0);
            }

            yield break;
        }

        // This code is reported when the transport failed. ValidateResponse replaces it when the
        // transport succeeded.
        int code = (int)GameServerError.Defined.CANNOT_ACCESS_TO_SERVER;
        if (succeed)
        {
            succeed = ValidateResponse(response, normalCodes, out response, out code);
        }

		// After validation, response holds the body without checksum and code, for example "{...}"
		// from "200&{...}&7". A missing server_condition counts as 1, so the app keeps running.
		var responseJson = MiniJSON.Json.Deserialize (response) as Dictionary<string, object>;
		int serverCondition = MiniJSON.JsonUtil.GetIntValue (responseJson, "server_condition", 1);
		if (serverCondition <= 0) {
			var popup = NotificationPopup.PopupAndQuit ("ServerCheck");
			while (!popup.isClosed)
				yield return null;

			Application.Quit ();
		}

		if (GameServerManager.IsDeviceIdInit ()) {
			string devcieid = MiniJSON.JsonUtil.GetStringValue (responseJson, "device_id", String.Empty);
			// Only a non-empty device_id that differs from this device's identifier leads to the
			// quit. An absent field is ignored.
			if (devcieid != String.Empty && devcieid != SystemInfo.deviceUniqueIdentifier) {
				var popup = NotificationPopup.PopupAndQuit ("ANOTHER_DEVICE_LOGIN");
				while (!popup.isClosed)
					yield return null;

				Application.Quit ();
			}
		}

        if (onResponse != null)
        {
            onResponse(succeed, response, code);
        }
    }

    static bool ValidateResponse(string subject, int[] normalCodes, out string out_string, out int code)
    {
        // Checks run in order: empty text, checksum, code prefix, legacy format, then membership
        // in normalCodes. The first failure sets the message and code.
        if(string.IsNullOrEmpty(subject))
        {
            out_string = "empty response text has returned";
            code = (int)GameServerError.Defined.EMPTY_RESPONSE;
            return false;
        }

        string payload;
        if(!CheckSum.ValidateCheckSum(subject, out payload))
        {
            out_string = "checksum validation failed : " + subject;
            code = (int)GameServerError.Defined.CHECKSUM_VALIDATION_FAILED;
            return false;
        }

        if(!TearOffCodeFromPayload(payload, out code, out out_string))
        {
            return false;
        }

        // A payload with no '&' that is not an integer, such as "OK", comes back from
        // TearOffCodeFromPayload with this code and is rejected here as legacy.
        if (code == (int)GameServerError.Defined.CANNOT_FIND_RESPONSE_CODE)
        {
            out_string = "Legacy response received : " + subject;
            return false;
        }

        // A local copy is needed because a lambda cannot capture an out parameter.
        int codeLocal = code;
        if (Array.Exists(normalCodes, sample => codeLocal == sample) == false)
        {
            out_string = "Error code has returned from server : " + code;
            return false;
        }

        return true;
    }

    static bool TearOffCodeFromPayload(string payload, out int code, out string body)
    {
        int codeSepIndex = payload.IndexOf(CODE_SEPERATOR);
        // A payload that is only a number, such as "200", gives that code and a null body.
        if(codeSepIndex < 0) // failed to tear off code section
        {
            if(int.TryParse(payload, out code)) // Is this only code?
            {
                body = null;
                return true;
            }
            else
            {
                code = (int)GameServerError.Defined.CANNOT_FIND_RESPONSE_CODE;
                body = payload;
                return true;
            }
        }

        // The code is taken before the first '&', so "200&a&b" gives code 200 and body "a&b".
        var codeStr = payload.Substring(0, codeSepIndex);
        if(!int.TryParse(codeStr, out code))
        {
            code = (int)GameServerError.Defined.CANNOT_FIND_RESPONSE_CODE;
            body = "Failed to tear off code from '" + payload + "'";
            return false;
        }

        body = payload.Substring(codeSepIndex + 1);
        return true;
    }

    static byte[] StringToByte(string subject, string userId)
    {
        // Encodes the body as UTF-8. The checksum counts characters, so non-ASCII text takes more
        // bytes than its checksum value.
        return encoding.GetBytes(subject);
    }
}
