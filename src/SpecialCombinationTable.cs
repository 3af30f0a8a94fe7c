/*
 * Maps pairs of block types to functions that build erase operations for two swapped blocks. Apply
 * snapshots both blocks and looks up the (center, other) pair, trying the transposed pair if the
 * first lookup fails. On a match it may take a start time from beforeCombination. On no match it
 * calls defaultFunction with the current time. It then applies the resulting operation. The table
 * is static, so entries added through any instance are shared by all instances, while the two
 * events belong to each instance.
 */
using System.Collections.Generic;

public class SpecialCombinationTable
{
    public delegate EraseOperation CombinationFunction(BoardController board, Inputs input, ScheduledTime startTime);
    public delegate ScheduledTime PrecombinationFunction(BoardController board, Inputs input);

    /// <summary>
    /// Entries are keyed by type order, so (A, B) and (B, A) are separate entries; Apply covers
    /// both orders by transposing.
    /// </summary>
    private static readonly Dictionary<TypePair, CombinationFunction> table = new Dictionary<TypePair, CombinationFunction>();

    public event CombinationFunction defaultFunction;
    public event PrecombinationFunction beforeCombination;

    public class BundleOfInputs : Inputs
    {
        public BundleOfInputs(TileLookup selected, TileLookup other)
        {
            // The center snapshot comes from the other tile and the other snapshot from the
            // selected tile.
            matchOwner = BasicMatch.EstimateTileOwner(selected.owner, other.owner);
            center = new BlockSnapshot(other);
            this.other = new BlockSnapshot(selected);
        }

        public Tile.Owner matchOwner { get; private set; }
        public BlockSnapshot other { get; private set; }
        public BlockSnapshot center { get; private set; }

        /// <summary>
        /// Swaps the two roles so that the second lookup tries the reversed type pair.
        /// </summary>
        public void Transpose()
        {
            BlockSnapshot temp = other;
            other = center;
            center = temp;
        }
    }

    public class BlockSnapshot
    {
        public readonly int color;
        public readonly Block.Type type;
        public readonly BoardCoordinate position;

        public BlockSnapshot(TileLookup source) {
            // A null tile yields color -1, type NONE and position zero; a non-null tile must have
            // a block, which Apply checks before building snapshots.
            if (source == null) {
                color = -1;
                type = Block.Type.NONE;
                position = BoardCoordinate.zero;
            } else {
                color = source.block.color;
                type = source.block.type;
                position = source.position;
            }
        }
    }

    public interface Inputs
    {
        Tile.Owner matchOwner { get; }
        BlockSnapshot center { get; }
        BlockSnapshot other { get; }
    }

    private struct TypePair
    {
        public readonly Block.Type type1;
        public readonly Block.Type type2;

        public TypePair(Block.Type type1, Block.Type type2)
        {
            this.type1 = type1;
            this.type2 = type2;
        }

        public TypePair(Inputs input) : this(input.center.type, input.other.type) {}

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(obj, null)) return false;
            // For a struct, the base Equals compares the field values, so this returns true for
            // equal pairs.
            if (base.Equals(obj)) return true;
            if (obj.GetType() != GetType()) return false;

            TypePair type = (TypePair)obj;
            return type1 == type.type1 && type2 == type.type2;
        }

        public override int GetHashCode()
        {
            // The sum is symmetric: with type values 2 and 3, both orders hash to 5. They share a
            // bucket, but Equals still tells them apart.
            return (int)type1 + (int)type2;
        }
    }

    public void Add(Block.Type center, Block.Type other, CombinationFunction function)
    {
        TypePair t = new TypePair(center, other);
        // Dictionary.Add throws if the same ordered pair is already registered.
        table.Add(t, function);
    }

    public bool Apply(BoardController board, BoardCoordinate selectedPosition, BoardCoordinate otherPosition)
    {
        TileLookup selected = board[selectedPosition];
        TileLookup other = board[otherPosition];
        // A missing block on either tile means no combination is applied and the method returns
        // false.
        if (selected.block == null || other.block == null) return false;

        BundleOfInputs input = new BundleOfInputs(selected, other);
        CombinationFunction combination = FindCombination(input);
        if (combination == null)
        {
            input.Transpose();
            combination = FindCombination(input);
        }

        ScheduledTime startTime = ScheduledTime.now;
        if (combination == null)
        {
            // The default path uses the current time and never raises beforeCombination.
            return defaultFunction(board, input, startTime).Apply(board);
        }
        else
        {
            if (beforeCombination != null)
                startTime = beforeCombination(board, input);
            return combination(board, input, startTime).Apply(board);
        }
    }

    private CombinationFunction FindCombination(Inputs input)
    {
        TypePair e = new TypePair(input);
        CombinationFunction combination;
        // Returns null when the pair is absent, which lets Apply tell a failed lookup from a hit.
        if (!table.TryGetValue(e, out combination)) return null;
        return combination;
    }
}
