/*
 * Walks a gift list one gift at a time. For each gift it hides all reward presenters, shows the
 * matching one with its amount, labels the receive button, and waits until GiftReveive clears
 * isWait. It then claims the gift on the lobby server with input blocked, refreshes player and
 * lobby data, and resets isWait so the next gift waits again. After the last gift the popup
 * closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[SelectionBase]
public class GiftReceivePopup : UIPopupBase
{
    bool isWait = true;

    [System.Serializable]
    public struct Record
    {
        public int key;
        public string value;
    }

    public CurrencyRewardPresenter gold;
    public CurrencyRewardPresenter gem;
    public CardRewardPresenter card;
    public ItemRewardPresenter item;
    public UILocalizeWithParam receiveBtn;

    /// <summary>
    /// Maps reward keys to localization keys; GetItemKey falls back to the key's digits when no
    /// record matches.
    /// </summary>
    [SerializeField] List<Record> table;

    public void Show(IList<Gift> giftList)
    {
        Open();

        StartCoroutine(ShowAux(giftList));
    }

    void ClearPopup()
    {
        gold.gameObject.SetActive(false);
        gem.gameObject.SetActive(false);
        card.gameObject.SetActive(false);
        item.gameObject.SetActive(false);
    }

    string GetItemKey(int key)
    {
        int index = table.FindIndex(record => record.key == key);
        if (index < 0)
            return key.ToString();

        return table[index].value;
    }

    IEnumerator ShowAux(IList<Gift> giftList)
    {
        var showObj = default(GameObject);
        string itemStr = string.Empty;

        foreach (var gift in giftList)
        {
            ClearPopup();

            // Gold and gem use the fixed table keys 1 and 2, while cards and market items use
            // their item code.
            switch (gift.giftType)
            {
                case "gold":
                    showObj = gold.gameObject;
                    gold.Set(gift.giftAmount, 0);
                    itemStr = Localization.Get(GetItemKey(1));
                    break;
                case "gem":
                    showObj = gem.gameObject;
                    gem.Set(gift.giftAmount, 0);
                    itemStr = Localization.Get(GetItemKey(2));
                    break;
                case "card":
                    showObj = card.gameObject;
                    card.Set(new CardId(gift.itemCode.ToString(), false), gift.giftAmount);
                    itemStr = Localization.Get(GetItemKey(gift.itemCode));
                    break;
                case "market_item":
                    showObj = item.gameObject;
                    item.Set(gift.itemCode, gift.giftAmount);
                    itemStr = Localization.Get(GetItemKey(gift.itemCode));
                    break;
            }

            receiveBtn.SetKey("GiftReceive{0}{1}");
            receiveBtn.SetParams(itemStr, gift.giftAmount);

            showObj.SetActive(true);

            // 선물 받기 버튼 누를 때까지 대기
            while (isWait)
                yield return null;

            using (GenericSingleton<LobbyGUIManager>.Instance.BlockInputs())
            {
                // The success callback also sets isWait back to true, and server errors go to
                // OnError, which calls PopupAndQuit.
                yield return GameServerManager.lobbyServer.ReceiveGift(LocalPlayer.Lobby.id, gift.giftIndex, result => isWait = true, OnError);

                yield return PassiveSingleton<LocalPlayerController>.Instance.Refresh();

                GenericSingleton<LobbyGUIManager>.Instance.Refresh();
                // Reset here as well, so the next gift waits for its own button press whatever the
                // callback did.
                isWait = true;
            }
        }

        Close();
    }

    void OnError(GameServerError error)
    {
        NotificationPopup.PopupAndQuit(error.ToString());
    }

    public void GiftReveive()
    {
        isWait = false;
    }
}
