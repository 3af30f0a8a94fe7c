/// <summary>
/// Implemented by objects that register their GUI event handlers on request.
/// </summary>
public interface GUIEventSubscriber
{
    void RegisterGUIEventHandler();
}
