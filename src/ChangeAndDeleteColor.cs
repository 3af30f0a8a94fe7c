/// <summary>
/// Builds a two-step effect: the constructor plays the mirror-ball destroy sound at the scheduled
/// time and prepares a recolor step and a deletion step. Apply hands both steps to the operation
/// requester and reports success. The deletion step selects the blocks that have the first given
/// color and destroys each one for the match owner, then plays the destroy sound of the target
/// type.
/// </summary>
public class ChangeAndDeleteColor : EraseOperation
{
    private readonly SwapOperation swap;
    private readonly EraseOperation erase;

    public ChangeAndDeleteColor(BoardCoordinate source, Tile.Owner matchOwner, Block.Type type, int[] colors, ScheduledTime startTime)
    {
        InGameSoundEffect.Destroy(Block.Type.MIRROR_BALL, false, startTime.remainedSeconds);
        this.swap = new ChangeBlocksByColor(source, matchOwner, type, startTime, colors);
        // Deletion selects only colors[0], the one color ChangeBlocksByColor paints with, so it
        // removes the blocks that were just recolored; an empty colors array fails here.
        this.erase = new DeleteChangedBlocks(matchOwner, colors[0], type);
    }

    public bool Apply(BoardController board)
    {
        // The recolor step is listed before the deletion step, because deletion finds its targets
        // by the color that the recolor produces.
        PassiveSingleton<OperationRequester>.Instance.Push(swap, erase);
        return true;
    }

    private class DeleteChangedBlocks : EraseOperation
    {
        private readonly Tile.Owner matchOwner;
        private readonly SelectSpecifiedColorBlocks filter;
        private readonly Block.Type sound;

        public DeleteChangedBlocks(Tile.Owner matchOwner, int targetColor, Block.Type targetType)
        {
            this.matchOwner = matchOwner;
            this.filter = new SelectSpecifiedColorBlocks(targetColor);
            this.sound = targetType;
        }

        public bool Apply(BoardController board)
        {
            var tiles = filter.GetSelectedTiles(board);
            foreach (TileLookup tile in tiles) {
                board.DestroyBlock(matchOwner, tile.position, DamageType.ChangeAndDeleteColor, 0f);
            }
            InGameSoundEffect.Destroy(sound, true, 0f);
            return true;
        }
    }
}
