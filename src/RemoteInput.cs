/*
 * Supplies the opponent's turn in an online duel. WaitForInput asks the duel server for the
 * opponent's inputs and shows the turn timer while waiting. It then resolves the item id to a
 * default command or an inventory item, loads the received coordinates into that command and
 * returns it. Confirm later marks an inventory item as used, and hasConfirmed always reports true.
 */
using System;
using System.Collections;
using UnityEngine;

public class RemoteInput : InputController {
    private readonly RemotePlayer player;
    private Command current;
    private bool itemUsed;
    public RemoteInput(RemotePlayer player) {
        this.player = player;
    }

    public ItemInventory inventory { private get; set; }

    public bool showUsedItemPopup {
        get {
            return true;
        }
    }

    public void WaitForInput(Action<Command> handler, ErrorResponse onError) {
        CustomCoroutine.Start(moveNext => WaitForInputAux(handler, onError, moveNext));
    }

    private IEnumerator WaitForInputAux(Action<Command> resultCallback, ErrorResponse onError, CustomCoroutine.MoveNextTrigger moveNext) {
        UserInputs userInputs = null;
        GameServerManager.duelServer.RequestOpponentMove((inputs) => {
            userInputs = inputs;
            moveNext();
        }, onError);

        var turnEndTime = ScheduledTime.After(ControlPanel.Instance.localPlayerTimeLimit);
        InGameGUIManager.Instance.EnableTimeLimit(turnEndTime);
        // userInputs is read after this point; the request callback sets it and then fires
        // moveNext.
        yield return null;
        InGameGUIManager.Instance.DisableTimeLimit();

        FindCommandObject(userInputs.itemId, out current, out itemUsed);

        var isValid = current.PushInputs(userInputs.coords);
        if (itemUsed) {
            var delayTimeForItemUsePopup = 1f;
            // Item moves reach the callback one second later, while the item chosen in
            // FindCommandObject is shown in the GUI.
            LazyInvokeCallback.Instance.Call(() => resultCallback(current), delayTimeForItemUsePopup);
        } else {
            resultCallback(current);
        }
    }

    private void FindCommandObject(string itemId, out Command found, out bool itemUsed) {
        // 기본커맨드와 카드아이템을 검색
        found = DefaultCommandArchive.Find(itemId, player.affiliation);
        if (found != null) {
            itemUsed = false;
            return;
        }

        // An id not found among default commands is treated as a card item: it is activated in the
        // inventory and shown in the GUI.
        var activeItem = this.inventory.SetActiveItem(itemId);
        InGameGUIManager.Instance.SetActiveItem(activeItem);

        found = activeItem.command;
        itemUsed = true;
    }

    public void Confirm(ErrorResponse onError) {
        if (this.itemUsed) {
            // Consumes the item only when FindCommandObject resolved the id to an item.
            this.inventory.ItemUsed(this.current.itemUid);
        }
        this.current = null;
    }

    public bool hasConfirmed {
        get {
            return true;
        }
    }
}
