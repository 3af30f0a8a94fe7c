/*
 * Sends the old and new push tokens to the server, run as a coroutine.
 */
using UnityEngine;

public interface NotificationServerInterface
{
    Coroutine RegisterNotificationToken(string oldToken, string newToken);
}
