/*
 * Turns each listed position into a block of the given type while keeping the existing block's
 * color and looking up a durability per color. It then optionally signals a card item use and
 * reserves a spawn sound.
 */
using System.Collections.Generic;

public class ChangeBlocks : SwapOperation {
    readonly IEnumerable<BoardCoordinate> positions;
    readonly Block.Type changeTo;
    readonly IList<int> durabilities;
    readonly bool playOneMoreTurn;
    readonly Tile.Owner owner;

    public ChangeBlocks(Block.Type changeTo, IEnumerable<BoardCoordinate> positions, IList<int> durabilities, bool playOneMoreTurn, Tile.Owner owner) {
        this.positions = positions;
        this.changeTo = changeTo;
        this.durabilities = durabilities;
        this.playOneMoreTurn = playOneMoreTurn;
        this.owner = owner;
    }

    public void Apply(BoardController board) {
        foreach(var pos in positions) {
            var block = board.GetBlock(pos);
            var blockColor = block.color;

            var durability = GetDurability(blockColor);

            board.SpawnBlock(owner, pos, blockColor, changeTo, delay: 0f, durability: durability);
        }
            
        if (playOneMoreTurn) {
            InGameEvents.CardItemUsed();
        }

        // sound is null for types other than LIQUORICE and COOKIE, and it is still passed to
        // Reserve.
        InGameSoundEffect.Reserve(sound, 0f);
    }

    string sound {
        get {
            switch (changeTo) {
                case Block.Type.LIQUORICE:
                    return StaticData.SoundArchive.Instance.spawnWoodBox;
                case Block.Type.COOKIE:
                    return StaticData.SoundArchive.Instance.spawnStoneBlock;
            }

            return null;
        }
    }

    /// <summary>
    /// Example: with durabilities {2,3,4}, color 1 gives 3 and color -1 uses index 0, giving 2; a
    /// null or empty list gives 1.
    /// </summary>
    int GetDurability(int color) {
        if (durabilities.IsNullOrEmpty()) return 1;

        // if color==-1 , return durabilities[0]
        //            othervise, durabilities[color];
        return durabilities[color == -1 ? 0 : color];
    }

    /// <summary>
    /// Always reports that the change cannot be undone.
    /// </summary>
    public bool Undo(BoardController board) {
        return false;
    }
}
