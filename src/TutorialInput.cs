/*
 * Runs scripted tutorial turns on top of TouchInput. Create adds this component to the same
 * GameObject, disables the TouchInput and keeps it as a backup. While the backup stays disabled,
 * each turn fetches the required move from the duel server and builds that command. The player
 * must then reproduce it through CommandCaptor before it is returned. TutorialFinish re-enables
 * TouchInput and passes it the inventory, after which WaitForInput, Confirm and hasConfirmed all
 * delegate to it.
 */
using System;
using System.Collections;
using UnityEngine;

public class TutorialInput : MonoBehaviour, InputController {
    private CommandCaptor captor;
    private TutorialCommand tutorialCommand;
    private Command current;
    private TouchInput backupTouchInput;

    public ItemInventory inventory { private get; set; }
    public bool showUsedItemPopup { get; private set; }

    public static TutorialInput Create(TouchInput touchInput) {
        var tutorialInput = touchInput.GetOrAddComponent<TutorialInput>();
        touchInput.enabled = false;
        tutorialInput.Init(touchInput.showUsedItemPopup, touchInput);
        return tutorialInput;
    }

    public void TutorialFinish() {
        this.backupTouchInput.enabled = true;
        this.inventory.TutorialFinish();
        this.backupTouchInput.inventory = this.inventory;
    }

    private void Init(bool showUsedItemPopup, TouchInput backupTouchInput) {
        this.backupTouchInput = backupTouchInput;
        this.showUsedItemPopup = showUsedItemPopup;

        // This finds the CommandCaptor that TouchInput requires on the same GameObject.
        this.captor = base.GetComponent<CommandCaptor>();
        this.tutorialCommand = new TutorialCommand();
    }

    #region InputController impl

    public void WaitForInput(Action<Command> onInput, ErrorResponse onError) {
        if (backupTouchInput.enabled) {
            backupTouchInput.WaitForInput(onInput, onError);
            return;
        }

        this.gameObject.SetActive(true);
        this.StartCoroutine(this.CheckInput(onInput, onError));
    }

    private IEnumerator CheckInput(Action<Command> onInput, ErrorResponse onError) {
        UserInputs desiredInput = null;
        GameServerManager.duelServer.RequestOpponentMove((out_input) => {
            desiredInput = out_input;
        }, onError);
        // The required move arrives through the opponent-move request.
        yield return new WaitUntil(() => desiredInput != null);

        // find
        this.current = DefaultCommandArchive.Find(desiredInput.itemId, Tile.Owner.My);
        if (this.current == null) {
            var activeItem = this.inventory.SetActiveItem(desiredInput.itemId);
            InGameGUIManager.Instance.SetActiveItem(activeItem);

            this.current = activeItem.command;
        }
        this.current.PushInputs(desiredInput.coords);

        this.tutorialCommand.SetRequired(this.current);
        // The captor tracks a TutorialCommand that holds the required command.
        this.captor.StartCapture(this.tutorialCommand);

        yield return new WaitUntil(() => {
            return this.captor.isFinished;
        });

        this.captor.Flush();
        // The prefilled command is returned, not whatever the captor produced.
        onInput(this.current);
        this.gameObject.SetActive(false);
    }

    public void Confirm(ErrorResponse onError) {
        if (backupTouchInput.enabled) {
            backupTouchInput.Confirm(onError);
            return;
        }

        // Only non-default commands consume an inventory item.
        var isDefaultCommand = this.current is DefaultCommand;
        if (isDefaultCommand == false)
            this.inventory.ItemUsed(this.current.itemUid);
        this.current = null;
    }

    public bool hasConfirmed {
        get {
            // This is true while the tutorial is still running.
            return !backupTouchInput.enabled || backupTouchInput.hasConfirmed;
        }
    }

    #endregion
}
