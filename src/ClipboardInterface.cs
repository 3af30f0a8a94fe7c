using UnityEngine;

/// <summary>
/// 클립보드 및 공유 기능
/// </summary>
public interface ClipboardInterface
{
    void Save(string textToSave);

    /// <summary>
    /// Nothing is returned: the text is delivered later to methodName on receiver.
    /// </summary>
    void GetText(GameObject receiver, string methodName);

    void Share(string textToShare);
}
