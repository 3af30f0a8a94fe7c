/// <summary>
/// Filters blocks by the owner of their tile through a byte mask with one bit per owner; the
/// default allows every owner, and null blocks or null tiles are rejected.
/// </summary>
public class BlockFilterByTileOwner : BlockFilter
{
	private byte mask;

	public BlockFilterByTileOwner()
	{
		mask = 0xFF;
	}

	public BlockFilterByTileOwner(bool allow, Tile.Owner allowOwner)
	{
		mask = ToFlag(allowOwner);
		if(!allow) {
			mask = (byte)~mask;
		}
	}

	public override bool DoesAllow(BlockLookup subject)
	{
		if(subject == null)
			return false;

		var tile = subject.tile;
		if(tile == null)
			return false;

		var flag = ToFlag(tile.owner);
		return (mask & flag) != 0;
	}

	private static byte ToFlag(Tile.Owner owner)
	{
		return (byte)(1 << (int)owner);
	}
}
