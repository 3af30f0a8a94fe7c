/**
 * ブロック移動パターンのアーカイブ。
 */
public static class PossibleMoveArchive {
    /// <summary>
    /// Shared static pattern instances used by every PossibleMoveFinder. With random order off, the
    /// finder receives them in exactly this order, so earlier entries are offered first when
    /// several could match. In each DefaultMovePattern string, a 2, 4, 6 or 8 marks the cell to
    /// select and the step it moves (down, left, right, up), and the other symbols go to the base
    /// parser. Example: in the first entry the 2 sits in the top row, directly above the gap
    /// between the two @ pairs, so the selected cell is there and its direction is down.
    /// </summary>
    public static readonly PossibleMovePattern[] possiblePatterns = new PossibleMovePattern[] {
        // パターン基準点は xの+方向を正とする
        // @は縦2本以上
        // 縦向き
        new DefaultMovePattern(
            "  2",
            "@@ @@",
            "  @"
        ),
        new DefaultMovePattern(
            " @",
            " @",
            "6 @",
            " @",
            " @"
        ),

        // 逆縦向き
        new DefaultMovePattern(
            "@@ @@",
            "  8"
        ),
        new DefaultMovePattern(
            "  2",
            "@@ @@"
        ),
        new DefaultMovePattern(
            "@",
            "@",
            " 4",
            "@",
            "@"
        ),
        new DefaultMovePattern(
            " @",
            " @",
            "6",
            " @",
            " @"
        ),
        // △
        new DefaultMovePattern(
            "2",
            " @@",
            "@",
            "@"
        ),
        new DefaultMovePattern(
            "6 @@",
            " @",
            " @"
        ),
        new DefaultMovePattern(
            " 2",
            "@ @",
            " @",
            " @"
        ),
        new DefaultMovePattern(
            "  2",
            "@@",
            "  @",
            "  @"
        ),
        // ▽
        new DefaultMovePattern(
            "@@ 4",
            "  @",
            "  @"
        ),
        new DefaultMovePattern(
            "  @",
            "@@ 4",
            "  @"
        ),
        new DefaultMovePattern(
            "  @",
            "  @",
            "@@ 4"
        ),
        new DefaultMovePattern(
            "  @",
            "  @",
            "@@",
            "  8"
        ),
        new DefaultMovePattern(
            " @",
            " @",
            "@ @",
            " 8"
        ),
        new DefaultMovePattern(
            "@",
            "@",
            " @@",
            "8"
        ),
        // ▷
        new DefaultMovePattern(
            " @",
            " @",
            "6 @@"
        ),
        new DefaultMovePattern(
            " @",
            "6 @@",
            " @"
        ),
        new DefaultMovePattern(
            "@@ @",
            "  8"
        ),
        new DefaultMovePattern(
            "@ @@",
            " 8"
        ),
        new DefaultMovePattern(
            "  2",
            "@@ @"
        ),
        new DefaultMovePattern(
            " 2",
            "@ @@"
        ),
        // ◁
        new DefaultMovePattern(
            " @",
            "6",
            " @",
            " @"
        ),
        new DefaultMovePattern(
            " @",
            " @",
            "6",
            " @"
        ),
        new DefaultMovePattern(
            "@",
            " 4",
            "@",
            "@"
        ),
        new DefaultMovePattern(
            "@",
            "@",
            " 4",
            "@"
        ),
        new DefaultMovePattern(
            "@ 4",
            "@@"
        ),
        new DefaultMovePattern(
            "@@",
            "@ 4"
        ),

        new DefaultMovePattern(
            "@@",
            "@",
            " 8"
        ),
        new DefaultMovePattern(
            "@@",
            " @",
            "8"
        ),

        new DefaultMovePattern(
            " @@",
            "6 @"
        ),
        new DefaultMovePattern(
            "6 @",
            " @@"
        ),
        new DefaultMovePattern(
            "2",
            " @",
            "@@"
        ),
        new DefaultMovePattern(
            " 2",
            "@",
            "@@"
        ),

        // 特別パターン
        new SpecialCombinationPattern(BoardCoordinate.up),
        new SpecialCombinationPattern(BoardCoordinate.down),
        new SpecialCombinationPattern(BoardCoordinate.left),
        new SpecialCombinationPattern(BoardCoordinate.right),
        
        // 補助パターン
        new DefaultMovePattern(
            "@@ 4"
        ),
        new DefaultMovePattern(
            "  2",
            "@@"
        ),
        new DefaultMovePattern(
            "@@",
            "  8"
        ),
        new DefaultMovePattern(
            " 2",
            "@ @"
        ),
        new DefaultMovePattern(
            "@ @",
            " 8"
        ),
        new DefaultMovePattern(
            "6 @@"
        ),
        new DefaultMovePattern(
            "2",
            " @@"
        ),
        new DefaultMovePattern(
            " @@",
            "8"
        ),
        // ねこ探し専用・6方向対応
        new DefaultMovePattern(
            "2",
            "0.",
            "@",
            "@"
        ),
        new DefaultMovePattern(
            "6",
            " @",
            " @"
        ),
        new DefaultMovePattern(
            " 4",
            "@",
            "@"
        ),
        new DefaultMovePattern(
            "@",
            " 4",
            "@"
        ),
        new DefaultMovePattern(
            " @",
            "6",
            " @"
        ),
        new DefaultMovePattern(
            "@",
            "@",
            " 4"
        ),
        new DefaultMovePattern(
            " @",
            " @",
            "6"
        ),
        new DefaultMovePattern(
            "@",
            "@",
            "0",
            "8"
        ),
    };
}
