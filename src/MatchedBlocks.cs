/// <summary>
/// One found match with its shared color, whose reward appears at the pattern's first parsed
/// coordinate shifted by the base cell.
/// </summary>
public class MatchedBlocks : FoundPattern<MatchPattern> {
	public readonly int color;

	public MatchedBlocks(int color, BoardCoordinate basis, MatchPattern pattern) : base(basis, pattern) {
		this.color = color;
	}

	public Block.Type GetRewardType() {
		return this.pattern.reward;
	}

	public BoardCoordinate GetRewardPosition() {
		return this.pattern.coords[0] + this.basis;
	}
}
