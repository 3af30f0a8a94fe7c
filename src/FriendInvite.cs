/*
 * Enables the invite button only for an authenticated SNS session and sends an invitation on
 * Invite under the same check.
 */
using UnityEngine;

public class FriendInvite : MonoBehaviour {
    public UIButton inviteButton;
    
    private void Start() {
        Init();
    }
    
    public void Init() {
        inviteButton.isEnabled = GameServerManager.snsServer.IsAuthenticated();
    }
    
    public void Invite() {
        if (GameServerManager.snsServer.IsAuthenticated()) {
            GameServerManager.snsServer.SendInvitation();
        }
    }
}
