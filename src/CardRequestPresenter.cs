/*
 * Shows a friend's card request. It toggles the request widgets on whether a request with a valid
 * id exists and picks the matching localized text key. Only then does it present the card's type,
 * color, and amount against its maximum.
 */
using StaticData;
using UnityEngine;

public class CardRequestPresenter : MonoBehaviour {
    public ToggleEvent onRequestExist;
    public PresentIntValue presentCardType;
    public PresentIntValue presentCardColor;
    public PresentRatioValue presentCardAmount;
    public UILocalize requestText;

    public void Set(CardRequest request) {
        var requestExist = (request != null) && (request.id.isValid == true);
        onRequestExist.Invoke(requestExist);
        if (requestText != null) {
            requestText.SetKey(!requestExist ? "CARD_REQUESTED" : "CARD_REQUEST");
        }
        if (!requestExist) {
            return;
        }
        presentCardType.Invoke(request.id.type);
        presentCardColor.Invoke(request.id.color);
        presentCardAmount.Invoke(request.amount, request.maxAmount);
    }
}
