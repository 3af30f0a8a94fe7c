/*
 * Handles creating or changing the player's nickname. OnEnable picks create mode, with no close
 * button, when the nickname is empty or still equals the player id, and change mode otherwise.
 * Submitted text is stripped to allowed characters, checked for a length of 2 to 12, and sent to
 * the lobby server. On success the local player and the lobby UI are updated and the popup closes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// 타이틀이 Nickname Create 나 Nickname Change의 텍스트와 이미지를 같이 사용함.
/// </summary>
[ForceDeactivateGameObjectOnStartup]
public class NicknamePopup : UIPopupBase
{
    public PresentStringValue presentTitle;
    public UIInput nicknameInput;
    public UILabel nickname;
    public GameObject defaultLabel;
    public GameObject CloseBtn;
    private const string nicknameCreate = "Nickname Create";
    private const string nicknameChange = "Nickname Change";

    private bool isCompletePopup = true;

    void OnEnable()
    {
        if (PassiveSingleton<LocalPlayerController>.Instance.id.ToString() == PassiveSingleton<LocalPlayerController>.Instance.nickName
            || PassiveSingleton<LocalPlayerController>.Instance.nickName == string.Empty)
        {
            presentTitle.Invoke(nicknameCreate);
            nicknameInput.text = string.Empty;
            nicknameInput.isSelected = true;
            CloseBtn.SetActive(false);//최초 수정이라 취소가 불가능해야함!

            // Create mode suppresses the success notification, but the popup still closes on
            // success.
            isCompletePopup = false;
        }
        else
        {
            presentTitle.Invoke(nicknameChange);
            nicknameInput.text = LocalPlayer.Lobby.nickName;
            nicknameInput.isSelected = true;
            CloseBtn.SetActive(true);
            isCompletePopup = true;
        }
    }

    public void NicknameChangeEvent(string nickname)
    {
        // Shows the placeholder label only while the input is empty.
        defaultLabel.SetActive(nickname.Length <= 0);
    }

    public void NicknameSubmitEvent(string nickname)
    {
        // Keeps digits, ASCII letters, Hangul syllables and the listed Unicode letter ranges, and
        // deletes every other character, spaces included.
        Regex rgx = new Regex("[^0-9a-zA-Z가-힣\u0E00-\u0E7FÀ-ÖØ-öø-ʯḀ-ỿⱠ-Ɀ꜠-ꟿ]");

        string set = rgx.Replace(nickname, string.Empty);
        nicknameInput.value = set;
    }

    public void NicknameChange()
    {
        NicknameSubmitEvent(nicknameInput.value);
        string modifiedNickname = nicknameInput.value;

        // Length is counted after stripping: "ab!c" becomes "abc" and passes, while "a" or a
        // 13-character name shows an error.
        if (modifiedNickname.Length >= 2 && modifiedNickname.Length <= 12)
            StartCoroutine(NicknameChangeAux(modifiedNickname));
        else
            NotificationPopup.Popup("NICKNAME_CHANGE_ERROR");
    }


    IEnumerator NicknameChangeAux(string nickname)
    {
        bool isSuccess = false;
        using (GenericSingleton<LobbyGUIManager>.Instance.BlockInputs())
        {
            yield return GameServerManager.lobbyServer.ChangeNickname(nickname, result =>
            {
                if (result)
                {
                    isSuccess = result;
                    IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("InputFirstName");
                    PassiveSingleton<LocalPlayerController>.Instance.ChangeNickname(nickname);
                    GenericSingleton<LobbyGUIManager>.Instance.Refresh();//현재 닉네임으로 바꿔줌!
                    if (isCompletePopup)
                    {
                        NotificationPopup.Popup("NICKNAME_CHANGE_SUCCESS");
                    }
                }
            }, OnError);
        }

        // isSuccess is set inside the server callback, and the close waits until input blocking
        // has ended.
        if (isSuccess)
            Close();
    }

    void OnError(GameServerError error)
    {
        NotificationPopup.Popup(error.ToString());
    }

}
