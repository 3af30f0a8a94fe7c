// 選択可能な移動データ
public class PossibleMove : FoundPattern<PossibleMovePattern> {

    public PossibleMove(BoardCoordinate basis, PossibleMovePattern pattern) : base(basis, pattern) {

    }

    /// <summary>
    /// Absolute board cell to select: the match origin plus the offset where the digit sat inside
    /// the pattern.
    /// </summary>
    public BoardCoordinate GetSelectPosition() {
        return basis + pattern.select;
    }

    /// <summary>
    /// A relative one-step offset, not a board position.
    /// </summary>
    public BoardCoordinate GetMoveDirection() {
        return pattern.movableDirection;
    }

    /// <summary>
    /// Emits two inputs in this order: the selected cell, then its neighbour one step in the move
    /// direction.
    /// </summary>
    public DefaultCommand ToCommand() {
        BoardCoordinate select = basis + pattern.select;
        BoardCoordinate direction = pattern.movableDirection;

        DefaultCommand command = new DefaultCommand();
        command.PushInputs(new BoardCoordinate[] {
            select,
            select + direction
        });

        return command;
    }

    public void DebugDump() {
        string result = string.Empty;

        result += "position : " + pattern.select + ", direction : " + pattern.movableDirection + "\n";
        foreach(BoardCoordinate coord in pattern.coords) {
            result += coord.ToString() + "\n";
        }
    }
}
