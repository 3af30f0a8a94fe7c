/// <summary>
/// Builds a move pattern from rows of text. The base parser takes the symbols it knows, and a 2, 4,
/// 6 or 8 marks the cell to select and the direction it moves: down, left, right or up. Estimate
/// first lets the base match the pattern at basis. It then also requires the destination tile,
/// select plus one step in that direction, to hold a block that is not stuck.
/// </summary>
public class DefaultMovePattern : DefaultPattern, PossibleMovePattern {

    public DefaultMovePattern(params string[] pattern) : base() {
        ParsePattern(pattern);
    }

    public BoardCoordinate select { get; private set; }
    public BoardCoordinate movableDirection { get; private set; }
    protected override bool Parse(char symbol, int x, int y) {
        // ブロックの位置情報を抽出する
        if(base.Parse(symbol, x, y)) {
            return true;
        }

        // 移動可能な方向を抽出する
        BoardCoordinate direction = ParseDirection(symbol);
        // Any symbol that the base rejects and that is not one of the four digits makes Parse
        // return false.
        if(direction == BoardCoordinate.zero) {
            return false;
        }
        movableDirection = direction;
        select = new BoardCoordinate(x, y);

        return true;
    }

    public override int Estimate(BoardLookup board, BoardCoordinate basis) {
        // 選択した場所は 通常ブロックかアイスブロック
        int result = base.Estimate(board, basis);
        if(result == -1) {
            return -1;
        }

        // 移動予定の場所
        BoardCoordinate coord = basis + select + movableDirection;
        TileLookup tile = board[coord];
        // A missing tile, a tile with no block or a stuck block rejects the whole match with -1,
        // even if the base matched.
        bool isInvalid = (tile == null || tile.block == null || tile.isSticked == true);
        if(isInvalid) {
            return -1;
        }

        return result;
    }

    /**
     * 

nets を方向に変換するための変換テーブル
       u
    l n r
       d
     */
    private BoardCoordinate ParseDirection(char symbol) {
        switch(symbol) {
            case '2': return BoardCoordinate.down;
            case '4': return BoardCoordinate.left;
            case '6': return BoardCoordinate.right;
            case '8': return BoardCoordinate.up;
            default: return BoardCoordinate.zero;
        }
    }

    public override string ToString() {
        string result = string.Empty;
        foreach(BoardCoordinate coord in coords) {
            result +=coord.ToString() + "\n";
        }
        return result;
    }
}
