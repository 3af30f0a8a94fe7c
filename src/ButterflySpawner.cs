/// <summary>
/// Spawns butterfly projectiles with a fixed configured flight time, the butterfly sound and no
/// launch effects. The prefab path is looked up again each time a projectile is fetched.
/// </summary>
public class ButterflySpawner : ProjectileSpawner
{
	protected override string sound { get { return StaticData.SoundArchive.Instance.butterfly; } }

	protected override float CalculateDuration(BoardCoordinate source, BoardCoordinate target)
	{
		return ButterflyAnim.durationOfFlight;
	}

	protected override string GetProjectileAnimPath()
	{
		return BlockNameArchive.Load().GetButterflyAnim();
	}

	protected override void SpawnLauncherEffects(BoardCoordinate source, float animStartAt, float animfinishAt)
	{}
}
