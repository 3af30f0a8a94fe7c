/// <summary>
/// Spawns bird projectiles with a fixed flight time and the bird sound, adding no launch effects.
/// Each of the three factory methods creates a spawner bound to its own animation path.
/// </summary>
public class BirdSpawner : ProjectileSpawner
{
	readonly string projectileAnim;

	/// <summary>
	/// The constructor is private, so spawners come only from the factory methods below, each
	/// resolving its path once.
	/// </summary>
	BirdSpawner(string projectileAnim)
	{
		this.projectileAnim = projectileAnim;
	}

	public static BirdSpawner NewRedBird()
	{
		return new BirdSpawner(BlockNameArchive.Load().GetRedBirdAnim());
	}

	public static BirdSpawner NewBlueBird()
	{
		return new BirdSpawner(BlockNameArchive.Load().GetBlueBirdAnim());
	}

	public static BirdSpawner NewBlueBirdIs()
	{
		return new BirdSpawner(BlockNameArchive.Load().GetBlueBirdIsAnim());
	}

	protected override string sound { get { return StaticData.SoundArchive.Instance.bird; } }

	protected override float CalculateDuration(BoardCoordinate source, BoardCoordinate target)
	{
		// Distance is ignored, so every bird takes the same configured time.
		return BirdAnim.durationOfFlight;
	}

	protected override string GetProjectileAnimPath()
	{
		return projectileAnim;
	}

	protected override void SpawnLauncherEffects(BoardCoordinate source, float animStartAt, float animfinishAt)
    { }
}
