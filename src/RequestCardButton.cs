/*
 * Lets the player request one card when no request is pending. SelectAndRequestCard gathers
 * eligible owned cards and lets the popup pick one. It sends the request behind an input block and
 * refreshes the player on success, then redraws the request view. A card is eligible when its
 * grade value is at or below EPIC and it has a level above 1 or some exp.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(UIButton))]
public class RequestCardButton : MonoBehaviour {

	public SelectCardPopup popup;
    public CardRequestPresenter onRequest;

	private void Awake() {
		var button = GetComponent<UIButton>();
		EventDelegate.Add(button.onClick, OnButtonClick);
	}

    private void Refresh() {
        onRequest.Set(LocalPlayerController.Instance.requestCard);
    }


    public void OnButtonClick() {

        var already = LocalPlayer.Lobby.requestCard != null;
        if(already) {
            LobbyError.AnotherRequestAlreadyExist();
            return;
        }

		StartCoroutine(SelectAndRequestCard());
    }

    private IEnumerator SelectAndRequestCard() {

        var ownCards = new List<CardId>(GetOwnCards());

        var empty = ownCards.IsNullOrEmpty();
        if(empty) {
            LobbyError.HasNoEquipableItems();
            yield break;
        }

        SoundManager.Instance.PlaySoundEffect(StaticData.SoundArchive.Instance.openPopup, true);
        yield return popup.Select(ownCards);
        SoundManager.Instance.PlaySoundEffect(StaticData.SoundArchive.Instance.closePopup, true);

        var selected = popup.lastSelectedPosition;
        // A negative position means the popup closed without a choice.
        var cancel = selected < 0;
        if (cancel) { yield break; }

        using(var block = LobbyGUIManager.Instance.BlockInputs()) {
            // Stays -1 if the result callback never runs, such as on error, so neither branch
            // fires; 0 means the server refused.
            var maxAmount = -1;
            yield return GameServerManager.lobbyServer.RequestCard(ownCards[selected].rawId, (result) => maxAmount = result, LocalPlayer.OnError);
            if(maxAmount == 0) {
                LobbyError.CannotRequestCard();
            }
            if(maxAmount > 0) {
                yield return LocalPlayerController.Instance.Refresh();
            }
        }

        Refresh();
    }

    private static IEnumerable<CardId> GetOwnCards() {

        foreach(var cardItem in LocalPlayer.Lobby.cardItems) {

            foreach(var card in cardItem) {

                // Grades compare by enum value, so every grade numbered at or below EPIC passes.
                var epic = StaticData.CardItemDataArchive.GetGrade(card.type) <= (CardGrade)EquipGrade.EPIC;
                if(!epic) {
                    continue;
                }
				
				var hasNothing = card.level <= 1 && card.exp <= 0;
				if (hasNothing) {
					continue;
				}

                yield return new CardId(card.id, false);
            }
        }
    }
}
