/// <summary>
/// Spawns petal projectiles from a colored source, timing each by distance plus a random jitter. It
/// uses no sound of its own and plays mirror-ball and then normal destroy effects at the source.
/// </summary>
public class PetalSpawner : ProjectileSpawner
{
	readonly int color;

	public PetalSpawner(int color)
	{
		this.color = color;
	}

	/// <summary>
	/// Returns null, which the base Spawn still passes to Reserve.
	/// </summary>
	protected override string sound { get { return null; } }

	protected override float CalculateDuration(BoardCoordinate source, BoardCoordinate target)
	{
		int distance = (target - source).manhattanDistance;
		float randomOffset = PassiveSingleton<RandomManager>.Instance.GetUnmanaged(0f, 0.5f);
		return PetalAnim.minDuration + distance * PetalAnim.speedCoef + randomOffset;
	}

	protected override string GetProjectileAnimPath()
	{
		return PetalAnim.petalAnim;
	}

	protected override void SpawnLauncherEffects(BoardCoordinate source, float animStartAt, float animFinishAt)
	{
		// The mirror-ball effect spans the flight window, and the normal effect starts when the
		// longest petal flight has ended.
		DestroyEffectSpawner.Instance.SpawnDefaultInDuration(source, color, Block.Type.MIRROR_BALL, animStartAt, animFinishAt);
		DestroyEffectSpawner.Instance.SpawnDefault(source, color, Block.Type.NORMAL, animFinishAt);
	}
}
