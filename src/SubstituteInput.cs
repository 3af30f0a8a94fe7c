/*
 * Stands in for a remote player by sending a move on that player's behalf. Confirm submits
 * lastMove to the duel server and clears it on success, which turns hasConfirmed back to true.
 * WaitForInput and the inventory setter do nothing, and lastMove is set only through SaveMove.
 */
using System;

public class SubstituteInput : InputController {
    private readonly RemotePlayer substitutedPlayer;
    private Command lastMove;
    private readonly AIInput aiController;

    public SubstituteInput(RemotePlayer substitutedPlayer) {
        this.substitutedPlayer = substitutedPlayer;
        this.aiController = AIInput.FindInstance();
    }

    public bool hasConfirmed {
        get {
            return this.lastMove == null;
        }
    }

    public ItemInventory inventory {
        set { }
    }

    public bool showUsedItemPopup {
        get {
            return true;
        }
    }

    public void WaitForInput(Action<Command> onInput, ErrorResponse onError) {
    }

    private void SaveMove(Command move) {
        this.lastMove = move;
    }

    public void Confirm(ErrorResponse onError) {
        GameServerManager.duelServer.SendSubstituteMove(this.substitutedPlayer, this.lastMove, () => this.lastMove = null, onError);
    }
}
