/// <summary>
/// Callback that receives a GameServerError, passed as onError to server requests.
/// </summary>
public delegate void ErrorResponse(GameServerError errorMessage);
