/*
 * A settings popup that copies stored preferences into its toggles and writes toggle changes back
 * through LocalPropertyManager. It refreshes on enable and on every social login or logout. It
 * shows the platform user id when authenticated and otherwise the last login id, and shows the
 * link button only when not authenticated. Choosing a different language saves it, updates the
 * localization language, registers the notification token again and reloads the lobby scene. It
 * can also open an inquiry page with player and device details, or wipe all saved preferences and
 * return to the intro scene.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;

public class SettingPopup : UIPopupBase
{
    public UIToggle bgm;
    public UIToggle effects;
    public UIToggle push;
    public UIPopupList languageList;
    public UILocalize languageLabel;
    public UILocalizeWithParam version;
    public UILocalizeWithParam serviceId;
    public GameObject LinkButton;
    public TermsPopup termsPopup;
    public UIGrid onoffGroup;



    private enum LanguageList
    {
        KOREAN,ENGLISH,INDONESIAN,THAI,PORTUGUESE,SPANISH
    }

    private void Awake()
    {
        // Subscribed in Awake and removed in OnDestroy, so the popup follows login state even
        // while hidden.
        GameServerManager.snsServer.onLogin += Refresh;
        GameServerManager.snsServer.onLogout += Refresh;

        
        EventDelegate.Add(bgm.onChange, delegate () {
            LocalPropertyManager.SetMusicBgmOn(!bgm.value);
        });
        EventDelegate.Add(effects.onChange, delegate () {
            LocalPropertyManager.SetMusicEffectOn(!effects.value);
        });
        EventDelegate.Add(push.onChange, delegate () {
            LocalPropertyManager.SetPushMessageOn(push.value);
        });
        Refresh();
    }

    void OnDestroy()
    {
        GameServerManager.snsServer.onLogin -= Refresh;
        GameServerManager.snsServer.onLogout -= Refresh;
    }

    private void OnEnable()
    {
        this.Refresh();
    }

    void Refresh()
    {
        // The sound toggle values are the inverse of the mute flags; push is shown as stored.
        bgm.value = !LocalPropertyManager.IsMuteBgmSound();
        effects.value = !LocalPropertyManager.IsMuteEffectSound();
        push.value = LocalPropertyManager.IsAvailablePushMsg();
        
        version.SetParams(Application.version);

        string languageValue = string.Empty;
        // Maps the current language to its localization key, which also serves as the popup list
        // value.
        switch (LocalPropertyManager.GetCurrentLanguage())
        {
            case SystemLanguage.Korean:
                languageValue = "LANGUAGE_KOREAN";
                break;
            case SystemLanguage.English:
                languageValue = "LANGUAGE_ENGLISH";
                break;
            case SystemLanguage.Indonesian:
                languageValue = "LANGUAGE_INDONESIAN";
                break;
            case SystemLanguage.Thai:
                languageValue = "LANGUAGE_THAI";
                break;
            case SystemLanguage.Portuguese:
                languageValue = "LANGUAGE_PORTUGUESE";
                break;
            case SystemLanguage.Spanish:
                languageValue = "LANGUAGE_SPANISH";
                break;
            default:
                languageList.value = "LANGUAGE_ENGLISH";
                break;
        }

        languageList.value = languageValue;
        languageLabel.SetKey(languageValue);

        if (GenericSingleton<DefaultSocialPlatform>.Instance.IsAuthenticated())
        {
            serviceId.SetParams(GenericSingleton<DefaultSocialPlatform>.Instance.userId);
        }
        else
        {
            serviceId.SetParams(LocalPropertyManager.GetLastLoginId());
        }
        // Linking is offered only while the social platform is not authenticated.
        LinkButton.SetActive(!GenericSingleton<DefaultSocialPlatform>.Instance.IsAuthenticated());
        // Repositions the grid after the link button's visibility changes.
        onoffGroup.Reposition();
    }

    public void Inquire()
    {
        // Builds the inquiry query from the player id, nickname, device model, app version and OS,
        // then opens it.
        var builder = new StringBuilder();
        builder.Append("https://helpdesk.example/?n=zoozooarena");
        builder.Append("&user_app_id=");
        builder.Append(PassiveSingleton<LocalPlayerController>.Instance.id);
        builder.Append("&user_nickname=");
        builder.Append(PassiveSingleton<LocalPlayerController>.Instance.nickName);
        builder.Append("&device_info=");
        builder.Append(SystemInfo.deviceModel);
        builder.Append("&game_ver=");
        builder.Append(Application.version);
        builder.Append("&os_ver=");
        builder.Append(SystemInfo.operatingSystem);
        builder.Append("&platform=");
        builder.Append("12");

        Application.OpenURL(builder.ToString());
    }

    string EscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    public void ShowTerms()
    {
        termsPopup.Show("Terms", "TermsContentsIXVONO", "TermsContentsKakao");
    }

    public void LanguageChange()
    {
        var current = LocalPropertyManager.GetCurrentLanguage();
        var select = SystemLanguage.English;
        // Any unrecognized list value falls back to English.
        switch (languageList.value)
        {
            case "LANGUAGE_KOREAN":
                select = SystemLanguage.Korean;
                break;
            case "LANGUAGE_ENGLISH":
                select = SystemLanguage.English;
                break;
            case "LANGUAGE_INDONESIAN":
                select = SystemLanguage.Indonesian;
                break;
            case "LANGUAGE_THAI":
                select = SystemLanguage.Thai;
                break;
            case "LANGUAGE_PORTUGUESE":
                select = SystemLanguage.Portuguese;
                break;
            case "LANGUAGE_SPANISH":
                select = SystemLanguage.Spanish;
                break;
            default:
                select = SystemLanguage.English;
                break;
        }
        // Reloads only when the choice differs from the saved language.
        if (current != select)
        {
            StartCoroutine(ReloadLobbyScene(select));
        }
    }

    IEnumerator ReloadLobbyScene(SystemLanguage selectLanguage)
    {
        // Inputs stay blocked while the token request runs and the lobby scene loads.
        using (GenericSingleton<LobbyGUIManager>.Instance.BlockInputs())
        {
            LocalPropertyManager.SetCurrentLanguage(selectLanguage);
            // Reads the language back after saving, so Localization uses the stored value.
            Localization.language = LocalPropertyManager.GetCurrentLanguage().ToString();
            // When a notification token is stored, registers it again after the change, passing an
            // empty first argument.
            if (LocalPropertyManager.notificationToken != string.Empty)
            {
                yield return GameServerManager.lobbyServer.RegisterNotificationToken(string.Empty, LocalPropertyManager.notificationToken);
            }

            UnityEngine.SceneManagement.SceneManager.LoadScene("LobbyScene");
        }
    }

    public void ResetAccount()
    {
        // Deletes every PlayerPrefs key, not only the settings. It then clears the in-memory
        // player and restarts from the intro scene.
        PlayerPrefs.DeleteAll();
        PassiveSingleton<LocalPlayerController>.Instance.Clear();
        UnityEngine.SceneManagement.SceneManager.LoadScene("IntroScene");
    }
}
