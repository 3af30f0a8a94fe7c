/// <summary>
/// Launches bee projectiles whose prefab path is looked up once from the block color and type. Each
/// flight is timed by distance plus a random jitter, and fish-style and normal destroy effects play
/// at the launch cell.
/// </summary>
public class BeeSpawner : ProjectileSpawner
{
	readonly string projectileAnim;

	public BeeSpawner(int color, Block.Type type)
	{
		projectileAnim = BlockNameArchive.Load().GetProjectile(color, type);
	}

	protected override string sound { get { return StaticData.SoundArchive.Instance.bee; } }

	protected override float CalculateDuration(BoardCoordinate source, BoardCoordinate target)
	{
		int distance = (target - source).manhattanDistance;
		// Adds 0 to 0.5 seconds per bee, so bees launched together can land at different times.
		float randomOffset = PassiveSingleton<RandomManager>.Instance.GetUnmanaged(0f, 0.5f);
		return BeeAnim.minDuration + distance * BeeAnim.speedCoef + randomOffset;
	}

	protected override string GetProjectileAnimPath()
	{
		return projectileAnim;
	}

	protected override void SpawnLauncherEffects(BoardCoordinate source, float animStartAt, float animFinishAt)
	{
		// The FISH-type effect spans the whole flight window, and the NORMAL one starts when the
		// longest flight ends.
		DestroyEffectSpawner.Instance.SpawnDefaultInDuration(source, -1, Block.Type.FISH, animStartAt, animFinishAt);
		DestroyEffectSpawner.Instance.SpawnDefault(source, -1, Block.Type.NORMAL, animFinishAt);
	}
}
