/*
 * Launches one projectile per target tile from a source cell. Spawn asks the subclass for each
 * target's duration and takes the longest to fix when the whole volley ends. It registers a
 * delayed generator for each projectile with the effect manager and reports the timing to the
 * caller for each target. Last it reserves the launch sound and the launcher effects. Subclasses
 * choose the duration, prefab path, sound and launcher effects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class ProjectileSpawner
{
	public delegate void OnEachProjectileCallback(TileLookup target, float flightTime, float animStartAt, float animFinishAt);

	/// <summary>
	/// Extra time added after the longest flight, and also the wait each projectile holds after
	/// arriving.
	/// </summary>
	const float defaultFinishDelay = 0.2f;

	struct ProjectileParams
	{
		public readonly TileLookup target;
		public readonly float duration;

		public BoardCoordinate targetPosition { get { return target.position; } }

		public ProjectileParams(TileLookup target, float duration)
		{
			this.target = target;
			this.duration = duration;
		}
	}

	public float Spawn(ScheduledTime startTime, BoardCoordinate source, IEnumerable<TileLookup> targets, OnEachProjectileCallback onEachProjectile)
	{
		// Collected into a list so each duration, random ones included, is computed once and the
		// same value serves both the maximum and the spawn.
		List<ProjectileParams> projectiles = new List<ProjectileParams>(ComputeDuration(source, targets));
		float maxDuration = GetMaxDuration(projectiles);
		float animStartAt = startTime.remainedSeconds;
		// Example: a start 0.3 seconds away with durations 0.6 and 0.9 finishes at 0.3 + 0.9 + 0.2
		// = 1.4; with no targets it finishes at 0.5.
		float animFinishAt = animStartAt + maxDuration + defaultFinishDelay;

		foreach (var p in projectiles)
		{
			SpawnEachProjectile(animStartAt, source, p);
			// Every target gets the same start and finish times but its own flight time.
			onEachProjectile(p.target, p.duration, animStartAt, animFinishAt);
		}

		InGameSoundEffect.Reserve(sound, animStartAt);
		SpawnLauncherEffects(source, animStartAt, animFinishAt);

		return animFinishAt;
	}

	IEnumerable<ProjectileParams> ComputeDuration(BoardCoordinate source, IEnumerable<TileLookup> tiles)
	{
		foreach (TileLookup tile in tiles)
		{
			yield return new ProjectileParams(tile, CalculateDuration(source, tile.position));
		}
	}

	static float GetMaxDuration(IEnumerable<ProjectileParams> projectiles)
	{
		// Starts at 0, so an empty list yields 0.
		float maxDuration = 0f;
		foreach (var p in projectiles)
		{
			maxDuration = Mathf.Max(maxDuration, p.duration);
		}
		return maxDuration;
	}

	protected abstract float CalculateDuration(BoardCoordinate source, BoardCoordinate target);

	void SpawnEachProjectile(float startDelay, BoardCoordinate source, ProjectileParams petal)
	{
		// The prefab is taken from the pool only when the effect manager calls this generator,
		// after startDelay.
		Func<EffectAnimation> generator = () =>
		{
			ProjectileAnim projectile = GetProjectileObject();
			projectile.Init(source, petal.targetPosition, petal.duration, defaultFinishDelay);
			return projectile;
		};
		GenericSingleton<EffectManager>.Instance.Register(generator, startDelay);
	}

	ProjectileAnim GetProjectileObject()
	{
		string projectileAnimPath = GetProjectileAnimPath();
		GameObject instance = ObjectPoolManager.GetObject(projectileAnimPath);
		ProjectileAnim anim = instance.GetComponent<ProjectileAnim>();
		return anim;
	}

	protected abstract string GetProjectileAnimPath();

	protected abstract string sound { get; }

	protected abstract void SpawnLauncherEffects(BoardCoordinate source, float animStartAt, float animfinishAt);
}
