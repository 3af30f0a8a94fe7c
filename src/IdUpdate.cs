/*
 * Links a social account id to a game user index, optionally as an account change, and returns the
 * server's status together with a user index. After a successful transport call, the body only has
 * to be a JSON object. status and user_idx are then read without being required.
 */
using System;
using System.Collections.Generic;
using MiniJSON;

public class IdUpdate : RequestHandler {
    public const string pageName = "jbn_id_update.php";

    public static readonly int[] normalCodes = new int[] {
        5600,  //Success
    };


    readonly Action<bool, string> onSuccess;
    readonly ErrorResponse onError;

    public IdUpdate(int userId, string socialId, bool isChange, Action<bool, string> onSuccess, ErrorResponse onError) {
        this.messageBody = CreateMessage(userId, socialId, isChange);
        this.onSuccess = onSuccess;
        this.onError = onError;
    }

    public string messageBody { get; private set; }

    private string CreateMessage(int userId, string socialId, bool isChange) {
        var dic = new Dictionary<string, object>( 4 );
        dic.Add( "user_idx", userId );
        dic.Add( "user_id", socialId );
        // The change flag is sent as the integer 1 or 0, not as a JSON boolean.
        dic.Add( "change_account", isChange ? 1 : 0 );
        dic.Add( "device_type", 1 );    //android = 1, ios = 2
        return Json.Serialize( dic );
    }

    public void OnResponse(bool isSuccess, string response, int code) {
        if(!isSuccess) {
            onError( new GameServerError( code ) );
            return;
        }
        var node = Json.Deserialize( response ) as Dictionary<string, object>;

        // Only a body that is not a JSON object counts as a parse error here.
        if(node == null) {
            onError( new GameServerError( GameServerError.Defined.PARSE_ERROR, code ) );
            return;
        }
        // Any status above zero is reported as true. user_idx is passed back as a string, not an
        // int.
        bool status = JsonUtil.GetIntValue( node, "status" ) > 0;
        string userIdx = JsonUtil.GetStringValue( node, "user_idx" );
        onSuccess( status, userIdx );
    }

    string RequestHandler.pageName { get { return pageName; } }
    int[] RequestHandler.normalCodes { get { return normalCodes; } }
}
