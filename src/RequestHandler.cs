/// <summary>
/// One server request: page, body, accepted status codes and response handling.
/// </summary>
public interface RequestHandler
{
    string pageName { get; }
    string messageBody { get; }
    void OnResponse(bool isSuccess, string response, int code);
    int[] normalCodes { get; }
}
