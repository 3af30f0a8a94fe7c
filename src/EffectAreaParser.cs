/*
 * Turns a compact area pattern into a tree of effect-area nodes. Parse wraps the top-level
 * sequence in a CompositeNode at zero, and ParseSequence cuts the string into tokens, giving each
 * token to the first parser whose anchored regex matches. StraightParser turns axis letters into
 * StraightNodes, and CompositeParser turns diagonal letters into CompositeNodes. CompositeParser
 * also recurses into its parenthesised part and passes the diagonal as the filter, so nested parts
 * keep to that quadrant. StraightNode walks outward from its parent's centre and stops at the
 * board edge, at the range or at a protected cell.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public static class EffectAreaParser
{
    public static EffectAreaNode Parse(string pattern)
    {
        var zero = BoardCoordinate.zero;
        return new CompositeNode(zero, ParseSequence(pattern, zero));
    }

    static IList<EffectAreaNode> ParseSequence(string subSequence, BoardCoordinate filter)
    {
        // Null or empty input yields no children; a diagonal token without parentheses reaches
        // here with an empty group.
        if (string.IsNullOrEmpty(subSequence))
            return new EffectAreaNode[0];

        var nodes = new List<EffectAreaNode>();
        foreach (var split in Split(subSequence))
        {
            // A token that no parser matches is dropped without error.
            foreach (var parser in parsers)
            {
                var match = Regex.Match(split, parser.pattern);
                if (match.Success)
                {
                    nodes.AddRange(parser.Parse(match, filter));
                    break;
                }
            }
        }
        return nodes;
    }

    static IEnumerable<string> Split(string pattern)
    {
        // A token is either a bare word or a word, optionally prefixed by "word.", followed by a
        // balanced parenthesised group; the DEPTH balancing group rejects unbalanced parentheses.
        // Text between tokens, such as commas or spaces, is skipped, so "H2,UR(V)" splits into
        // "H2" and "UR(V)".
        var matches = Regex.Matches(pattern, @"(?>\w+\.)?\w+\((?>\((?<DEPTH>)|\)(?<-DEPTH>)|[^()]+)*\)(?(DEPTH)(?!))|\w+");

        foreach(Match match in matches)
        {
            yield return match.Groups[0].Value;
        }
    }

    /// <summary>
    /// A zero filter component allows either sign; otherwise the direction component must be zero
    /// or share the filter's sign. With filter (1, 1), (1, 0) passes and (-1, 1) fails.
    /// </summary>
    static bool IsAllow(BoardCoordinate direction, BoardCoordinate filter)
    {
        return direction.x * filter.x >= 0 && direction.y * filter.y >= 0;
    }

    interface Parser
    {
        string pattern { get; }

        IEnumerable<EffectAreaNode> Parse(Match match, BoardCoordinate filter);
    }

    class StraightParser : Parser
    {
        /// <summary>
        /// Takes one letter plus an optional range with no leading zero; V expands to up and down,
        /// and H to left and right.
        /// </summary>
        public string pattern { get { return @"^([LRUDVH])([1-9][0-9]*)?$"; } }

        public IEnumerable<EffectAreaNode> Parse(Match match, BoardCoordinate filter)
        {
            var directions = ParseDirection(match.Groups[1].Value);
            var range = ParseRange(match.Groups[2].Value);
            foreach (var direction in directions)
            {
                if (IsAllow(direction, filter) == false)
                    continue;
                yield return new StraightNode(direction, range);
            }
        }

        static int ParseRange(string value)
        {
            int result;
            if (int.TryParse(value, out result))
                return result;
            // No digits means an unlimited range, and a number too large for int also ends up
            // here.
            return int.MaxValue;
        }

        static IEnumerable<BoardCoordinate> ParseDirection(string type)
        {
            switch (type)
            {
                case "L":
                    yield return BoardCoordinate.left;
                    break;
                case "R":
                    yield return BoardCoordinate.right;
                    break;
                case "U":
                    yield return BoardCoordinate.up;
                    break;
                case "D":
                    yield return BoardCoordinate.down;
                    break;

                case "V":
                    yield return BoardCoordinate.up;
                    yield return BoardCoordinate.down;
                    break;
                case "H":
                    yield return BoardCoordinate.left;
                    yield return BoardCoordinate.right;
                    break;
            }
        }
    }

    class CompositeParser : Parser
    {
        /// <summary>
        /// The greedy group takes everything up to the last closing parenthesis as the
        /// sub-sequence.
        /// </summary>
        public string pattern { get { return @"^([LR][UD]|[UD][LR]|C)(?:\((.*)\))?$"; } }

        public IEnumerable<EffectAreaNode> Parse(Match match, BoardCoordinate filter)
        {
            var directions = ParseDirection(match.Groups[1].Value);
            var subSequence = match.Groups[2].Value;

            foreach (var direction in directions)
            {
                if (IsAllow(direction, filter) == false)
                    continue;
                // Under (1, 1), a nested C keeps only (1, 1), since each of the other three
                // diagonals has a negative component.
                yield return new CompositeNode(direction, ParseSequence(subSequence, direction));
            }
        }

        IEnumerable<BoardCoordinate> ParseDirection(string type)
        {
            switch (type)
            {
                case "UL":
                case "LU":
                    yield return new BoardCoordinate(-1, 1);
                    break;
                case "UR":
                case "RU":
                    yield return new BoardCoordinate(1, 1);
                    break;
                case "DL":
                case "LD":
                    yield return new BoardCoordinate(-1, -1);
                    break;
                case "DR":
                case "RD":
                    yield return new BoardCoordinate(1, -1);
                    break;
                case "C":
                    yield return new BoardCoordinate(1, 1);
                    yield return new BoardCoordinate(1, -1);
                    yield return new BoardCoordinate(-1, 1);
                    yield return new BoardCoordinate(-1, -1);
                    break;
            }
        }
    }

    /// <summary>
    /// The two patterns are anchored and match disjoint tokens, so at most one parser accepts any
    /// token.
    /// </summary>
    static Parser[] parsers = new Parser[] { new StraightParser(), new CompositeParser() };
}

public class StraightNode : EffectAreaNode
{
    readonly BoardCoordinate direction;
    readonly int range;

    public StraightNode(BoardCoordinate direction, int range)
    {
        this.direction = direction;
        this.range = range;
    }

    public IEnumerable<BoardCoordinate> GetArea(BoardLookup board, BoardCoordinate parentCenter)
    {
        var current = parentCenter + direction;
        // distance counts cells from the centre, so range 2 yields at most two cells, and IsIn is
        // checked before any cell is read.
        for (var distance = 1; board.IsIn(current) && distance <= range; distance++)
        {
            // Protection is read before yielding, so the protected cell itself is included but
            // ends the line.
            var isProtected = board[current].isProtected;
            yield return current;
            if (isProtected)
                yield break;
            current += direction;
        }
    }

    public override string ToString()
    {
        return direction.ToString() + " - " + range;
    }

}
