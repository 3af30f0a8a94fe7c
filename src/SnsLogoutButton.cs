/*
 * Logs the SNS account out. With unlink set, it instead asks for confirmation and withdraws the
 * user through the lobby server.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class SnsLogoutButton : SnsButton
{
    public bool unlink;

    protected override bool activateInLogin
    {
        get
        {
            return true;
        }
    }

    public override void OnButtonClick()
    {
        if(unlink)
        {
            ShowConfirm();
        }
        else
        {
            GameServerManager.snsServer.Logout();
        }
    }

    void ShowConfirm()
    {
        var popup = NotificationPopup.Confirm("Quit message");
        popup.AddCallback(() =>
        {
            // Cancelling the confirmation does nothing.
            if (popup.isCanceled)
                return;

            //유저 탈퇴 기능 호출 
            GameServerManager.lobbyServer.QuitUser(result =>
            {
                // On success, all saved PlayerPrefs are deleted and the app quits from the
                // notification's callback. On failure, only a notice appears.
                if (result)
                {
                    //최초 가입 했을 때 저장 했던 데이터 초기화 하기
                    PlayerPrefs.DeleteAll();
                    GenericSingleton<LobbyGUIManager>.Instance.PopupNotification("KAKAO_WITH_DRAW_SUCCESS", () =>
                    {
                        Application.Quit();
                    });
                }
                else
                {
                    GenericSingleton<LobbyGUIManager>.Instance.PopupNotification("KAKAO_WITH_DRAW_FAIL");
                }
            }, (error) =>
            {

            });
        });
    }
}
