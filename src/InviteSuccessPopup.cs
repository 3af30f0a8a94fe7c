/*
 * Shows invite rewards, hiding each of the exp, gold and gem groups whose value is zero or less.
 * The lobby GUI is refreshed whenever the popup closes.
 */
using UnityEngine;

public class InviteSuccessPopup : UIPopupBase {

	public GameObject expGroup;
	public GameObject goldGroup;
	public GameObject gemGroup;

	public NumberPresenter expValue;
	public NumberPresenter goldValue;
	public NumberPresenter gemValue;
	
	public ToggleEvent message;
	public UILocalizeWithParam jackpotMessage;
	
	private void Start() {
		onCloseCallback += () => { LobbyGUIManager.Instance.Refresh(); };
	}

	public void ShowPopup(InviteFriendResult data){
		
		expGroup.SetActive(data.exp > 0);
		expValue.SetValue(data.exp);

		goldGroup.SetActive(data.gold > 0);
		goldValue.SetValue(data.gold);
		
		gemGroup.SetActive(data.gem > 0);
		gemValue.SetValue(data.gem);

		// The plain message shows only without a jackpot; a jackpot of 3 is passed to the label as
		// 30.
		message.Invoke(data.jackpot <= 0);
		if(data.jackpot > 0) {
			jackpotMessage.SetKey("INVITE_SUCCESS_JACKPOT{0}");
			jackpotMessage.SetParams(data.jackpot * 10);
		}

		Open();
	}
}
