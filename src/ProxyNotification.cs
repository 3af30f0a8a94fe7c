/// <summary>
/// A NotificationInterface that does nothing: registration calls return false, no error is ever
/// reported, and GetToken returns a fixed string.
/// </summary>
public class ProxyNotification : NotificationInterface
{
    public bool Register()
    {
        return false;
    }

    public bool Unregister()
    {
        return false;
    }

    public string GetToken()
    {
        return "dummyNotificationToken";
    }

    public bool HasError()
    {
        return false;
    }

    public void Dispose()
    {
    }
}
