/// <summary>
/// The four tiles around a tile corner, as indices into WangTile's neighbour array. Left and right
/// pairs sit at mirrored indices (i and ELength-1-i), so a mirrored board just reverses the index.
/// </summary>
public enum Neighbour
{
	RightUp,
	RightBottom,
	LeftBottom,
	LeftUp,
	ELength,
}
