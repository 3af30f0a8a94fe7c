/// <summary>
/// Push-notification lifecycle: register, unregister, read token, check error, dispose.
/// </summary>
public interface NotificationInterface
{
    bool Register();
    bool Unregister();
    string GetToken();
    bool HasError();
    void Dispose();
}
