/*
 * Asks the player whether to accept a friendly match from an inviter, showing the stake and bet
 * widgets only for a positive stake. The chosen FriendlyMatchAcceptStatus is kept in answer when
 * the popup closes.
 */
using UnityEngine;

public class FriendlyMatchAcceptPopup : UIPopupBase {
    public UILocalizeWithParam presentInviterName;
    public PresentIntValue presentStake;
    public PresentEvent onNotEnoughGolds;
    public ToggleEvent betting;
    public Transform acceptLabel;

    private int stake;
    
    public FriendlyMatchAcceptStatus answer { get; private set; }
    
    /// <summary>
    /// Returns the WaitUntil from Open for the caller to yield on; answer starts as Refuse so a
    /// close without a choice reads as refusal.
    /// </summary>
    public WaitUntil Ask(string inviter, int stake) {
        this.stake = stake;
        
        presentInviterName.SetParams(inviter);
        presentStake.Invoke(stake);
        betting.Invoke(stake > 0);
        if (stake > 0) {
            acceptLabel.localPosition = new Vector3(0, 20);
        }
        else {
            acceptLabel.localPosition = Vector3.zero;
        }

        answer = FriendlyMatchAcceptStatus.Refuse;
        return Open();
    }

    public void Accept() {
        // With fewer golds than the stake, an error shows and the popup stays open.
        if (LocalPlayer.Lobby.golds < stake) {
            LobbyError.NotEnoughGolds();
            onNotEnoughGolds.Invoke();
            return;
        }
        OnAnswer(FriendlyMatchAcceptStatus.Accept);
    }

    public void DeclineBet() {
        OnAnswer(FriendlyMatchAcceptStatus.DeclineBet);
    }
    
    public void Refuse() {
        OnAnswer(FriendlyMatchAcceptStatus.Refuse);
    }
    
    private void OnAnswer(FriendlyMatchAcceptStatus answer) {
        this.answer = answer;
        Close();
    }
}
