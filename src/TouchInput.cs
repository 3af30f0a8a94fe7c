/*
 * Collects the local player's moves by touch. WaitForInput activates the object and runs a
 * per-frame loop that ends when CommandCaptor finishes a command or the turn timer expires, asking
 * for a hint once the hint time is reached. Whenever input starts or an item is activated, the
 * captor is pointed at the active item's command, the hint move or the default command. Confirm
 * sends the command to the duel server; on success any item is consumed, lastCommand is cleared
 * and the turn is marked ended, so the next WaitForInput starts a fresh timer. Init must run first
 * to bind the captor and the hint provider.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// InGame 상황에서 플레이어의 입력을 받을 때 사용
/// </summary>
[RequireComponent(typeof(CommandCaptor))]
[ForceDeactivateGameObjectOnStartup]
public class TouchInput : MonoBehaviour, InputController {
    public event Func<bool, PossibleMove> giveHint = delegate { return null; };
    public ItemInventory inventory { private get; set; }
    private PossibleMove hintMove;
    bool isTurnEnded = true;
    private CommandCaptor captor;
    private Command lastCommand;
    private ScheduledTime turnEndTime;

    public bool isPractice;

    bool InputController.showUsedItemPopup {
        get {
            return showUsedItemPopup;
        }
    }
    public bool showUsedItemPopup;

    public void Init(Func<bool, PossibleMove> giveHint) {
        this.captor = this.gameObject.GetComponent<CommandCaptor>();
        this.giveHint = giveHint;

        // These subscriptions are removed again in OnDestroy.
        InGameEvents.onInputStart += ShowItemTargets;
        InGameEvents.onInputFinish += HideItemTargets;
    }

    void OnDestroy() {
        InGameEvents.onInputStart -= ShowItemTargets;
        InGameEvents.onInputFinish -= HideItemTargets;
    }

    void ShowItemTargets() {
        if (this.inventory == null) {
            return;
        }
        // Unsubscribing first keeps StartCapture from being added twice to onItemActivated.
        HideItemTargets();
        this.inventory.onItemActivated += StartCapture;
        StartCapture(this.inventory.GetActiveItem());
    }

    void HideItemTargets() {
        if (this.inventory == null) {
            return;
        }
        this.inventory.onItemActivated -= StartCapture;
        this.captor.Flush();
    }

    public void StartCapture(ActiveItem activeItem) {
        Command command = null;
        if (activeItem == null) {
            // null인 경우는 기본커맨드
            if (this.hintMove != null)
                command = this.hintMove.ToCommand();
            else
                command = DefaultCommandArchive.defaultCommand;
        }
        else
            command = activeItem.command;

        this.captor.StartCapture(command);
        // Hint highlights are reapplied each time capture restarts.
        if (this.hintMove != null)
            this.ReviewHint();
    }

    #region InputController impl

    public void WaitForInput(Action<Command> handler, ErrorResponse onError) {
        this.gameObject.SetActive(true);
        this.StartCoroutine(WaitForInputAux(handler));
    }

    private IEnumerator WaitForInputAux(Action<Command> handler) {
        // The timer and hint are reset only after the previous turn was confirmed; a repeated
        // WaitForInput within the same turn keeps the running clock and the hint already found.
        if (this.isTurnEnded) {
            this.turnEndTime = ScheduledTime.After(ControlPanel.Instance.localPlayerTimeLimit);
            InGameGUIManager.Instance.EnableTimeLimit(this.turnEndTime);
            isTurnEnded = false;
            this.hintMove = null;
        }
        this.lastCommand = null;

        // The hint moment is hintTiming before the turn end, e.g. with 20 s on the clock and a
        // hintTiming of 5 s, the hint is requested once 5 s remain.
        var hintTiming = this.turnEndTime - ControlPanel.Instance.hintTiming;
        while (this.captor.isFinished == false && this.isTimeUp == false) {
            this.CheckHint(hintTiming);
            yield return null;
        }
        this.lastCommand = this.captor.Flush();

        if (this.isTimeUp) {
            // On timeout with nothing chosen, the hint is fetched if still missing and its move is
            // played instead.
            if (this.lastCommand.isCanceled) {
                this.CheckHint(hintTiming);
                this.lastCommand = this.hintMove.ToCommand();
            }
            InGameGUIManager.Instance.ShowTimesUp();
        }

        SetActiveItemToPopup();
        handler(this.lastCommand);
        this.giveHint(false);
        this.hintMove = null;
        this.gameObject.SetActive(false);
    }

    private bool isTimeUp {
        get {
            return this.turnEndTime.remainedSeconds <= 0.0f;
        }
    }

    private void CheckHint(ScheduledTime hintTiming) {
        if (this.hintMove != null)
            return;
        if (hintTiming.remainedSeconds > 0.0f)
            return;

        this.hintMove = this.giveHint(true);
    }

    // 사용법을 보조하기 위해 모든 use point를 강조
    public void ReviewHint() {
        if (this.hintMove == null)
            return;

        // In practice mode, a hint move shorter than 4 is not highlighted.
        var skipHighlight = isPractice && this.hintMove.Length() < 4;
        if (!skipHighlight) {
            foreach (var point in this.hintMove) {
                this.captor.board.SetHighlight(Highlighter.Event.Hint, point, true);
            }
        }
    }

    private void SetActiveItemToPopup() {
        var activeItem = this.inventory.GetActiveItem();
        //커맨드 오브젝트가 동일하면 카드 아이템을 사용했다는 의미
        if (activeItem != null && activeItem.command == this.lastCommand) {
            InGameGUIManager.Instance.SetActiveItem(activeItem);
        } else {
            InGameGUIManager.Instance.SetActiveItem(null);
        }
    }

    public void Confirm(ErrorResponse onError) {
        InGameGUIManager.Instance.DisableTimeLimit();
        // lastCommand stays set until the server accepts the turn, so hasConfirmed remains false
        // while the request is pending or after it fails.
        GameServerManager.duelServer.PlayMyTurn(this.lastCommand, OnConfirmSuccess, onError);
    }

    public void OnConfirmSuccess() {
        this.ConfirmItemUse();
        this.lastCommand = null;
        this.isTurnEnded = true;
    }

    private void ConfirmItemUse() {
        // Default commands use no inventory item.
        if (DefaultCommandArchive.Contains(lastCommand)) {
            return;
        }
        this.inventory.ItemUsed(this.lastCommand.itemUid);
    }

    public bool hasConfirmed {
        get {
            return this.lastCommand == null;
        }
    }

    #endregion

    public InventoryItem GetActiveItem() {
        return (InventoryItem)this.inventory.GetActiveItem();
    }

    public void DeactiveItem() {
        if (this.inventory != null) {
            this.inventory.DeactiveItem();
        }
    }
}
