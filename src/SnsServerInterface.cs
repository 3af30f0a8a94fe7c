/*
 * Social network wrapper covering initialization with an optional callback, login with an automate
 * flag or plain JustLogin, logout and unlink, invitations, challenges and boasts to an SnsFriend,
 * message blocking, and friend loading as an iterator for a coroutine. IsAuthenticated reports
 * login state, onLogin and onLogout announce changes, and results arrive as strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public interface SnsServerInterface
{
    void Init(Action<bool> callback = null);
    void Login(bool automate, Action<string> result);
    void JustLogin(Action<string> result);
    void Logout();
    void Unlink();
    bool IsAuthenticated();

    void SendInvitation();
    void SendChallenge(SnsFriend receiver, int myGameId, Action<string> result);
    void SendBoast(SnsFriend receiver, Action<string> result);
    void BlockMessage(Action callback = null);

    IEnumerator FriendsLoad();

    event Action onLogin;
    event Action onLogout;
    void OnLogout();

    string userId { get; }
    string nickname { get; }
    string profileImageUrl { get; }
    bool hasMessageBlocked { get; }
    IList<SnsFriend> friends { get; }
}
